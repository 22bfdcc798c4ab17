/*
 * Drives a four-box verification-code screen. Each hidden entry, code_1 to code_4, mirrors its
 * text into a visible label, vcode_1 to vcode_4, and passes focus to the next box, and tapping any
 * label refocuses the first empty box. Once Check_code finds all four boxes numeric, it enables
 * Login, whose handler joins the four texts and runs the view model's RegisterCommand for the
 * stored mobile. The outcome arrives as a "register" message subscribed in OnAppearing, which
 * either opens InformationPage when the saved user has no nick name or replaces the app's main
 * page. The resend link runs PasswordCodeCommand and a one-second countdown on a background task
 * that updates the label through the main thread.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPage : ContentPage
    {
        /// <summary>
        /// Shared view model that is also the BindingContext; mobile and code are copied into it
        /// just before each command runs.
        /// </summary>
        VerifyViewModel viewModel;
      
        /// <summary>
        /// Phone number passed to the second constructor, copied into the view model before
        /// registering or requesting a new code.
        /// </summary>
        public string mobile;
       
        public int type;
        
        /// <summary>
        /// User record loaded from the local SQL store after a "success" message; its nick_name
        /// decides which page comes next.
        /// </summary>
        public Models.UserInfoDB udb;

        /// <summary>
        /// Starts with all four boxes empty and sets no mobile, unlike the string constructor.
        /// </summary>
        public VerifyPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";
            
        }
        void OnKeyDownCallBack(int keyCode)
        {
            Console.WriteLine("keycode:" + keyCode);
        }
        /// <summary>
        /// Moves focus and clears boxes for a forward step (isdel 0) or a delete step (isdel 1). On
        /// delete it empties the last filled box and focuses it, so "1","2","","" clears code_2. On
        /// a forward step it clears every box after the first empty one and focuses that box. Each
        /// delete branch returns, so one call clears at most one box.
        /// </summary>
        void CheckEntry(int isdel)
        {

            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && code_4.Text != "" && isdel == 0)
            {
                code_4.Focus();
            }
            else if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && code_4.Text != "" && isdel == 1)
            {
                code_4.Text = "";
                code_4.Focus();
                return;
            }


            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && (code_4.Text == null || code_4.Text == "") && isdel == 0)
            {
                 code_4.Focus();
            }
            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && (code_4.Text == null || code_4.Text == "") && isdel == 1)
            {
                code_3.Text = "";
                code_3.Focus();
                return;
            }


            if (code_1.Text != "" && code_2.Text != "" && (code_3.Text == null || code_3.Text == "") && isdel == 0)
            {
                code_4.Text = "";
                code_3.Focus();
            }
            if (code_1.Text != "" && code_2.Text != "" && (code_3.Text == null || code_3.Text == "") && isdel == 1)
            {
                code_2.Text = "";
                code_2.Focus();
                return;
            }


            if (code_1.Text != "" && (code_2.Text == null || code_2.Text == "") && isdel == 0)
            {
                code_4.Text = "";
                code_3.Text = "";
                code_2.Focus();
            }
            if (code_1.Text != "" && (code_2.Text == null || code_2.Text == "") && isdel == 1)
            {
                code_1.Text = "";
                code_1.Focus();
                return;
            }


            // On a forward step with code_1 empty, every box is reset so entry restarts at the
            // first box.
            if ((code_1.Text == null || code_1.Text == "") && isdel == 0)
            {
                code_4.Text = "";
                code_3.Text = "";
                code_2.Text = "";
                code_1.Text = "";
                code_1.Focus();
                return;
            }
            if ((code_1.Text == null || code_1.Text == "") && isdel == 1)
            {
                code_1.Text = "";
                code_1.Focus();
                return;
            }



        }

        public void TopBarBack(object sender, EventArgs e)
        {
            var currNavStack = Navigation.NavigationStack;
            var currModelStack = Navigation.ModalStack;
            Navigation.PopAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with UmengOnPageStart in OnAppearing, and both are keyed by the page's full
            // type name.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());//友盟
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing first keeps repeated appearances from stacking a second handler for
            // the same message.
            MessagingCenter.Unsubscribe<VerifyPage, string>(this, "register");
            MessagingCenter.Subscribe<VerifyPage, string>(this, "register", (sender, arg) =>
            {
                // Any argument other than "success" is treated as a rejected code and shows a
                // toast instead of navigating.
                if (arg == "success")
                {
                  
                    var SQLdb = new Models.SqlDB();
                    udb = SQLdb.GetUserInfo();
                    if (udb.nick_name == null || udb.nick_name.Length == 0)
                    {
                        var Page1 = new InformationPage();

                        Navigation.PushAsync(Page1);
                    }
                     else
                    {
                        // Pops once for each entry counted in the modal stack, then assigns a new
                        // NavigationPage as MainPage, so the tabbed root starts with its own
                        // navigation stack.
                        var getpage = Navigation.ModalStack;
                        for (int k = 0; k < getpage.Count; k++)
                        {
                            Navigation.PopAsync();
                        }
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                      
                    }
                }
                else {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码错误");
                }
            });
            
            // Puts the cursor in the first box each time the page appears.
            code_1.Focus();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());//友盟
        }

        /// <summary>
        /// Shows the given number in the msg label and keeps it for later commands; unlike the
        /// parameterless constructor, it does not clear the boxes.
        /// </summary>
        public VerifyPage(string inmobile)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();
            mobile = inmobile;
            msg.Text = inmobile;
        }

        void Login_Clicked(System.Object sender, System.EventArgs e)
        {
            // A tap for which IsFastClick(400) reports true returns without sending anything.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            viewModel.mobile = mobile;
            // Joins the four entry texts in order as they stand, without trimming them.
            viewModel.code =  code_1.Text + code_2.Text + code_3.Text + code_4.Text;
            viewModel.RegisterCommand.Execute(null);
        }


        void Code_1_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
           
            // The entry gets a leading space, while vcode_1 shows the same text with spaces
            // trimmed, so the label holds only the typed characters.
            code_1.Text = " " + code_1.Text;
            vcode_1.Text = code_1.Text.Trim(' ');
           
            // A new value two characters long, such as a space plus one digit, moves focus on to
            // code_2.
            if (e.NewTextValue.Length  == 2)
            {
               code_2.Focus();
                return;
            }
        }

        void Code_2_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            code_2.Text = " " + code_2.Text;
            vcode_2.Text = code_2.Text.Trim(' ');
           
            if (e.NewTextValue.Length  == 2)
            {
                code_3.Focus();
                return;
            }
        }

        void Code_3_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            code_3.Text = " " + code_3.Text;
            vcode_3.Text = code_3.Text.Trim(' ');
            
            if (e.NewTextValue.Length  == 2)
            {                
                code_4.Focus();
                return;
            }
        }

        void Code_4_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            code_4.Text = " " + code_4.Text;
            vcode_4.Text = code_4.Text.Trim(' ');

            // The last box has no next box, so it re-evaluates whether Login can be enabled
            // instead.
            Check_code();
        }


        /// <summary>
        /// Returns true and enables Login when all four texts are non-null and each is all digits
        /// after trimming. For example, " 7" passes, but " " trims to "" and fails ISNumber. Every
        /// other case greys out Login, disables it and returns false.
        /// </summary>
        Boolean Check_code()
        {
            Regex regex = new Regex(@"^[0-9]*$");
            if (code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null)
            {
                if (ISNumber(code_1.Text.Trim()) && ISNumber(code_2.Text.Trim()) && ISNumber(code_3.Text.Trim()) && ISNumber(code_4.Text.Trim()))
                {
                    Login.BackgroundColor = Color.FromRgb(108, 73, 240);
                    Login.TextColor = Color.White;
                    Login.IsEnabled = true;
                    Login.Clicked += new EventHandler(Login_Clicked);
                    return true;
                }
                else
                {
                    Login.BackgroundColor = Color.FromHex("#e7eaf0");
                    Login.TextColor = Color.FromHex("#97979f");
                    Login.IsEnabled = false;
                    return false;
                }
            }
            else
            {
                Login.BackgroundColor = Color.FromHex("#e7eaf0");
                Login.TextColor = Color.FromHex("#97979f");
                Login.IsEnabled = false;
                return false;
            }
        }
        /// <summary>
        /// A null or empty string returns false. Otherwise the whole string must consist of \d
        /// characters, which in .NET also match non-ASCII Unicode digits.
        /// </summary>
        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
                return false;
            return Regex.IsMatch(p_strInput, @"^\d+$", RegexOptions.Singleline);
        }

        /// <summary>
        /// Sends a new code request for the stored mobile, then disables the link until the
        /// countdown below reaches 0.
        /// </summary>
        void lbRegetCode_Clicked(System.Object sender, System.EventArgs e)
        {
            viewModel.mobile = mobile;
            viewModel.PasswordCodeCommand.Execute(null);
            Console.WriteLine("================");
            lbRegetCode.IsEnabled = false;
            Task task = Task.Run(async () =>
            {
               
                // The steps are one second each. The label reads 60 after the first second
                // and 1 after the sixtieth, and the link is enabled again one second later.
                for (int i = 60; i >= 0; i--)
                {
                    var tmp = await WaitOneSecondAsync(i);
                    // Copies the returned step into a local declared inside the loop, so each
                    // queued main-thread update shows its own step rather than a later value of
                    // the shared loop variable.
                    int displayint = tmp;
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint.ToString() + "秒后重新获取";
                        }
                        // The final step, 0, re-enables the link, greys its text and restores the
                        // resend wording.
                        if (displayint == 0)
                        {


                            lbRegetCode.IsEnabled = true;
                            lbRegetCode.TextColor = Color.Gray;
                            lbRegetCode.Text = "重新获取验证码";
                        }
                    });
                }
            });

        }
        /// <summary>
        /// Runs the same kind of one-second countdown as the resend handler but sends no request;
        /// its loop stops at step 1.
        /// </summary>
        private void CountDown()
        {
            lbRegetCode.IsEnabled = false;
            Task task = Task.Run(async () =>
            {

                for (int i = 60; i >= 1; i--)
                {
                    var tmp = await WaitOneSecondAsync(i);
                    int displayint = tmp;
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        if (i >= 1)
                        {
                            lbRegetCode.Text = displayint.ToString() + "秒后重新获取";
                        }
                        if (i == 0)
                        {


                            lbRegetCode.IsEnabled = true;
                            lbRegetCode.TextColor = Color.Gray;
                            lbRegetCode.Text = "重新获取验证码";
                        }
                    });
                }
            });

        }
        /// <summary>
        /// Waits 1000 ms and returns i unchanged, so each loop step gets its own number back after
        /// the delay.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        /// <summary>
        /// All four label taps share CheckPosition, so tapping any box lands on the same box.
        /// </summary>
        void vcode1_Tapped(System.Object sender, System.EventArgs e)
        {
            CheckPosition();
        }

        void vcode2_Tapped(System.Object sender, System.EventArgs e)
        {
            CheckPosition();
        }

        void vcode3_Tapped(System.Object sender, System.EventArgs e)
        {
            CheckPosition();
        }

        void vcode4_Tapped(System.Object sender, System.EventArgs e)
        {
            CheckPosition();
        }
        /// <summary>
        /// Focuses the first empty box, or code_4 when all four hold text; for example,
        /// "1","","","" focuses code_2. The checks run in sequence, and when no text is null only
        /// the one matching the first empty box is true.
        /// </summary>
        void CheckPosition()
        {
            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && code_4.Text != "")
            {
                code_4.Focus();
                
            }

            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && (code_4.Text == null || code_4.Text == ""))
            {
                code_4.Focus();
            }
            if (code_1.Text != "" && code_2.Text != "" && (code_3.Text == null || code_3.Text == ""))
            {
                code_3.Focus();
            }
            if (code_1.Text != "" && (code_2.Text == null || code_2.Text == ""))
            {
                code_2.Focus();
            }


            if ((code_1.Text == null || code_1.Text == ""))
            {
                code_1.Focus();
            }
        }
    }
}
