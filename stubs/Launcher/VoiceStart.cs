// Starts Voice as Android does: its MainActivity on the Android stand-ins, with the backend
// address pointed at this machine first.
using System;

namespace Launcher
{
    public partial class Phone
    {
        static partial void StartVoice(ref Phone phone)
        {
            Voice.App.ApiBackendUrl = Environment.GetEnvironmentVariable("VOICE_API_URL") ?? "http://127.0.0.1:5080/";
            phone = Start(new Voice.Droid.MainActivity());
        }
    }
}
