// Starts Voice as Android does: its MainActivity on the Android stand-ins, with the backend
// address pointed at this machine first.
using System;

namespace Launcher
{
    public partial class Phone
    {
        public static Phone StartVoice()
        {
            Voice.App.ApiBackendUrl = Environment.GetEnvironmentVariable("VOICE_API_URL") ?? "http://127.0.0.1:5080/";
            return Start(new Voice.Droid.MainActivity());
        }
    }
}
