// Stand-in for Mono.Android's Android.Net: URI parsing and mailto: links.
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            Scheme = colon > 0 ? text.Substring(0, colon) : null;
            string rest = text.Substring(colon + 1);
            if (rest.StartsWith("//"))
            {
                string authority = new string(rest.Substring(2).TakeWhile(c => c != '/' && c != '?' && c != '#').ToArray());
                Host = authority.Split('@').Last().Split(':')[0];
            }
        }

        public string Scheme { get; }
        public string Host { get; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;

        public class Builder : Java.Lang.Object
        {
            string scheme, authority;
            readonly List<string> path = new List<string>();

            public Builder Scheme(string value) { scheme = value; return this; }
            public Builder Authority(string value) { authority = value; return this; }
            public Builder AppendPath(string value) { path.Add(value); return this; }

            public Uri Build() => new Uri(scheme + "://" + authority + string.Concat(path.Select(p => "/" + System.Uri.EscapeDataString(p))));
        }
    }

    /// <summary>A parsed mailto: link: address, subject, body and cc, unescaped.</summary>
    public class MailTo : Java.Lang.Object
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public static bool IsMailTo(string url) => url != null && url.ToLowerInvariant().StartsWith("mailto:");

        public static MailTo Parse(string url)
        {
            if (!IsMailTo(url))
                throw new ParseException("Not a mailto scheme");
            var mailTo = new MailTo();
            string[] parts = url.Substring(7).Split('?', 2);
            mailTo.headers["to"] = System.Uri.UnescapeDataString(parts[0]);
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] nameValue = pair.Split('=', 2);
                    string name = nameValue[0].ToLowerInvariant(), value = nameValue.Length > 1 ? System.Uri.UnescapeDataString(nameValue[1]) : "";
                    mailTo.headers[name] = name == "to" && mailTo.headers["to"] != "" ? mailTo.headers["to"] + ", " + value : value;
                }
            return mailTo;
        }

        public string To => headers.GetValueOrDefault("to");
        public string Cc => headers.GetValueOrDefault("cc");
        public string Subject => headers.GetValueOrDefault("subject");
        public string Body => headers.GetValueOrDefault("body");

        public class ParseException : System.Exception
        {
            public ParseException(string message) : base(message) { }
        }
    }
}
