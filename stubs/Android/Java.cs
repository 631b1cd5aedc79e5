// Stand-in for Xamarin's Java.Lang and Java.IO bindings: only the members the app calls.
using System.IO;

namespace Java.Lang
{
    public class Object
    {
        readonly object value;

        public Object() { }

        internal Object(object value)
        {
            this.value = value;
        }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        public static explicit operator string(Object value) => value?.ToString();

        public override string ToString() => value?.ToString() ?? base.ToString();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            // Path.GetFullPath also removes . and .. segments, which Java's getAbsolutePath keeps.
            AbsolutePath = Path.GetFullPath(path);
        }

        public File(File parent, string child) : this(Path.Combine(parent.AbsolutePath, child)) { }

        public string AbsolutePath { get; }
    }

    public class Reader : Java.Lang.Object
    {
        internal TextReader reader;

        public virtual void Close() => reader.Dispose();
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream stream)
        {
            reader = new StreamReader(stream);
        }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader inner)
        {
            reader = inner.reader;
        }

        public string ReadLine() => reader.ReadLine();
    }
}
