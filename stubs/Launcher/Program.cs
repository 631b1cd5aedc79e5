// The phone's part for a person: starts Poultry Expert on the stand-in phone, prints the screen, and takes
// one command a line from standard input (tap, type, pick, link, back, offline, online, quit).
using System;
using Android;

namespace Launcher
{
    public static class Program
    {
        const string Help = "commands: tap ID | type ID TEXT | pick ID INDEX | link ID URL | back | offline | online | quit";

        public static int Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            int notifications = 0, intents = 0;
            string server = Environment.GetEnvironmentVariable("POULTRY_EXPERT_SERVER");
            Phone.Start(typeof(IxviVel.BaseActivity).Assembly);
            Phone.Settle();
            Console.Write(Phone.Describe(ref notifications, ref intents));
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "quit":
                            return 0;
                        case "tap":
                            string said = Phone.Tap(words[1]);
                            if (said != null)
                                Console.WriteLine(said);
                            break;
                        case "type":
                            Phone.Type(words[1], words.Length > 2 ? words[2] : "");
                            break;
                        case "pick":
                            Phone.Pick(words[1], int.Parse(words[2]));
                            break;
                        case "link":
                            Phone.Link(words[1], words[2]);
                            break;
                        case "back":
                            Phone.Back();
                            break;
                        case "offline":
                        case "online":
                            Phone.Online = words[0] == "online";
                            // without a network the app's server does not answer either
                            Environment.SetEnvironmentVariable("POULTRY_EXPERT_SERVER", Phone.Online ? server : "http://127.0.0.1:1");
                            break;
                        default:
                            Console.WriteLine(Help);
                            continue;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                Phone.Settle();
                Console.Write(Phone.Describe(ref notifications, ref intents));
                if (Phone.Current == null)
                    return 0;
            }
            return 0;
        }
    }
}
