/*
 * Lets the user edit their signature: on appearing, the page pre-fills the editor with the stored
 * autograph from SqlDB and listens for "setresult_sign" replies from UserService. Each text change
 * updates a live character count against a 100-character limit. Saving passes the text to the view
 * model's EditSignatureCommand, and a "success" reply then closes the page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;
using Voice.Services;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSignaturePage : ContentPage
    {
        EditInfoItemViewModel viewModel;
        public UserInfoDB udb;
        public EditSignaturePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var sqldb = new SqlDB();
            udb = sqldb.GetUserInfo();
            // Leaves the editor's initial text untouched when no signature is stored.
            if (udb.autograph != null && udb.autograph.Length > 0)
            {
                editInfo.Text = udb.autograph;
            }
            //订阅UserService返回的结果
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_sign");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_sign", (sender, arg) =>
            {
                if (arg == "success")
                {
                    System.Console.WriteLine("=========>>>SaveSignature: success =================");
                    this.Navigation.PopAsync();
                }else
                {
                    System.Console.WriteLine("=========>>>SaveSignature: failed ===================");
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Dropping the subscription while the page is hidden stops a late reply from popping
            // whatever page is showing then.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_sign");
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void remClicked(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, so the counter resets to 0.
            editInfo.Text = "";
        }

        private void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int len = editInfo.Text.Length;
            textNum.Text = "" + len;
            // For example, 101 characters shows "101" and turns the error text and counter red,
            // while 100 stays grey.
            if(len > 100)
            {
                errText.IsVisible = true;
                textNumOne.TextColor = Color.FromHex("#e2442b");
                textNum.TextColor = Color.FromHex("#e2442b");
                textNumThree.TextColor = Color.FromHex("#e2442b");
            }else
            {
                errText.IsVisible = false;
                textNumOne.TextColor = Color.FromHex("#97979f");
                textNum.TextColor = Color.FromHex("#97979f");
                textNumThree.TextColor = Color.FromHex("#97979f");
            }
        }

        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            // The text is copied into the view model before the command runs, and the page stays
            // open until a "success" reply arrives.
            viewModel.signature = editInfo.Text;
            viewModel.EditSignatureCommand.Execute(null);

        }
    }
}
