/*
 * Collects a four-digit code through four single-character entries (code_1 to code_4) and mirrors
 * each accepted digit into a matching label (vcode_1 to vcode_4). Each entry keeps a leading "_"
 * so that deleting the digit still leaves a character, and a further backspace that empties the
 * entry can be caught and used to step back to the previous box. The TextChanged handlers chain
 * together: when one entry holds "_" plus a digit, its handler writes the label, focuses the next
 * entry and seeds it with "_". Tapping any label refocuses the first incomplete entry, and after
 * each change to the last entry the four label digits are joined and passed to
 * AdolescentSetPasswordTwoPage if every entry holds a digit.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Voice.Helpers;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using System.Text.RegularExpressions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdolescentSetPasswordOnePage : ContentPage
    {
        public AdolescentSetPasswordOnePage()
        {
            InitializeComponent();
            // The handlers return early on a change from null to "", so these first assignments
            // only set the text.
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";
        }

        protected override void OnAppearing()
        {

            // Entries are cleared from the last to the first, and each assignment can go through
            // its TextChanged handler. For code_2 to code_4, a one-character value dropping to ""
            // writes "_" into the previous entry, clears that entry's label and focuses it. For
            // code_1, the same drop writes "_" back into code_1 itself.
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";

            vcode_4.Text = "";
            vcode_3.Text = "";
            vcode_2.Text = "";
            vcode_1.Text = "";
            //  友盟统计
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //  友盟统计
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        /// <summary>
        /// Accepts exactly an underscore followed by one digit: "_7" matches, while "_", "7" and
        /// "_77" do not. This is the shape of a completed entry.
        /// </summary>
        private bool chkInput(string input)
        { 
            Regex r = new Regex(@"^(_[0-9]{1})$");
             return r.IsMatch(input);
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
        /// Only one branch can run, because the conditions are mutually exclusive. The first entry
        /// not in "_digit" form gets focus, or code_4 if the first three are complete. The caret is
        /// placed after the existing text.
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

        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the change from null to "" raised by the first assignment in the constructor.
            if (code_1.Text == "" && e.OldTextValue == null)
                return;

            // Example: the entry holds "_" and the user types 5, giving "_5". The label gets "5",
            // and focus moves to code_2, which is seeded with "_".
            if (code_1.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_1.Text = e.NewTextValue.Trim('_');
                code_2.Focus();
                code_2.Text = "_";
                code_2.CursorPosition = code_2.Text.Length;
            }
            else
            {
                // A blank entry that receives something Helper.IsNumber rejects is reset to "_",
                // and a toast asks for digits.
                if (e.OldTextValue == "" && ! Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
                {
                    code_1.Text = "_";
                    CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                    return;
                }
                // A digit typed into a blank entry, such as "5", gets the "_" prefix. That
                // assignment re-enters this handler with new text "_5", which takes the branch
                // above and advances focus before the label is set again here.
                if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
                {
                    code_1.Text = "_" + code_1.Text;
                    vcode_1.Text = code_1.Text.Trim('_');
                }
                // Backspace over the digit ("_5" to "_") clears only the label and leaves focus in
                // this entry.
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
                {
                    vcode_1.Text = "";
                    return;
                }

                // Backspace over the underscore itself ("_" to ""). There is no earlier box, so
                // code_1 is refilled with "_" and keeps focus.
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
                {
                    code_1.Text = "_";
                    vcode_1.Text = "";
                    code_1.Focus();
                    code_1.CursorPosition = code_1.Text.Length;
                }

            }
        }

        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_2.Text == "" && e.OldTextValue == null)
                return;

            if (code_2.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_2.Text = e.NewTextValue.Trim('_');
                code_3.Focus();
                code_3.Text = "_";
                code_3.CursorPosition = code_3.Text.Length;
            }
            else
            {

                if (e.OldTextValue == "" && ! Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
                {
                    code_2.Text = "_";
                    CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                    return;
                }
                if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
                {
                    code_2.Text = "_" + code_2.Text;
                    vcode_2.Text = code_2.Text.Trim('_');
                }
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
                {
                    vcode_2.Text = "";
                    return;
                }

                // Emptying this entry's underscore moves back to code_1: it is reset to "_", its
                // label is cleared and it gets focus.
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
                {
                    code_1.Text = "_";
                    vcode_1.Text = "";
                    code_1.Focus();
                    code_1.CursorPosition = code_1.Text.Length;
                }

            }
        }

        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_3.Text == "" && e.OldTextValue == null)
                return;

            if (code_3.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_3.Text = e.NewTextValue.Trim('_');
                code_4.Focus();
                code_4.Text = "_";
                code_4.CursorPosition = code_4.Text.Length;
            }
            else
            {
                if (e.OldTextValue == "" && ! Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
                {
                    code_3.Text = "_";
                    CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                    return;
                }
                if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
                {
                    code_3.Text = "_" + code_3.Text;
                    vcode_3.Text = code_3.Text.Trim('_');
                }
                if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
                {
                    vcode_3.Text = "";
                    return;
                }

                // Emptying this entry's underscore moves back to code_2, resetting it to "_" and
                // clearing its label.
                if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
                {
                    code_2.Text = "_";
                    vcode_2.Text = "";
                    code_2.Focus();
                    code_2.CursorPosition = code_2.Text.Length;
                }
            }
        }

        private void Check_code()
        {
            // Every entry must be non-null and, with underscores trimmed, contain only digits. An
            // entry holding just "_" trims to "", which ISNumber rejects, so navigation waits
            // until all four boxes are filled.
            if (code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null
                && ISNumber(code_1.Text.Trim('_')) && ISNumber(code_2.Text.Trim('_')) && ISNumber(code_3.Text.Trim('_')) && ISNumber(code_4.Text.Trim('_')))
            {
                // The code is built from the labels, not the entries, giving a four-character
                // string such as "5803".
                string vcode = vcode_1.Text.Trim('_') + vcode_2.Text.Trim('_') + vcode_3.Text.Trim('_') + vcode_4.Text.Trim('_');
                Navigation.PushAsync(new AdolescentSetPasswordTwoPage(vcode));
            }
        }

        public static bool ISNumber(string p_strInput)
        {
            // Null is rejected before the regex is applied. Any other string passes only if it is
            // one or more \d characters, with no sign, space or separator.
            if (p_strInput == null)
            {
                return false;
            }
            return Regex.IsMatch(p_strInput, @"^\d+$", RegexOptions.Singleline);
        }

        /// <summary>
        /// Unlike the other entries, this one has no next box to advance to. It records its digit
        /// in the label and then tries to complete the code.
        /// </summary>
        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_4.Text == "" && e.OldTextValue == null)
                return;

            int l = code_4.Text.Length;

            if (e.OldTextValue == "" && ! Helper.IsNumber(e.NewTextValue) && e.NewTextValue != "_")
            {
                code_4.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_4.Text = "_" + code_4.Text;
                vcode_4.Text = code_4.Text.Trim('_');
            }
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_4.Text = "";
            }

            // Typing a digit after the seeded "_" (for example "_" to "_8") sets the label to "8".
            if (e.OldTextValue == "_" && e.NewTextValue.Length == 2)
            { vcode_4.Text = e.NewTextValue.Trim('_'); }

            // Emptying this entry's underscore moves back to code_3, resetting it to "_" and
            // clearing its label.
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                code_3.Text = "_";
                vcode_3.Text = "";

                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }

            // Runs after every change to code_4, including deletions. It navigates only when all
            // four entries hold digits.
            Check_code();
        }
    }
}
