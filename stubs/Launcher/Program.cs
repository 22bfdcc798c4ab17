// The phone stand-in's console: `dotnet run --project stubs/Launcher [voice|toast-sample]`, then
// typed commands: show, tap TEXT, hold TEXT SECONDS, type NAME TEXT (a TEXT ending in \n then presses return),
// copy TEXT (onto the phone's clipboard), web TEXT (the top page's web view gets TEXT from its script), pull [NAME]
// (pulls down the page's pull-to-refresh list), resume (the app to the background and back), back, quit.
using System;

namespace Launcher
{
    static class Program
    {
        const string Commands = "commands: show, tap TEXT, hold TEXT SECONDS, type NAME TEXT (TEXT\\n: then the return key), copy TEXT, web TEXT, pull [NAME], resume, back, quit";

        static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var mode = args.Length > 0 ? args[0] : "voice";
            Phone phone;
            try
            {
                if (mode == "toast-sample")
                    phone = Phone.Start(new ToastSampleActivity());
                else if (mode == "voice")
                    phone = Phone.StartVoice();
                else
                {
                    Console.Error.WriteLine("usage: Launcher [voice|toast-sample]");
                    return 2;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("start failed: " + e.Message);
                return 1;
            }
            Console.WriteLine("started " + mode + "; " + Commands);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "show":
                            Console.Write(phone.Show());
                            break;
                        case "tap" when words.Length > 1:
                            phone.Tap(line.Trim().Substring(4).Trim());
                            break;
                        case "hold" when words.Length > 2:
                            var held = line.Trim().Substring(4).Trim();
                            var cut = held.LastIndexOf(' ');
                            if (!double.TryParse(held.Substring(cut + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds))
                                throw new FormatException("hold TEXT SECONDS: the seconds are a number, e.g. hold recordIcon.png 1.2");
                            phone.Hold(held.Substring(0, cut).Trim(), seconds);
                            break;
                        case "type" when words.Length > 1:
                            phone.Type(words[1], words.Length > 2 ? words[2] : "");
                            break;
                        case "copy" when words.Length > 1:
                            phone.Copy(line.Trim().Substring(4).Trim());
                            break;
                        case "web" when words.Length > 1:
                            phone.Web(line.Trim().Substring(3).Trim());
                            break;
                        case "pull":
                            phone.Pull(words.Length > 1 ? words[1] : null);
                            break;
                        case "resume":
                            phone.Resume();
                            break;
                        case "back":
                            if (!phone.Back())
                                Console.WriteLine("back: nothing to go back to");
                            break;
                        case "quit":
                            return 0;
                        default:
                            Console.WriteLine(Commands);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
