/*
 * Shows the stored nickname, lets the user clear or edit it, and passes the edited text to a view
 * model command. Each appearance reloads the user record from the database. A "setresult" message
 * of "success" then refreshes the label and leaves the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditNickNamePage : ContentPage
    {
        EditInfoItemViewModel viewModel;
        public UserInfoDB udb;

        public EditNickNamePage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            // The view model is kept in a field so MoreButton_Clicked can write into the same
            // instance that the page is bound to.
            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reading on every appearance lets the label show the stored value even after
            // returning from another page.
            SqlDB s = new SqlDB();
            udb = s.GetUserInfo();
            lb_NickName.Text = udb.nick_name;
            // Subscribed on every appearance and unsubscribed in OnDisappearing, so only one
            // handler is active at a time. The sender type must be EditNickNamePage and the message
            // "setresult" to match what the save path sends.
            MessagingCenter.Subscribe<EditNickNamePage, string>(this, "setresult", (sender, arg) =>
            {

                if (arg == "success")
                {
                    lb_NickName.Text = udb.nick_name;
                    Console.WriteLine("=========>>>SaveNickName: success =================");
                    Navigation.PopAsync();

                }
                else
                {
                    Console.WriteLine("=========>>>SaveNickName: failed ===================");
                }
            });
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<EditNickNamePage, string>(this, "setresult");
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {

            Navigation.PopAsync();
        }

        private void remClicked(object sender, EventArgs e)
        {
            // Setting the text to null means a later save hands null, not an empty string, to the
            // view model.
            lb_NickName.Text = null;
        }

        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            // The nickname is copied before the command runs, so the command sees the label's
            // current text.
            this.viewModel.nickname = this.lb_NickName.Text;
            this.viewModel.EditNickNameCommand.Execute(null);
        }
        
    }
}
