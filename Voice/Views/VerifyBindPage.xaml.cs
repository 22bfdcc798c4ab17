/*
 * Runs a four-box entry page for a numeric verification code. Each Entry (code_1 to code_4) holds
 * a "_" placeholder plus at most one digit, and its TextChanged handler mirrors that digit into a
 * vcode_N label. A handler moves focus forward after a digit and back when a box is cleared, and
 * rejects non-numeric input with a toast. Code_4's handler calls Check_code, which enables Login
 * only when all four boxes hold digits; Login_Clicked then joins the digits with mobile and type
 * into the view model and runs its command. A countdown started in the constructor re-enables the
 * resend label after about a minute.
 */
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugins.Toast;

using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VerifyBindPage : ContentPage
	{
        /// <summary>
        /// Receives mobile, type and the joined code in Login_Clicked just before RegisterWQCommand
        /// runs.
        /// </summary>
        VerifyBindViewModel viewModel;
        /// <summary>
        /// Nothing in this class assigns mobile or type; Login_Clicked copies whatever values they
        /// hold at click time into the view model.
        /// </summary>
        public string mobile;
        public int type;
        public VerifyBindPage()
        {
            //安卓物理按键监听
            MyKeyEventPublish.myKeyEventPublish.OnKeyDown += OnKeyDownCallBack;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyBindViewModel();
            // Blanking the boxes raises TextChanged, and the old value may be null here; the early
            // return at the top of each handler ignores that case.
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";
            // Starts the resend countdown straight away and does not wait for it, so the
            // constructor returns at once.
            CountDown();
        }
        /// <summary>
        /// Receives key codes from the subscription made in the constructor and only writes them to
        /// the console.
        /// </summary>
        private void OnKeyDownCallBack(int keyCode)
        {
            Console.WriteLine("keycode:" + keyCode.ToString());
            switch (keyCode)
            {
            }
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Puts the cursor in the first box each time the page appears.
            code_1.Focus();

            var _commontool = DependencyService.Get<ICommonTools>();
            // Reports the page start under its runtime type name; OnDisappearing reports the
            // matching end with the same name.
            _commontool.UmengOnPageStart(this.GetType().ToString()); //友盟
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var _commontool = DependencyService.Get<ICommonTools>();
            _commontool.UmengOnPageEnd(this.GetType().ToString()); //友盟
        }

        private void Login_Clicked(object sender, EventArgs e)
        {
            //快速点击过滤
            if (Helper.IsFastClick(400))
                return;

            viewModel.mobile = mobile;
            viewModel.type = type;
            // Strips the "_" placeholder from each box before joining, so "_1", "_2", "_3", "_4"
            // becomes "1234"; a box holding only "_" adds nothing.
            viewModel.code = code_1.Text.Trim(new char[] { '_' }) + code_2.Text.Trim(new char[] { '_' }) + code_3.Text.Trim(new char[] { '_' }) + code_4.Text.Trim(new char[] { '_' });
            viewModel.RegisterWQCommand.Execute(null);
        }
        /// <summary>
        /// Typing 5 into a box holding "_" gives old "_" and new "_5", which matches chkInput, so
        /// vcode_1 shows 5 and focus moves to code_2, which is given its own "_" with the cursor
        /// after it.
        /// </summary>
        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_1.Text == "" && e.OldTextValue == null)
            {
                return;
            }
            if (code_1.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                this.vcode_1.Text = e.NewTextValue.Trim(new char[] { '_' });
                code_2.Focus();
                // Setting "_" on an empty code_2 fires its handler with old "" and new "_", which
                // changes nothing there.
                code_2.Text = "_";
                code_2.CursorPosition = code_2.Text.Length;
            }
            else if(e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
				code_1.Text = "_";
				CrossToastPopUp.Current.ShowToastMessage("请输入数字");
				return;

            }
            else
            {
				// A digit typed into an empty box (old "", new "5") gets the "_" prepended, giving
				// "_5". That assignment fires this handler again with a length-2 value that
				// matches chkInput, which then moves focus on.
				if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1)
				{
                    if(e.NewTextValue != "_")
                    {
					    code_1.Text = "_" + code_1.Text;
					    vcode_1.Text = code_1.Text.Trim(new char[] { '_' });
                    }
				}
                // Deleting the digit (old "_5", new "_") clears the mirrored label.
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1){
                    this.vcode_1.Text = "";
                }
                // Backspace over the placeholder (old "_", new "") restores "_" here, because
                // code_1 has no earlier box to go back to.
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
                {
                    this.code_1.Text = "_";
                    vcode_1.Text = "";
                    code_1.Focus();
                    code_1.CursorPosition = code_1.Text.Length;
                }
            }
            
        }
        private void code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_2.Text == "" && e.OldTextValue == null)
            {
                return;
            }
            if (code_2.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                this.vcode_2.Text = e.NewTextValue.Trim(new char[] { '_' });
                code_3.Focus();
                code_3.Text = "_";
                code_3.CursorPosition = code_3.Text.Length;
            }
            else if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
				code_2.Text = "_";
				CrossToastPopUp.Current.ShowToastMessage("请输入数字");
				return;
            }
            else
            {
				if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1)
				{
					if(e.NewTextValue != "_")
					{
					    code_2.Text = "_" + code_2.Text;
					    vcode_2.Text = code_2.Text.Trim(new char[] { '_' });
					}
				}
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
                {
					this.vcode_2.Text = "";
                }
                // Backspace over code_2's placeholder leaves code_2 empty and moves back to
                // code_1. It resets code_1 to "_" and clears vcode_1, so the previous digit is
                // removed too.
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
                {
                    this.code_1.Text = "_";
					vcode_1.Text = "";
					code_1.Focus();
					code_1.CursorPosition = code_1.Text.Length;
                }
            }

        }
        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_3.Text == "" && e.OldTextValue == null)
            {
                return;
            }
            if (code_3.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                this.vcode_3.Text = e.NewTextValue.Trim(new char[] { '_' });
                code_4.Focus();
                code_4.Text = "_";
                code_4.CursorPosition = code_4.Text.Length;
            }
            else if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
				code_3.Text = "_";
				CrossToastPopUp.Current.ShowToastMessage("请输入数字");
				return;
            }
            else
            {
				if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1)
				{
                    if (e.NewTextValue != "_")
                    {
					    code_3.Text = "_" + code_3.Text;
					    vcode_3.Text = code_3.Text.Trim(new char[] { '_' });
                    }
				}
				if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
				{
					this.vcode_3.Text = "";
				}
				// Backspace over code_3's placeholder leaves code_3 empty and moves back to
				// code_2, clearing code_2's digit and label.
				if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
				{
					this.code_2.Text = "_";
					vcode_2.Text = "";
					code_2.Focus();
					code_2.CursorPosition = code_2.Text.Length;
				}
            }

        }
        /// <summary>
        /// The last box has no next box to move to. Its handler mirrors the digit, steps back to
        /// code_3 on backspace over the placeholder, and re-evaluates the Login button.
        /// </summary>
        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
			if (code_4.Text == "" && e.OldTextValue == null)
			{
				return;
			}
            int obj = code_4.Text.Length;
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
				code_4.Text = "_";
				CrossToastPopUp.Current.ShowToastMessage("请输入数字");
				return;
            }
            else
            {
                if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1)
                {
                    if (e.NewTextValue != "_")
                    {
                        code_4.Text = "_" + code_4.Text;
                        vcode_4.Text = code_4.Text.Trim(new char[] { '_' });
                    }
                }
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
                {
                    this.vcode_4.Text = "";

                }
                // Mirrors whatever follows "_" into vcode_4 when a character is typed after the
                // placeholder; this check does not use chkInput.
                if (e.OldTextValue == "_" && e.NewTextValue.Length == 2) {
					this.vcode_4.Text = e.NewTextValue.Trim(new char[] { '_' });
                }
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0){
					this.code_3.Text = "_";
					vcode_3.Text = "";
					code_3.Focus();
					code_3.CursorPosition = code_3.Text.Length;
                }
            }

            // Button state is recalculated only here, so edits in code_1 to code_3 do not change
            // it until code_4 changes.
            Check_code();
        }
        /// <summary>
        /// True only for "_" followed by exactly one digit: "_7" passes, while "7", "_" and "_77"
        /// fail.
        /// </summary>
        private bool chkInput(string input)
        {
            string pattern = @"^(_[0-9]{1})$";
            Regex regex = new Regex(pattern);
            return regex.IsMatch(input);
        }
        /// <summary>
        /// Null gives false, and "" also gives false because the pattern needs at least one digit;
        /// "0123" gives true.
        /// </summary>
        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
            {
                return false;
            }
            return Regex.IsMatch(p_strInput, "^\\d+$", RegexOptions.Singleline);
        }
        /// <summary>
        /// Tests the boxes from last to first. With isdel 0 it focuses the first empty box and
        /// blanks the boxes after it. With isdel 1 it blanks the last filled box, focuses it and
        /// returns; for example, with only code_4 empty, code_3 is blanked.
        /// </summary>
        private void CheckEntry(int isdel)
        {
            if (code_1.Text != "" &&
                code_2.Text != "" &&
                code_3.Text != "" &&
                code_4.Text != "" && isdel == 0)
            {
                code_4.Focus();
            }
            else if (code_1.Text != "" &&
               code_2.Text != "" &&
               code_3.Text != "" &&
               code_4.Text != "" && isdel == 1)
            {
                this.code_4.Text = "";
                code_4.Focus();
                return;
            }
            if (code_1.Text != "" &&
                code_2.Text != "" &&
                code_3.Text != "" &&
                (code_4.Text == null || code_4.Text == "") && isdel == 0)
            {
                code_4.Focus();
            }

            if (code_1.Text != "" &&
                code_2.Text != "" &&
                code_3.Text != "" &&
                (code_4.Text == null || code_4.Text == "") && isdel == 1)
            {
                code_3.Text = "";
                code_3.Focus();
                return;
            }

            if (code_1.Text != "" &&
                code_2.Text != "" &&
                (code_3.Text == null || code_3.Text == "") && isdel == 0)
            {
                code_4.Text = "";
                code_3.Focus();
            }
            if (code_1.Text != "" &&
                code_2.Text != "" &&
                (code_3.Text == null || code_3.Text == "") && isdel == 1)
            {
                code_2.Text = "";
                code_2.Focus();
                return;
            }
            if (code_1.Text != "" &&
                (code_2.Text == null || code_2.Text == "") && isdel == 0)
            {
                code_4.Text = "";
                code_3.Text = "";
                code_2.Focus();
            }

            if (code_1.Text != "" &&
                (code_2.Text == null || code_2.Text == "") && isdel == 1)
            {
                code_1.Text = "";
                code_1.Focus();
                return;
            }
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
        /// <summary>
        /// With "_1", "_2", "_3", "_4" every trimmed box is numeric and Login is enabled. With
        /// code_4 at "_", trimming leaves "", ISNumber fails and the button is disabled.
        /// </summary>
        private bool Check_code()
        {
            Regex r = new Regex("^[0-9]*$");
            if(code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null){

                if (ISNumber(code_1.Text.Trim(new char[] { '_' })) && ISNumber(code_2.Text.Trim(new char[] { '_' })) && ISNumber(code_3.Text.Trim(new char[] { '_' })) && ISNumber(code_4.Text.Trim(new char[] { '_' })))
                {
					Login.BackgroundColor = Color.FromRgb(108, 73, 240);
                    Login.TextColor = Color.White;
                    Login.IsEnabled = true;
                    // Removing the handler before adding it stops repeated calls from stacking
                    // extra copies of Login_Clicked on the button.
                    Login.Clicked -= Login_Clicked;
                    Login.Clicked += new EventHandler(Login_Clicked);
                    return true;

                }
                // When all boxes are non-null but not all numeric, the button is disabled and
                // false is returned.
                Login.BackgroundColor = Color.FromHex("#e7eaf0");
                Login.TextColor = Color.FromHex("#97979f");
                Login.IsEnabled = false;
                return false;
            }
			// Any null box also leaves the button disabled.
			Login.BackgroundColor = Color.FromHex("#e7eaf0");
            Login.TextColor = Color.FromHex("#97979f");
            Login.IsEnabled = false;
            return false;
        }
        /// <summary>
        /// Every if runs and each one can move focus, so the last one that matches decides. For
        /// example, with "_1", "_2", "_" and "", the code_3 branch matches and no later branch
        /// does, so code_3 gets the cursor.
        /// </summary>
        private void CheckPosition()
        {
            if (chkInput(code_1.Text)&&
                   chkInput(code_2.Text)&&
                   chkInput(code_3.Text)&&
                   chkInput(code_4.Text))
            {
                code_4.Focus();
                code_4.CursorPosition = code_4.Text.Length;
            }
            if (chkInput(code_1.Text) &&
                chkInput(code_2.Text) &&
                chkInput(code_3.Text) &&
               !chkInput(code_4.Text))
            {
                code_4.Focus();
                code_4.CursorPosition = code_4.Text.Length;
            }
            
            if (chkInput(code_1.Text) &&
                chkInput(code_2.Text) &&
               !chkInput(code_3.Text) )
            {
                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }
            if (chkInput(code_1.Text) &&
               !chkInput(code_2.Text))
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

        /// <summary>
        /// All four labels share this behaviour: tapping any of them sends focus to the first box
        /// that does not yet hold "_" plus a digit.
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

        void CountDown()
        {
			// The resend label stays disabled until the countdown reaches zero.
			lbRegetCode.IsEnabled = false;

            // The loop runs off the UI thread, and each step waits about a second in
            // WaitOneSecondAsync. Label changes are marshalled back through BeginInvokeOnMainThread, so
            // 60 steps take roughly a minute.
            Task.Run(async () =>
            {
                // Counts 60 down to 0 inclusive, which is 61 delays. The label first reads 60
                // after one second, and the i == 0 step re-enables it after about 61 seconds.
                for (int i = 60; i >= 0; i--)
                {
                    // The for loop has a single i shared by all iterations. Copying it into
                    // displayint gives each queued main-thread update the value from its own step,
                    // even if that update runs after i has moved on.
                    int displayint = await WaitOneSecondAsync(i);
                    Device.BeginInvokeOnMainThread(() => {
                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint + "秒后重新获取";
                        }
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
		/// Hands its argument back unchanged after the delay, so the loop gets its count back once
		/// the second has passed.
		/// </summary>
		public async Task<int> WaitOneSecondAsync(int i)
		{
			await Task.Delay(TimeSpan.FromMilliseconds(1000));
			return i;
		}
    }
}
