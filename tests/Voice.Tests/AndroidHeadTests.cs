using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Views;
using Android.Views.InputMethods;
using Launcher;
using Plugin.CurrentActivity;
using Voice.Controls;
using Voice.Controls.Touch;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // The Android head (Voice.Droid): the services the app reaches through DependencyService and the
    // renderers it exports, as the app started through MainActivity uses them.
    public class AndroidHeadTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public AndroidHeadTests(ServerFixture fixture) => this.fixture = fixture;

        static Phone StartVoice() => SignedIn.SignedOut();

        static Window ActivityWindow() => CrossCurrentActivity.Current.Activity.Window;

        [Fact]
        public void MyPageLightensTheStatusBarAndLeavingItDarkensIt()
        {
            var (phone, _) = SignedIn.NewUser(fixture);

            phone.Tap("我的");
            SignedIn.WaitFor(phone, "tabs: 首页 消息 [我的]");
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            UiThread.Run(() =>
            {
                var window = ActivityWindow();
                Assert.Equal(Android.Graphics.Color.Transparent, window.StatusBarColor);
                Assert.Equal((StatusBarVisibility)SystemUiFlags.LayoutFullscreen, window.DecorView.SystemUiVisibility);
                Assert.False(window.Attributes.Flags.HasFlag(WindowManagerFlags.TranslucentStatus));
                Assert.True(window.Attributes.Flags.HasFlag(WindowManagerFlags.DrawsSystemBarBackgrounds));
            });

            phone.Tap("首页");
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            Assert.Equal((StatusBarVisibility)SystemUiFlags.LightStatusBar, UiThread.Run(() => ActivityWindow().DecorView.SystemUiVisibility));
        }

        [Fact]
        public void SearchingHidesTheKeyboard()
        {
            var phone = StartVoice();
            // The search page, as HomePage's search field opens it (its XAML shows no such field on Android).
            UiThread.Run(() => Application.Current.MainPage.Navigation.PushAsync(new Voice.Views.SearchPage(""), false));
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            SignedIn.WaitFor(phone, "page: SearchPage");

            // The user taps the search field: it has the focus and the keyboard is up.
            var keyboard = UiThread.Run(() =>
            {
                var activity = CrossCurrentActivity.Current.Activity;
                var page = Application.Current.MainPage.Navigation.NavigationStack.Last();
                var field = Platform.CreateRendererWithContext(page.FindByName<Entry>("lbSearchKeyWord"), activity).View;
                field.RequestFocus();
                var imm = (InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.ShowSoftInput(field, ShowFlags.Implicit);
                return imm;
            });

            phone.Type("lbSearchKeyWord", "小美\\n");

            Assert.False(UiThread.Run(() => keyboard.IsSoftInputShown));
        }

        // The camera's picture too, on its first pick after the start: the app's permission requests
        // and the picker's own check read the phone's one permission store.
        [Theory]
        [InlineData("相册")]
        [InlineData("相机")]
        public void ThePickedPictureBecomesTheNewUsersAvatar(string source)
        {
            var phone = StartVoice();
            var mobile = "139" + (Environment.ProcessId % 10000).ToString("D4") + new Random().Next(10000).ToString("D4");
            phone.Tap("消息");
            SignedIn.WaitFor(phone, "page: LoginBPage");
            phone.Tap("ckOk");
            phone.Type("loginPhone2", mobile);
            phone.Tap("获取验证码");
            SignedIn.WaitFor(phone, "page: VerifyPagett");
            SignedIn.EnterCode(phone, SignedIn.CodeSentTo(fixture, mobile));
            SignedIn.Pause();
            phone.Tap("确定");
            SignedIn.WaitFor(phone, "page: InformationPage");

            phone.Tap("httpImgIcon.png");
            SignedIn.WaitFor(phone, "dialog: 请选择 [相机] [相册]");
            phone.Tap(source);

            string picked = null;
            for (int i = 0; i < 50 && picked == null; i++)
            {
                UiThread.WaitIdle(TimeSpan.FromSeconds(1));
                picked = UiThread.Run(() =>
                {
                    var page = Application.Current.NavigationProxy.ModalStack.LastOrDefault() ?? Application.Current.MainPage;
                    while (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    return (page.FindByName<Image>("img_Avatar")?.Source as FileImageSource)?.File;
                });
                if (picked == null)
                    System.Threading.Thread.Sleep(100);
            }
            Assert.NotNull(picked);
            Assert.True(File.Exists(picked), picked);
            Assert.NotNull(Android.Graphics.BitmapFactory.DecodeFile(picked));
        }

        [Fact]
        public void BackOnThePictureChooserEndsThePickWithNoPicture()
        {
            var phone = StartVoice();
            // The picker the pages await, as DependencyService gives it to them.
            var pick = UiThread.Run(() => DependencyService.Get<IImagePickerService>().PickImageAsync());
            SignedIn.WaitFor(phone, "dialog: 请选择 [相机] [相册]");

            phone.Back();

            Assert.True(pick.Wait(TimeSpan.FromSeconds(10)), "the pick still waits after the chooser was cancelled");
            Assert.Null(pick.Result);
        }

        // Newer Android's Downloads answers the chat's gallery pick with a document whose id is "raw:"
        // and the file's path: that file is the picture.
        [Fact]
        public void AChatPictureFromDownloadsIsTheFileItsDocumentIdNames()
        {
            StartVoice();
            string picked = null;
            UiThread.Run(() =>
            {
                new Voice.Droid.XamarinFormsImagePickerAndroid.ImagePickerServiceActivity().TakeAPicture(false);
                Voice.Droid.XamarinFormsImagePickerAndroid.ImagePickerServiceActivity.Delegate = path => picked = path;
                // What MainActivity hands on for the chat picker's request (9000).
                var result = new Android.Content.Intent().SetData(Android.Net.Uri.Parse(
                    "content://com.android.providers.downloads.documents/document/raw%3A%2Fstorage%2Femulated%2F0%2FDownload%2Fa.jpg"));
                Voice.Droid.XamarinFormsImagePickerAndroid.ImagePickerServiceActivity.SetResult(result, Android.App.Result.Ok);
            });
            Assert.Equal("/storage/emulated/0/Download/a.jpg", picked);
        }

        [Fact]
        public void TheImageHandleResolvedForTheAppHalvesAPictureFourTimesTooLarge()
        {
            // ResizeImage has no caller in the app: reached as the app would, through DependencyService.
            StartVoice();
            // The phone's gallery picture (64x48 JPEG).
            var data = new MemoryStream();
            typeof(Android.App.Activity).Assembly.GetManifestResourceStream("blank.jpg").CopyTo(data);
            var handle = DependencyService.Get<Voice.Interface.IImageHandle>();
            Assert.IsType<Voice.Droid.ShareInterfaceRealize.ImageHandle>(handle);

            var bytes = handle.ResizeImage(data.ToArray(), null, (int)data.Length / 4);
            var resized = Android.Graphics.BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);

            float ratio = (float)Math.Sqrt(data.Length * 1.0 / (data.Length / 4));
            Assert.Equal(((int)(64 / ratio), (int)(48 / ratio)), (resized.Width, resized.Height));
        }

        [Fact]
        public void TheChatEntryRendererClearsItsFieldFocusesOnTheMarkerAndSendsOnReturn()
        {
            StartVoice();
            int returns = 0;
            UiThread.Run(() =>
            {
                var entry = new ChatEntryView { Placeholder = ".", KeyBoardReturnKeyAction = _ => returns++ };
                var renderer = Platform.CreateRendererWithContext(entry, CrossCurrentActivity.Current.Activity);
                var field = Assert.IsType<Voice.Droid.ControlRenderers.ChatEntryViewRenderer>(renderer).Control;

                Assert.True(field.IsFocused);
                Assert.Equal((0, 0, 0, 0), (field.PaddingLeft, field.PaddingTop, field.PaddingRight, field.PaddingBottom));
                Assert.Equal(0, ((Android.Graphics.Drawables.ColorDrawable)field.Background).Color.A);
                field.OnEditorAction(ImeAction.Send);
            });

            Assert.Equal(1, returns);
        }

        [Fact]
        public void TheTouchEffectReportsAPressOnTheViewItIsAttachedTo()
        {
            StartVoice();
            var touches = new System.Collections.Generic.List<TouchActionType>();
            UiThread.Run(() =>
            {
                // As the chat cells attach it: a TouchEffect with Capture on a Frame.
                var effect = new TouchEffect { Capture = true };
                effect.TouchAction += (sender, args) => touches.Add(args.Type);
                var frame = new Frame();
                frame.Effects.Add(effect);
                var native = Platform.CreateRendererWithContext(frame, CrossCurrentActivity.Current.Activity).View;

                native.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 30, 30, 0));
                native.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 30, 30, 0));
            });

            Assert.Equal(new[] { TouchActionType.Pressed, TouchActionType.Released }, touches);
        }

        [Fact]
        public void AViewsTooltipChangedToAnotherTextLeavesOneTouchEffectCarryingIt()
        {
            StartVoice();
            var tooltips = UiThread.Run(() =>
            {
                var label = new Label();
                label.SetValue(ViewEffects.TooltipProperty, "最小化");
                label.SetValue(ViewEffects.TooltipProperty, "关闭");
                return label.Effects.OfType<TouchEffect>().Select(effect => effect.Tooltip).ToList();
            });

            Assert.Equal(new[] { "关闭" }, tooltips);
        }
    }
}
