/*
 * Drives a four-digit password check: entry boxes code_1 to code_4 each hold an underscore
 * placeholder plus one digit, and the matching vcode labels display the digits. Each entry's
 * TextChanged handler keeps the placeholder, copies the digit into its label, moves focus forward
 * on input and back one box on deletion. Tapping any label refocuses the first unfilled box. When
 * the fourth box changes and all four hold digits, the label digits are joined into the view
 * model's pwd and its check command runs. The view model reports the result through
 * IsCheckPwdDefferent, which OnAppearing attaches; it closes the page on success or clears every
 * box on failure.
 */
using System;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdolescentVerifyPasswordPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor; OnAppearing attaches the result callback to it each
        /// time the page shows.
        /// </summary>
        AdolescentSetPasswordViewModel ViewModel;
        IUserDialogs Dialogs;
        public AdolescentVerifyPasswordPage()
        {
            InitializeComponent();
            // Setting empty text here is ignored by each handler's first guard, which returns when
            // the text is empty and the old value is null.
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";
            ViewModel = new AdolescentSetPasswordViewModel();
        }

        protected override void OnAppearing()
        {
            Dialogs = UserDialogs.Instance;
            // The view model reports the check result through this delegate, and the failure
            // branch of that delegate uses the Dialogs instance assigned above.
            ViewModel.IsCheckPwdDefferent = IsCheckPwdDefferent;

            // Reports the page start through ICommonTools, keyed by the page's full type name;
            // OnDisappearing sends the matching end calls.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());//begin
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());//end
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        /// <summary>
        /// Result callback: true pops the page; false shows a three-second toast at the bottom,
        /// empties all entries and labels, and puts the cursor in the first box so input restarts
        /// from the beginning.
        /// </summary>
        public void IsCheckPwdDefferent(bool rt)
        {
            if (rt)
            {
                Navigation.PopAsync();
            }
            else
            {
                Dialogs.Toast(new ToastConfig("青少年密码输入不正确，请重新输入！")
                {
                    Position = ToastPosition.Bottom,
                    Duration = TimeSpan.FromSeconds(3)
                });
                code_4.Text = "";
                code_3.Text = "";
                code_2.Text = "";
                code_1.Text = "";
                vcode_4.Text = "";
                vcode_3.Text = "";
                vcode_2.Text = "";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }
        }

        /// <summary>
        /// True only for an underscore followed by exactly one digit, such as "_7"; "_", "7" and
        /// "_12" all fail. This is the filled state of a single box.
        /// </summary>
        private bool chkInput(string input)
        {
            Regex regex = new Regex(@"^(_[0-9]{1})$");
            return regex.IsMatch(input);
        }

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
        /// The five conditions are mutually exclusive, so exactly one runs. Focus goes to the first
        /// box not holding "_digit", or to the last box when all four are filled. Example: with
        /// "_1", "_", "" and "" focus lands on code_2.
        /// </summary>
        private void CheckPosition()
        {
            if (chkInput(code_1.Text) && chkInput(code_2.Text) && chkInput(code_3.Text) && chkInput(code_4.Text))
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

        /// <summary>
        /// A box's text is "_" plus at most one digit. Typing 5 into "_" gives "_5": the label
        /// shows 5, code_2 is seeded with "_", and focus moves there.
        /// </summary>
        void Code_1_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (code_1.Text == "" && e.OldTextValue == null)
            {
                return;
            }

            if (code_1.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_1.Text = e.NewTextValue.Trim('_');
                code_2.Focus();
                code_2.Text = "_";
                code_2.CursorPosition = code_2.Text.Length;
                return;
            }
            else if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_1.Text = "_";
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入数字",
                        Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            else if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_1.Text = "_" + code_1.Text;
                vcode_1.Text = code_1.Text.Trim('_');
            }

            // Backspace over the digit ("_5" to "_") clears the shown digit, but focus stays in
            // this box.
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_1.Text = "";
            }

            //删除
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspace over the placeholder in the first box only restores the placeholder,
                // since there is no earlier box to step back to.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }

        }

        void Code_2_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (code_2.Text == "" && e.OldTextValue == null)
            {
                return;
            }

            if (code_2.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_2.Text = e.NewTextValue.Trim('_');
                code_3.Focus();
                code_3.Text = "_";
                code_3.CursorPosition = code_3.Text.Length;
                return;
            }
            else if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_2.Text = "_";
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入数字",
                        Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            else if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_2.Text = "_" + code_2.Text;
                vcode_2.Text = code_2.Text.Trim('_');
            }

            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_2.Text = "";
            }


            //删除
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // In later boxes, backspace over the placeholder steps back: the previous box and
                // its label are reset and focused, which erases that box's digit.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }

        }


        void Code_3_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (code_3.Text == "" && e.OldTextValue == null)
            {
                return;
            }

            if (code_3.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_3.Text = e.NewTextValue.Trim('_');
                code_4.Focus();
                code_4.Text = "_";
                code_4.CursorPosition = code_4.Text.Length;
                return;
            }
            else if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_3.Text = "_";
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入数字",
                        Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            else if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_3.Text = "_" + code_3.Text;
                vcode_3.Text = code_3.Text.Trim('_');
            }

            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_3.Text = "";
            }


            //删除
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Same step back, from code_3 to code_2.
                code_2.Text = "_";
                vcode_2.Text = "";
                code_2.Focus();
                code_2.CursorPosition = code_2.Text.Length;
            }

        }


        /// <summary>
        /// Runs only when every box, stripped of underscores, is one or more digits, so a lone "_"
        /// blocks the check. The password is built from the labels: 1, 2, 3 and 4 give "1234".
        /// </summary>
        private void Check_code()
        {
            if ((code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null)
                && (ISNumber(code_1.Text.Trim('_')) && ISNumber(code_2.Text.Trim('_')) && ISNumber(code_3.Text.Trim('_')) && ISNumber(code_4.Text.Trim('_'))))
            {
                string str = vcode_1.Text.Trim('_') + vcode_2.Text.Trim('_') + vcode_3.Text.Trim('_') + vcode_4.Text.Trim('_');
                ViewModel.pwd = str;
                ViewModel.CheckAdolescentPwdCommand.Execute(null);
            }

        }

        /// <summary>
        /// Null-safe digits-only test. An empty string fails because \d+ needs at least one digit.
        /// </summary>
        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
                return false;
            return System.Text.RegularExpressions.Regex.IsMatch(p_strInput, @"^\d+$", RegexOptions.Singleline);
        }

        /// <summary>
        /// The last box has no next box, so it has no branch that returns on a completed "_digit";
        /// such input falls through to Check_code.
        /// </summary>
        void Code_4_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (code_4.Text == "" && e.OldTextValue == null)
            {
                return;
            }

            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_4.Text = "_";
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入数字",
                        Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            else if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_4.Text = "_" + code_4.Text;
                vcode_4.Text = code_4.Text.Trim('_');
            }

            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_4.Text = "";
            }

            // Typing into "_" gives a value such as "_8". The label takes the digit here, because
            // no advancing branch exists for this box.
            if (e.OldTextValue == "_" && e.NewTextValue.Length == 2)
            {
                vcode_4.Text = e.NewTextValue.Trim('_');
            }

            //删除
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspace on the last box's placeholder steps back to code_3 and erases its
                // digit.
                code_3.Text = "_";
                vcode_3.Text = "";
                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }

            // The check is attempted after each change to this box, so it starts as soon as the
            // fourth digit lands.
            Check_code();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Opens the HelpChat page on top of this one.
            Navigation.PushAsync(new HelpChat());
        }
    }
}
