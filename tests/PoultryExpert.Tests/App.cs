/*
 * Starts the app on the phone with its server environment variable aimed at a local HTTP server,
 * then drives screens by view id and asserts after each action that the phone settled and logged
 * no errors. The local server answers from the shared Served map; Start clears it and puts back
 * only the version file, so a test adds its other files after Start and before the screen that
 * fetches them opens. The server, Served, the environment variable and Phone are process-wide
 * state, which is why the assembly attribute runs tests one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Android;
using Android.Webkit;
using Android.Widget;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PoultryExpert.Tests
{
    /// <summary>Starts the app on the stand-in phone, as a user does, and drives it by view ids.</summary>
    static class App
    {
        /// <summary>The files the test server on 127.0.0.1 serves, by path.</summary>
        public static readonly ConcurrentDictionary<string, string> Served = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Static fields initialise in textual order, so Served already exists when the server
        /// thread started here first reads it.
        /// </summary>
        public static readonly string Server = Serve();
        /// <summary>A port on 127.0.0.1 where nothing listens.</summary>
        public static readonly string DeadServer = "http://127.0.0.1:" + FreePort();

        /// <summary>
        /// A null server means the live test server; with settle false the short-circuit skips
        /// Settle, so a caller can look at the phone before pending work finishes.
        /// </summary>
        public static void Start(string server = null, string penv = "{nv:1,wn:x}", bool settle = true)
        {
            // Drops files served for an earlier test so each start sees only the version file
            // until the test adds more.
            Served.Clear();
            Served["/penv.json"] = penv;
            Environment.SetEnvironmentVariable("POULTRY_EXPERT_SERVER", server ?? Server);
            Phone.Start(typeof(IxviVel.BaseActivity).Assembly);
            Assert.True(!settle || Phone.Settle());
            Assert.Empty(Phone.Errors);
        }

        /// <summary>Taps a main-menu tile and checks the screen it opens.</summary>
        public static void Open(string tile, string activity)
        {
            Tap(tile);
            // A tile that opens the wrong screen, or none, fails here by the activity's class
            // name.
            Assert.Equal(activity, Phone.Current.GetType().Name);
        }

        public static void Tap(string id)
        {
            Phone.Tap(id);
            Assert.True(Phone.Settle());
            Assert.Empty(Phone.Errors);
        }

        public static void Type(string id, string text)
        {
            Phone.Type(id, text);
            Assert.True(Phone.Settle());
            Assert.Empty(Phone.Errors);
        }

        /// <summary>Types each id/text pair, then taps the button.</summary>
        public static void Calculate(string button, params string[] idsAndTexts)
        {
            // Arguments go in id, text pairs, so ("etFAge", "10", "etFSize", "5000") types 10 and
            // then 5000 before the tap; an odd count throws at i + 1.
            for (int i = 0; i < idsAndTexts.Length; i += 2)
                Type(idsAndTexts[i], idsAndTexts[i + 1]);
            Tap(button);
        }

        public static string Page(string id) => ((WebView)Phone.Find(id)).PageText;

        public static string Text(string id) => ((TextView)Phone.Find(id)).Text;

        public static bool Enabled(string id) => Phone.Find(id).Enabled;

        /// <summary>The app's connections to the test server that are still open.</summary>
        public static int OpenConnections()
        {
            // In /proc/net/tcp the remote address column ends in the port as four upper-case hex
            // digits, so port 8080 becomes ":1F90 "; the trailing space stops a match on a longer
            // field.
            string port = ":" + new Uri(Server).Port.ToString("X4") + " ";
            return File.ReadLines("/proc/net/tcp").Concat(File.ReadLines("/proc/net/tcp6"))
                .Count(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries) is var f && f.Length > 3 && (f[2] + " ").EndsWith(port) && f[3] == "01");
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string Serve()
        {
            string address = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            // A background thread serves one request at a time for the life of the process and
            // does not keep the test run alive.
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    bool found = Served.TryGetValue(context.Request.Url.AbsolutePath, out string body);
                    // The root path answers 200 with an empty body; any other path not in Served
                    // gets 404 and an empty body.
                    context.Response.StatusCode = found || context.Request.Url.AbsolutePath == "/" ? 200 : 404;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // The trailing slash is dropped so callers can append paths that begin with one.
            return address.TrimEnd('/');
        }
    }
}
