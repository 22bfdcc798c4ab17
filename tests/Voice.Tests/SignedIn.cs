using System;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using Launcher;
using Voice.Models;
using VoiceServer;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // Shared by the parts' tests: Voice started as Android starts it, with a new user signed in
    // through the app's own pages (phone number, the SMS code the server stand-in made, the first
    // profile), on the home tab.
    public static class SignedIn
    {
        static int count;

        /// <summary>Signs a new user in; returns the phone (on the main tabs) and the server's record of the user.</summary>
        public static (Phone Phone, User Me) NewUser(ServerFixture server, string nickname = null)
        {
            var mobile = "136" + (Environment.ProcessId % 10000).ToString("D4") + Interlocked.Increment(ref count).ToString("D4");
            nickname ??= "新人" + mobile.Substring(7);

            var phone = SignedOut();
            phone.Tap("消息");
            WaitFor(phone, "page: LoginBPage");

            phone.Tap("ckOk");
            phone.Type("loginPhone2", mobile);
            phone.Tap("获取验证码");
            WaitFor(phone, "page: VerifyPagett");
            EnterCode(phone, CodeSentTo(server, mobile));
            Pause();
            phone.Tap("确定");
            WaitFor(phone, "page: InformationPage");

            phone.Type("lb_NickName", nickname);
            phone.Type("startDatePicker", "2000-05-20");
            Pause();
            phone.Tap("进入APP");
            WaitFor(phone, "tabs: [首页]");
            lock (server.Store.Gate)
                return (phone, server.Store.Users.Single(u => u.user_name == mobile));
        }

        /// <summary>Starts Voice signed out, on the main tabs, the privacy consent agreed to.</summary>
        public static Phone SignedOut()
        {
            // A login kept by an earlier test of this process is dropped first, as on a fresh install.
            new SqlDB().Logout();
            Voice.Helpers.Settings.AccessToken = "";
            var phone = Phone.StartVoice();
            // The privacy consent (PromptPopPage) shows until it is agreed to, at times a moment after the tabs.
            for (int i = 0; i < 50; i++)
            {
                var screen = phone.Show();
                if (screen.Contains("page: PromptPopPage"))
                    phone.Tap("同意");
                else if (screen.Contains("tabs:") && Voice.Helpers.Settings.IsDisplayedAgree)
                    break;
                Thread.Sleep(100);
            }
            return phone;
        }

        /// <summary>The SMS code that user/sendmsg made for the number (printed on the server's console).</summary>
        public static string CodeSentTo(ServerFixture server, string mobile)
        {
            lock (server.Store.Gate)
                return server.Store.SmsCodes[mobile];
        }

        /// <summary>Types the four digits into VerifyPagett's boxes as a keyboard does: each box after the first already holds "_".</summary>
        public static void EnterCode(Phone phone, string code)
        {
            phone.Type("code_1", code.Substring(0, 1));
            for (int i = 1; i < 4; i++)
                phone.Type("code_" + (i + 1), "_" + code[i]);
        }

        /// <summary>A new user signed in (NewUser), on the 我的 tab.</summary>
        public static (Phone Phone, User Me) OnMyTab(ServerFixture server)
        {
            var signedIn = NewUser(server);
            signedIn.Phone.Tap("我的");
            Pause();
            return signedIn;
        }

        /// <summary>Waits until the app's RTM session (App.RTMInit starts it 2 s after sign-in) is on the server's relay as the user:
        /// from then on what the server relays reaches the phone at once.</summary>
        public static void OnTheRelay(User me)
        {
            var rtm = AgoraServiceRTM.Current;
            bool onTheRelay() => (uint)me.user_id == (uint)rtm.GetType().GetField("uid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rtm)
                && (rtm.GetType().GetField("relay", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rtm) as ClientWebSocket)?.State == WebSocketState.Open;
            for (int i = 0; i < 50 && !onTheRelay(); i++)
                Thread.Sleep(100);
            Assert.True(onTheRelay());
        }

        /// <summary>A user's pause between two taps: the app drops a tap that follows another within 0.8 s (Helper.IsFastClick).</summary>
        public static void Pause() => Thread.Sleep(800);

        /// <summary>Waits (a few seconds at most) for a toast holding the text; returns it (null if none came).</summary>
        public static string WaitForToast(string text)
        {
            for (int i = 0; i < 50 && !Plugin.Toast.CrossToastPopUp.Shown.Any(t => t.Contains(text)); i++)
                Thread.Sleep(100);
            return Plugin.Toast.CrossToastPopUp.Shown.LastOrDefault(t => t.Contains(text));
        }

        /// <summary>Waits (a few seconds at most) until the condition holds.</summary>
        public static void WaitUntil(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        /// <summary>Waits (a few seconds at most) until the screen shows the text; returns the screen.</summary>
        public static string WaitFor(Phone phone, string text)
        {
            var screen = phone.Show();
            for (int i = 0; i < 50 && !screen.Contains(text); i++)
            {
                Thread.Sleep(100);
                UiThread.WaitIdle(TimeSpan.FromSeconds(2));
                screen = phone.Show();
            }
            Assert.True(screen.Contains(text), $"\"{text}\" is not on the screen:\n{screen}");
            return screen;
        }
    }
}
