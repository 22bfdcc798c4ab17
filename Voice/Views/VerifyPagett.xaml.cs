/*
 * Drives a four-box verification-code page for a mobile number: each Entry box from code_1 to
 * code_4 holds an underscore placeholder followed by at most one digit, and its TextChanged
 * handler copies the digit into the matching vcode label and moves focus forward on input or back
 * on deletion. After each change in the last box, Check_code enables the Login button once all
 * four boxes hold digits, and Login_Clicked joins the digits and runs the view model's
 * RegisterCommand. The outcome arrives as a MessagingCenter message from UserService, subscribed
 * in OnAppearing and removed in OnDisappearing. That message leads to profile completion, the main
 * tabs or a toast. A countdown keeps the resend button disabled until it reaches zero.
 */
using System;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Voice.Helpers;
using System.Threading.Tasks;
using Voice.Models;
using System.Text.RegularExpressions;

namespace Voice.Views
{
    //verify code page
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPagett : ContentPage
    {
        /// <summary>
        /// Shared with the XAML as BindingContext; the page writes mobile and code into it before
        /// running its commands.
        /// </summary>
        VerifyViewModel viewModel;

        /// <summary>
        /// Number passed to the second constructor; it is shown in the msg label and copied into
        /// the view model before each command.
        /// </summary>
        public string mobile;
        public int type;
        public UserInfoDB udb ;
        /// <summary>
        /// Seconds remaining, written on the main thread by each countdown tick from 60 down to 1.
        /// </summary>
        private int leftsecond = 0;//剩余时间
        public VerifyPagett()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();
            
            // Each handler's opening guard returns for an empty text with a null old value, which
            // is the case for a first assignment like this one, so the input logic does not run
            // here.
            code_1.Text = code_2.Text = code_3.Text = code_4.Text = "";

            // Starts the resend countdown at once, so the resend button is disabled for about a
            // minute after the page is created.
            CountDown();
        }

       
        private void OnKeyDownCallBack(int keyCode)
        {
            System.Console.WriteLine("keycode:" + keyCode);
        }
        private void CheckEntry(int isdel)  //0  is not delect
        {
            //1234 都有数据 然后 isdel 为0  表示操作是输入
            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "" && code_4.Text != "" && isdel == 0)
            {
                code_4.Focus();
            }
            else if( code_1.Text!= "" && code_2.Text != "" && code_3.Text != "" && code_4.Text != "" && isdel == 1 )
            {
                code_4.Text = "";
                code_4.Focus();
                return;
            }

            //除了第4个框
            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "")
            {
                if (code_4.Text == null || code_4.Text == "")
                {
                    if (isdel== 0)
                    {
                        code_4.Focus();
                    }
                }
            }
            //为前一个进行清空并且切换焦点
            if (code_1.Text != "" && code_2.Text != "" && code_3.Text != "")
            {
                if (code_4.Text == null || code_4.Text == "")
                {
                    if (isdel == 1)
                    {
                        code_3.Text = "";
                        code_3.Focus();
                        return;
                    }
                }
            }

            //除了最后两个框
            if (code_1.Text != "" && code_2.Text != "")
            {
                if (code_3.Text == null || code_3.Text == "")
                {
                    if (isdel == 0)
                    {
                        code_4.Text = "";
                        code_3.Focus();
                    }
                }
            }
            //为前一个进行清空并且切换焦点
            if (code_1.Text != "" && code_2.Text != "")
            {
                if (code_3.Text == null || code_3.Text == "")
                {
                    if (isdel == 1)
                    {
                        code_2.Text = "";
                        code_2.Focus();
                        return;
                    }
                }
            }


            //除了最后三个框
            if (code_1.Text != "")
            {
                if (code_2.Text == null || code_2.Text == "")
                {
                    if (isdel == 0)
                    {
                        code_4.Text = "";
                        code_3.Text = "";
                        code_2.Focus();
                    }
                }
            }
            //为前一个进行清空并且切换焦点
            if (code_1.Text != "")
            {
                if (code_2.Text == null || code_2.Text == "")
                {
                    if (isdel == 1)
                    {
                        code_1.Text = "";
                        code_1.Focus();
                        return;
                    }
                }
            }


            if (code_1.Text == null || code_1.Text == "")
            {
                if (isdel == 0)
                {
                    code_4.Text = "";
                    code_3.Text = "";
                    code_2.Text = "";
                    code_1.Text = "";
                    code_1.Focus();
                    return;
                }
            }

            if (code_1.Text == null || code_1.Text == "")
            {
                if (isdel == 1)
                {
                    code_1.Text = "";
                    code_1.Focus();
                    return;
                }
            }

        }
        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            var NavigationStack = Navigation.NavigationStack;
            var modalStack = Navigation.ModalStack;
           
            // Pops one page off the navigation stack; the returned task is not awaited.
            Navigation.PopAsync();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // With the subscription removed, a result message that arrives while this page is
            // hidden is not handled here, for example while InformationPage covers it.
            MessagingCenter.Unsubscribe<UserService, string>(this, "registermobile_verifytt");

            //友盟代码
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first means showing the page again does not add a second handler,
            // which would run the success logic twice for one message.
            MessagingCenter.Unsubscribe<UserService, string>(this, "registermobile_verifytt");

            MessagingCenter.Subscribe<UserService, string>(
                   this, "registermobile_verifytt", (sender, arg)=>
                   {
                       // The argument selects the outcome: "success" continues the login, while
                       // "banned" and any other value only show a toast and leave the page in
                       // place for another try.
                       if(arg == "success")
                       {
                           SqlDB sqldb = new SqlDB();

                           //读取本地登录信息
                           udb = sqldb.GetUserInfo();

                           //check is perfect profile 
                           if (udb.nick_name == null || udb.nick_name.Length == 0)
                           {
                               //新用户，头像昵称性别等信息需用户自行完善
                               InformationPage informationPg = new InformationPage();
                               // A user with no nickname yet is sent to InformationPage on top of
                               // this page; no login-state row is written on this path.
                               Navigation.PushAsync(informationPg);
                           }
                           else    //老用户无需完善
                           {
                               var modalStack = Navigation.ModalStack;
                               for (int i = 0; i < modalStack.Count; i++)
                               {
                                   Navigation.PopAsync();
                               }

                               // Looks up the stored login-state row whose ID equals the user id;
                               // null means this user has no row yet.
                               UserLoginStateRecorde us = sqldb.GetUserLoginStateRecordeTable(c => c.ID == udb.user_id); //获取登录状态数据

                               if (us != null)  //如果存在这个id则进行判断
                               {
                                   DateTime time1 = Convert.ToDateTime(us.LoginTime);
                                   var cc = System.DateTime.Now - time1;  //计算时间差
                                   // Auto-login stays on only while Helper.DateDiff between the
                                   // recorded login time and now is below 30; at 30 or more it is
                                   // turned off.
                                   if (Helper.DateDiff(Convert.ToDateTime(us.LoginTime), System.DateTime.Now) >= 30)
                                   {
                                       us.IsAutoLoginApp = false;
                                   }
                                   else
                                   {
                                       us.IsAutoLoginApp = true;
                                      
                                   }
                                   // Both branches mark the user as logged in with their user name
                                   // as the account, and write the row back under the same user
                                   // id.
                                   us.LoginState = true;
                                   us.LoginAccount = udb.user_name;
                                   sqldb.SetUserLoginStateRecordeTable(us, c => c.ID == udb.user_id, true, true);        //写入用于显示登录页面账号的数据
                               }
                               else
                               {
                                   // A user with no row gets a fresh one with remember-password
                                   // off and auto-login on.
                                   us = new UserLoginStateRecorde();
                                   us.IsRememberPwd = false;
                                   us.ID = udb.user_id;
                                   us.IsAutoLoginApp = true;
                                   us.LoginState = true;
                                   us.LoginAccount = udb.user_name;
                                   sqldb.SetUserLoginStateRecordeTable(us, c => c.ID == udb.user_id, true, true);        //写入用于显示登录页面账号的数据
                               }

                               // A new NavigationPage around MainTabbedPage replaces MainPage,
                               // which drops this page and the stack it was on.
                               Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                           }
                       }
                       else if (arg == "banned")
                           CrossToastPopUp.Current.ShowToastMessage("您的账号已被封停");
                       else
                           CrossToastPopUp.Current.ShowToastMessage("验证码错误");
                   });

            //友盟代码
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }



        /// <summary>
        /// Unlike the parameterless constructor, this one stores and shows the number but neither
        /// clears the code boxes nor starts the countdown.
        /// </summary>
        public VerifyPagett(string inmobile)
        {

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();

            mobile = inmobile;

            
            msg.Text = mobile;
        }

        private void Login_Clicked(object sender, EventArgs e)
        {
            // Returns without doing anything when Helper.IsFastClick returns true.
            if (Helper.IsFastClick())   //FastClick attack
            {
                return;
            }
            viewModel.mobile = mobile;
            // Strips each box's underscore placeholder and joins the digits in order, so boxes
            // "_1", "_2", "_3" and "_4" give the code "1234".
            viewModel.code = code_1.Text.Trim('_') + code_2.Text.Trim('_') + code_3.Text.Trim('_') + code_4.Text.Trim('_');

            // The result is not returned here; it comes back through the registermobile_verifytt
            // message handled in OnAppearing.
            viewModel.RegisterCommand.Execute(null);
        }

        /// <summary>
        /// True only for exactly two ASCII digits with no underscore, such as "12"; "_1" and "1" do
        /// not match.
        /// </summary>
        private bool Check2Digit(string input)
        {
            Regex digit = new Regex("^[0-9][0-9]$");
            return digit.IsMatch(input);
        }
        //只保留第一位 清空后两位
        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            //初始化时 跳转到下一个框会触发改变事件 下同
            if (code_1.Text == "" && e.OldTextValue == null)
                return;

            // Only box 1 has this check: two bare digits clear the box, since a filled box
            // normally starts with the underscore placeholder.
            if (Check2Digit(code_1.Text))
            {
                code_1.Text = "";
                return;
            }

            //符合条件 跳转下一个目标
            if (code_1.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                // Main typing path: the box holds "_" and the user types 7, giving "_7". The digit
                // goes to vcode_1, focus moves to box 2, and box 2 is seeded with "_" with its
                // cursor placed after it.
                vcode_1.Text = e.NewTextValue.Trim('_');
                code_2.Focus();
                code_2.Text = "_";
                code_2.CursorPosition = code_2.Text.Length;
                return;
            }

            //原本是"" 而输入了内容且不为数字时候
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
            {
                // A character typed into an empty box that Helper.IsNumber rejects is replaced by
                // the placeholder, and a toast asks for digits.
                code_1.Text = "_";    //默认置空
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            //原本时候是"" 而输入了一位 添加光标
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                // A digit typed into an empty box, say "5", gets the placeholder put in front.
                // This assignment re-enters the handler with "_5", which takes the advance branch
                // above, and after it returns the label is set to "5".
                code_1.Text = "_" + code_1.Text;
                vcode_1.Text = code_1.Text.Trim('_');
            }
            


            //两位回退成一位
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                // Deleting the digit from "_7" leaves "_", so only the label is cleared and focus
                // stays in this box.
                vcode_1.Text = "";
            }

            //一位回退到0位
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Deleting the placeholder in box 1 restores "_" so the box does not stay empty,
                // and puts the cursor after it.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }
        }

        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_2.Text == "" && e.OldTextValue == null)
                return;

            //符合条件 跳转下一个目标
            if (code_2.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                // Same advance step as box 1, moving on to box 3 and seeding it with "_".
                vcode_2.Text = e.NewTextValue.Trim('_');
                code_3.Focus();
                code_3.Text = "_";
                code_3.CursorPosition = code_3.Text.Length;
                return;
            }

            //原本是"" 而输入了内容且不为数字时候
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
            {
                code_2.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            //原本时候是"" 而输入了一位 添加光标
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_2.Text = "_" + code_2.Text;
                vcode_2.Text = code_2.Text.Trim('_');
            }
            
           



            //两位回退成一位
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_2.Text = "";
            }

            //一位回退到0位
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspacing an empty-looking box 2 from "_" to "" steps back to box 1. Box 1 is
                // reset to "_", which re-enters its handler and clears its digit. Focus moves
                // there, and box 2 itself is left empty.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }
        }

        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_3.Text == "" && e.OldTextValue == null)
                return;
            

            //符合条件 跳转下一个目标
            if (code_3.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                // Same advance step, moving on to box 4.
                vcode_3.Text = e.NewTextValue.Trim('_');
                code_4.Focus();
                code_4.Text = "_";
                code_4.CursorPosition = code_4.Text.Length;
                return;
            }

            //原本是"" 而输入了内容且不为数字时候
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
            {
                code_3.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            //原本时候是"" 而输入了一位 添加光标
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_3.Text = "_" + code_3.Text;
                vcode_3.Text = code_3.Text.Trim('_');
            }
            
            //两位回退成一位
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_3.Text = "";
            }

            //一位回退到0位
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspacing box 3 from "_" steps back to box 2 in the same way, clearing its
                // digit and label.
                code_2.Text = "_";
                vcode_2.Text = "";
                code_2.Focus();
                code_2.CursorPosition = code_2.Text.Length;
            }
        }

        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_4.Text == "" && e.OldTextValue == null)
                return;

            int strLen1 = code_4.Text.Length;
            

            //原本是"" 而输入了内容且不为数字时候
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
            {
                code_4.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            //原本时候是"" 而输入了一位 添加光标
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_4.Text = "_" + code_4.Text;
                vcode_4.Text = code_4.Text.Trim('_');
            }

            //两位回退成一位
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_4.Text = "";
            }

            //显示最后一个框的数据
            if (e.OldTextValue == "_" && e.NewTextValue.Length == 2)
            {
                // Box 4 has no advance step. Typing after its placeholder, from "_" to "_9", only
                // fills vcode_4, and focus stays in this box.
                vcode_4.Text = e.NewTextValue.Trim('_');
            }

            //一位回退到0位
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspacing box 4's placeholder steps back to box 3 and clears its digit.
                code_3.Text = "_";
                vcode_3.Text = "";
                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }

            // Runs after every box-4 change, so the Login button state follows edits in the last
            // box; edits in boxes 1 to 3 do not call it.
            Check_code();
        }

        //判断输入项是不是 _1  _0 这种格式
        private bool chkInput(string input)
        {
            // Matches exactly one underscore followed by one ASCII digit, which is a box's filled
            // state, e.g. "_0"; "_", "", "5" and "_12" all fail.
            Regex digit = new Regex("^(_[0-9]{1})$");
            return digit.IsMatch(input);
        }
        //判断是否需要可以进行下一步操作
        private bool Check_code()
        {
            Regex digit = new Regex("^[0-9]*$");

            //判断是否数字 数字之间是否为空
            if (code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null)
            {
                // Each box's text minus underscores must be one or more digits. A box holding only
                // "_" trims to "" and fails ISNumber, so the button stays disabled.
                if (ISNumber(code_1.Text.Trim('_')) && ISNumber(code_2.Text.Trim('_')) && 
                    ISNumber(code_3.Text.Trim('_')) && ISNumber(code_4.Text.Trim('_')) )
                {
                    // The enabled and disabled states differ only in text colour and IsEnabled;
                    // the background is the same in every branch.
                    Login.BackgroundColor = Color.FromHex("#66ffffff");
                    Login.TextColor = Color.FromHex("#582F00");
                    Login.IsEnabled = true;
                    Login.Clicked += Login_Clicked;
                    return true;
                }
                else
                {
                    Login.BackgroundColor = Color.FromHex("#66ffffff");
                    Login.TextColor = Color.FromHex("#97979f");
                    Login.IsEnabled = false;
                    return false;
                }
            }
            else
            {
                Login.BackgroundColor = Color.FromHex("#66ffffff");
                Login.TextColor = Color.FromHex("#97979f");
                Login.IsEnabled = false;
                return false;
            }
        }

        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
                return false;

            // Here \d also accepts other Unicode decimal digits, not only 0-9. An empty string
            // fails because + needs at least one character.
            return Regex.IsMatch(p_strInput, "^\\d+$", RegexOptions.Singleline);
        }

        /// <summary>
        /// Asks the view model to send a new code to the stored number, then disables the resend
        /// button and runs the same countdown that CountDown runs.
        /// </summary>
        private void lbRegetCode_Clicked(object sender, EventArgs e)
        {

            viewModel.mobile = mobile;
            viewModel.PasswordCodeCommand.Execute(null);

            //倒计时60s
            System.Console.WriteLine("================");
            lbRegetCode.IsEnabled = false;
            Task.Run(async () =>
            {
                for (int i = 60; i >= 0; i = i - 1)
                {
                    var displayint = await WaitOneSecondAsync(i);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint.ToString() + "秒后重新获取";
                            leftsecond = displayint;
                        }
                        if (displayint == 0) //时间到了，按钮可点击
                        {
                            this.lbRegetCode.IsEnabled = true;
                            this.lbRegetCode.TextColor = Color.Gray;
                            this.lbRegetCode.Text = "重新获取验证码";
                        }
                    });
                }

            });
        }
        /// <summary>
        /// 验证码倒计时
        /// </summary>
        private void CountDown()
        {
            // Disables the resend button, then a background task waits one second for each value
            // of i from 60 down to 0 and posts each value to the main thread, where UI elements
            // must be changed. The first tick shows 60 after one second, so the button is enabled
            // again about 61 seconds after the start.
            lbRegetCode.IsEnabled = false;
            Task.Run(async () =>
            {
                for (int i = 60; i >= 0; i = i - 1)
                {
                    var displayint = await WaitOneSecondAsync(i);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint.ToString() + "秒后重新获取";
                            leftsecond = displayint;
                        }
                        if (displayint == 0) //时间到了，按钮可点击
                        {
                            this.lbRegetCode.IsEnabled = true;
                            this.lbRegetCode.TextColor = Color.Gray;
                            this.lbRegetCode.Text = "重新获取验证码";
                        }
                    });
                }
            });       
        }

        /// <summary>
        /// Waits one second and returns its argument, so the loop counter comes back after the
        /// delay as the value to show.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }
        /// <summary>
        /// All four label taps do the same thing: tapping any digit sends focus to the box that is
        /// currently being filled.
        /// </summary>
        private void vcode1_Tapped(object sender, EventArgs e)
        {
            CheckPosition();
        }
        private void vcode2_Tapped(object sender, EventArgs e)
        {
            CheckPosition();
        }
        private void vcode3_Tapped(object sender, EventArgs e)
        {
            CheckPosition();
        }
        private void vcode4_Tapped(object sender, EventArgs e)
        {
            CheckPosition();
        }
        /// <summary>
        /// Focuses the first box that does not hold "_digit", or box 4 when boxes 1 to 3 all do.
        /// The conditions exclude one another, so exactly one branch runs. The cursor goes to the
        /// end so that typing lands after the placeholder.
        /// </summary>
        private void CheckPosition()
        {
            if (chkInput(code_1.Text) && chkInput(code_2.Text) && chkInput(code_3.Text) && chkInput(code_4.Text) )
            {
                code_4.Focus();
                code_4.CursorPosition = code_4.Text.Length;
            }
            if (chkInput(code_1.Text) && chkInput(code_2.Text) && chkInput(code_3.Text) && !chkInput(code_4.Text))
            {
                code_4.Focus();
                code_4.CursorPosition = code_4.Text.Length;
            }
            if (chkInput(code_1.Text) && chkInput(code_2.Text) && !chkInput(code_3.Text))
            {
                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }
            if (chkInput(code_1.Text) && !chkInput(code_2.Text))
            {
                code_2.Focus();
                code_2.CursorPosition = code_2.Text.Length;
            }
            if (!chkInput(code_1.Text))
            {
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }
        }



    }
}
