/*
 * Runs the second step of setting a four-digit adolescent password, where the user re-enters the
 * digits and they are compared with the value passed in from the first step. Four entries, code_1
 * to code_4, each hold an underscore followed by at most one digit. Their TextChanged handlers
 * copy the digit into the matching vcode label, move focus forward after a digit and back after a
 * deletion. Every change in code_4 runs Check_code, which joins the four labels and, on a match,
 * runs the view model's IsSetAdolescentCommand. The view model answers through three Action
 * callbacks wired in OnAppearing, which run the check or save command and navigate on the result.
 */
using System;
using System.Text.RegularExpressions;
using Plugins.Toast;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdolescentSetPasswordTwoPage : ContentPage
    {
        /// <summary>
        /// Replaced with a new instance on each OnAppearing, and the three callbacks are attached
        /// to that instance.
        /// </summary>
        AdolescentSetPasswordViewModel ViewModel;
        /// <summary>
        /// Digits entered in the first step. Check_code compares the joined vcode labels with it,
        /// and IsSetPwd hands it to the view model.
        /// </summary>
        public string pwd = string.Empty;
        public AdolescentSetPasswordTwoPage(string pwd)
        {
            InitializeComponent();
            this.pwd = pwd;
            // Each handler returns early when its text is empty and the old value is null, so
            // these initial assignments do nothing beyond clearing the cells.
            code_4.Text = "";
            code_3.Text = "";
            code_2.Text = "";
            code_1.Text = "";
        }

        protected override void OnAppearing()
        {
            ViewModel = new AdolescentSetPasswordViewModel();
            ViewModel.IsCheckPwdDefferent = new Action<bool>(IsCheckPwdDefferent);
            ViewModel.IsSaveAdolescentPwd = new Action<bool>(IsSaveAdolescentPwd);
            ViewModel.IsSetPwd = new Action<bool>(IsSetPwd);
            // Reports the page start under its type name, and OnDisappearing reports the matching
            // end.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
        public void IsCheckPwdDefferent(bool rt)
        {
            // A wrong password shows a toast and pushes the first password page on top of this
            // one, rather than popping back to it.
            if (rt)
            {
                Navigation.PushAsync(new AdolescentModelPage());
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("青少年密码输入不正确，请重新输入！");
                Navigation.PushAsync(new AdolescentSetPasswordOnePage());
            }
        }
        public void IsSaveAdolescentPwd(bool rt)
        {
            // Success pops twice, removing this page and the page below it. Failure pops only this
            // page.
            if (rt)
            {
                CrossToastPopUp.Current.ShowToastMessage("青少年密码设置成功！");
                Navigation.PopAsync();
                Navigation.PopAsync();
            }
            else
            {
                
                CrossToastPopUp.Current.ShowToastMessage("青少年密码设置失败！");
                Navigation.PopAsync();
            }
        }

        public void IsSetPwd(bool rt)
        {
            // The view model's pwd must be set before either command runs.
            ViewModel.pwd = pwd;
            if (rt) //Check Adolescent pwd
            {
                ViewModel.CheckAdolescentPwdCommand.Execute(null);
            }
            else
            {
                ViewModel.SaveAdolescentPwdCommand.Execute(null); //Save Adolescent pwd
            }
   
        }

        private bool chkInput(string input)
        {

            // Matches exactly an underscore and one digit, which is the form of a filled cell. For
            // example, "_7" passes, while "_", "7" and "_12" fail.
            Regex reg = new Regex(@"^(_[0-9]{1})$");
            return reg.IsMatch(input);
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
        ///  验证输入是否包含输入的位置
        /// </summary>
        private void CheckPosition()
        {
            // The five branches exclude each other. Focus goes to the first cell that is not a
            // filled "_digit", or to code_4 when all four are filled. The cursor moves to the end
            // so the next key lands after the underscore.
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

            // Skips the change from null to empty made in the constructor.
            if (code_1.Text == "" && e.OldTextValue == null)
            {
                return;
            }
            // Handles a filled cell such as "_5": the digit goes to vcode_1, and code_2 is seeded
            // with "_" and focused so typing continues there. Setting code_2.Text fires
            // Code_2_TextChanged in turn.
            if (code_1.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_1.Text = e.NewTextValue.Trim('_');
                code_2.Focus();
                code_2.Text = "_";
                code_2.CursorPosition = code_2.Text.Length;
                return;
            }
            // 状态三 输入"" +字母
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                // A non-digit that Helper.IsNumber rejects resets the cell to "_" and skips the
                // rest of the handler.
                code_1.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            // 状态一 输入""+数字
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                // A bare digit in an empty cell, such as "5", is rewritten to "_5". That
                // assignment re-enters this handler with new text "_5", which takes the
                // filled-cell branch above and moves on to code_2.
                code_1.Text = "_" + code_1.Text;
                vcode_1.Text = code_1.Text.Trim('_');
            }

            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                // Backspacing from "_5" to "_" clears the label while the cell keeps its
                // underscore.
                vcode_1.Text = "";
            }
            // 状态二  输入数字+"_"
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Deleting the underscore itself puts it back and keeps focus here, because there
                // is no earlier cell.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }

        }

        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_2.Text == "" && e.OldTextValue == null)
            {
                return;
            }

            // Same forward step as code_1, handing focus to code_3.
            if (code_2.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_2.Text = e.NewTextValue.Trim('_');
                code_3.Focus();
                code_3.Text = "_";
                code_3.CursorPosition = code_3.Text.Length;
                return;
            }
            //输入""+字母
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_2.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }
            //输入""+数字
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_2.Text = "_" + code_2.Text;
                vcode_2.Text = code_2.Text.Trim('_');
            }
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_2.Text = "";
            }
            // 输入数字+"_"
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Deleting the underscore in code_2 leaves code_2 empty, resets code_1 to "_",
                // clears its label and moves focus back there. Repeated backspaces therefore walk
                // to the previous cell.
                code_1.Text = "_";
                vcode_1.Text = "";
                code_1.Focus();
                code_1.CursorPosition = code_1.Text.Length;
            }
        }

        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (code_3.Text == "" && e.OldTextValue == null)
            {
                return;
            }
            // Same forward step, handing focus to code_4.
            if (code_3.Text.Length == 2 && chkInput(e.NewTextValue))
            {
                vcode_3.Text = e.NewTextValue.Trim('_');
                code_4.Focus();
                code_4.Text = "_";
                code_4.CursorPosition = code_4.Text.Length;
                return;
            }
            //输入""+字母
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                code_3.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }
            //输入""+数字
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {
                code_3.Text = "_" + code_3.Text;
                vcode_3.Text = code_3.Text.Trim('_');
            }
            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_3.Text = "";
            }
            // 输入数字+"_"
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                // Backspacing past the underscore steps back to code_2 the same way.
                code_2.Text = "_";
                vcode_2.Text = "";
                code_2.Focus();
                code_2.CursorPosition = code_2.Text.Length;
            }
        }

        /// <summary>
        ///  输入完验证
        /// </summary>
        private void Check_code()
        {
            //检验是否有空・
            if (null != code_1.Text && null != code_2.Text && null != code_3.Text && null != code_4.Text && ISNumber(code_1.Text.Trim('_')) &&
                ISNumber(code_2.Text.Trim('_')) && ISNumber(code_3.Text.Trim('_')) && ISNumber(code_4.Text.Trim('_')))
            {
                // The password is read from the labels, not the entries. For example, labels 1, 2,
                // 3 and 4 give "1234", which is compared with pwd from the first step.
                string code = vcode_1.Text.Trim('_') + vcode_2.Text.Trim('_') + vcode_3.Text.Trim('_') + vcode_4.Text.Trim('_');
                if (pwd != code)
                {
                    CrossToastPopUp.Current.ShowToastMessage("两次输入密码不一致！");
                    // A mismatch pops this page, returning to the previous step.
                    Navigation.PopAsync();
                    return;
                }

                // On a match the view model takes over, and its results come back through the
                // callbacks wired in OnAppearing.
                ViewModel.IsSetAdolescentCommand.Execute(null);
            }
        }

        /// <summary>
        /// 检测是否是纯数字
        /// </summary>
        /// <param name="p_strInput">要检测的字符串</param>
        /// <returns>是纯数字返回true，否则返回false</returns>
        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
                return false;

            // Needs one or more digits, so an empty string fails. For example, a cell holding only
            // "_" becomes empty after trimming and fails.
            return System.Text.RegularExpressions.Regex.IsMatch(p_strInput, @"^\d+$",
                System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (code_4.Text == "" && e.OldTextValue == null)
            {
                return;
            }


            //输入""+字母
            if (e.OldTextValue == "" && !Helper.IsNumber(e.NewTextValue, 0) && e.NewTextValue != "_")
            {
                // Unlike the other cells, no filled-cell branch runs first here, so a non-digit is
                // rejected before anything else.
                code_4.Text = "_";
                CrossToastPopUp.Current.ShowToastMessage("请输入数字");
                return;
            }

            // 状态一 输入""+数字
            if (e.OldTextValue.Length == 0 && e.NewTextValue.Length == 1 && e.NewTextValue != "_")
            {

                code_4.Text = "_" + code_4.Text;
                vcode_4.Text = code_4.Text.Trim('_');
            }

            if (chkInput(e.OldTextValue) && e.OldTextValue.Length == 2 && e.NewTextValue.Length == 1)
            {
                vcode_4.Text = "";
            }

            if (e.OldTextValue == "_" && e.NewTextValue.Length == 2)
            {
                // code_4 has no forward step. A digit typed after its underscore, such as "_" to
                // "_8", only fills vcode_4.
                vcode_4.Text = e.NewTextValue.Trim('_');
            }

            // 状态二  输入数字+"_"
            if (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {

                // Backspacing past the underscore steps back to code_3.
                code_3.Text = "_";
                vcode_3.Text = "";
                code_3.Focus();
                code_3.CursorPosition = code_3.Text.Length;
            }
            // Runs on every change to code_4, including deletions. Check_code acts only when all
            // four cells hold digits after trimming.
            Check_code();
        }

    }
}
