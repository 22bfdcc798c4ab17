// Starts Voice as Android does: its MainActivity on the Android stand-ins, with the backend
// addresses pointed at this machine first.
using System;

namespace Launcher
{
    public partial class Phone
    {
        public static Phone StartVoice()
        {
            // Every service address the app names points at this machine's server stand-in.
            var url = Environment.GetEnvironmentVariable("VOICE_API_URL") ?? "http://127.0.0.1:5080/";
            Voice.App.ApiBackendUrl = url;
            Voice.App.SwitchedApiBackendUrl = url;
            Voice.App.MapApiUrl = url;
            Voice.App.BankCardInfoUrl = url;
            return Start(new Voice.Droid.MainActivity());
        }
    }
}
