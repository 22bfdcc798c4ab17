/*
 * Lets the user edit their signature, keeping a live character counter and rejecting text that is
 * too long or contains blocked words before saving. OnAppearing loads the stored signature and
 * subscribes to the "setresult_sign" message, and OnDisappearing removes that subscription.
 * MoreButton_Clicked validates the text and runs the view model's EditSignatureCommand. The save
 * outcome is handled only by the message subscription, which shows a toast and pops the page on
 * success.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSignaturePage : ContentPage
    {
        ViewModels.EditInfoItemViewModel viewModel;
        public UserInfoDB udb = null;
        public WordsLibrary library;
        public ContentCheck check;
        public EditSignaturePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new ViewModels.EditInfoItemViewModel();

            // The blocked-word library comes from Settings.BlockWord when the page is constructed,
            // so MoreButton_Clicked checks against the list that existed at that moment.
            library = new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            SqlDB db = new SqlDB();
            udb = db.GetUserInfo();
            // The editor is filled only when a signature is stored, so an empty stored value
            // leaves the editor's current text in place.
            if (udb.autograph != null && udb.autograph.Length > 0)
            {
                editInfo.Text = udb.autograph;
            }
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers.
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "setresult_sign");
            MessagingCenter.Subscribe<Services.UserService, string>(this, "setresult_sign", (sender, arg) => {
                if (arg == "success")
                {
                    Console.WriteLine("=========>>>SaveSignature: success =================");
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("签名保存成功", Plugins.Toast.Abstractions.ToastLength.Short);
                    // Only a success closes the page; on failure the page stays open so the user
                    // can try again.
                    Navigation.PopAsync();
                }
                else
                {
                    Console.WriteLine("=========>>>SaveSignature: failed ===================");
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("签名保存失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Save results that arrive while the page is hidden are not handled.
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "setresult_sign");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void remClicked(object sender, EventArgs e)
        {
            editInfo.Text = "";
        }
        void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = editInfo.Text.Length;
            textNum.Text = num.ToString();
            // With 51 characters the error text appears and the counter turns red; with exactly 50
            // it stays grey.
            if (num > 50)
            {
                errText.IsVisible = true;
                textNumOne.TextColor = Color.FromHex("#e2442b");
                textNum.TextColor = Color.FromHex("#e2442b");
                textNumThree.TextColor = Color.FromHex("#e2442b");
            }
            else
            {
                errText.IsVisible = false;
                textNumOne.TextColor = Color.FromHex("#97979f");
                textNum.TextColor = Color.FromHex("#97979f");
                textNumThree.TextColor = Color.FromHex("#97979f");
            }
        }
        void MoreButton_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            // A null text becomes empty so Length and Trim below cannot throw.
            if (editInfo.Text == null) editInfo.Text = "";
            if (editInfo.Text.Length > 50)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("字数超过限制", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Blocked words are searched in the trimmed text, but the length limit above and the
            // saved value both use the untrimmed text.
            List<string> words = check?.FindSensitiveWords(editInfo.Text.Trim());
            if (words != null && words.Count > 0)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("包含非法字符", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }

            viewModel.signature = editInfo.Text;
            // The outcome of the save comes back through the "setresult_sign" subscription set up
            // in OnAppearing.
            viewModel.EditSignatureCommand.Execute(null);
        }
    }
}
