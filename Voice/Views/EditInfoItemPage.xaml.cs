/*
 * Lets the user edit their stored birthdate and see the derived age and star sign. OnAppearing
 * loads the user record from the local SqlDB, fills the date picker and labels, and subscribes to
 * the "setresult_editinfo" message from UserService. Picking a date only refreshes the labels.
 * MoreButton_Clicked copies the date into brdate and the view model and runs EditInfoCommand. A
 * "success" reply writes brdate into the record, saves it locally and pops the page.
 */
using System;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Voice.Models;
using Voice.ViewModels;
using Voice.Helpers;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditInfoItemPage : ContentPage
    {
        EditInfoItemViewModel viewModel;
        public UserInfoDB udb;
        /// <summary>
        /// The date most recently submitted for saving, which is what the success handler persists,
        /// not whatever the picker shows when the reply arrives.
        /// </summary>
        public DateTime brdate;
        public EditInfoItemPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new EditInfoItemViewModel();
        }
        protected override void OnAppearing()
        {
            SqlDB sqlDB = new SqlDB();
            udb = sqlDB.GetUserInfo();
            DateTime date = Helper.GetDateTimeFromUnixTime(udb.birthdate);
            dp.Date = date;
            brdate = date;
            lb_Age.Text = Helper.GetAgeByBirthdate(date).ToString();
            lb_Atom.Text = Helper.GetAtomFromBirthday(date); //返回星座
            base.OnAppearing();
            // Unsubscribing first keeps repeated appearances from stacking handlers, which would
            // save and pop the page more than once per reply.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfo");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_editinfo", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // Stored as Unix seconds in an int, matching how OnAppearing reads birthdate
                    // back.
                    udb.birthdate = Convert.ToInt32(Helper.GetUnixTimeFromDateTime(brdate));
                   
                    sqlDB.SetUserInfoDB(udb);
                    lb_Age.Text = Helper.GetAgeByBirthdate(brdate).ToString();
                    lb_Atom.Text = Helper.GetAtomFromBirthday(brdate); //返回星座
                    System.Console.WriteLine("=========>>>SaveBirthdate: success");
                    CrossToastPopUp.Current.ShowToastMessage("保存成功");
                    Navigation.PopAsync();
                }
                else
                {
                    System.Console.WriteLine("=========>>>SaveBirthdate: failed");
                    CrossToastPopUp.Current.ShowToastMessage("保存失败");
                }
            });
            //——————————友盟
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Replies arriving after the page is hidden no longer touch this page's labels or
            // navigation.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfo");
            //——————————友盟
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Age_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Resets the picker to the saved birthdate before opening it, discarding any unsaved
            // selection.
            dp.Date = Helper.GetDateTimeFromUnixTime(udb.birthdate);
            dp.Focus();
        }

        private void Dp_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Nothing is saved here; persistence happens only after MoreButton_Clicked and a
            // "success" reply.
            lb_Age.Text = Helper.GetAgeByBirthdate(dp.Date).ToString();
            lb_Atom.Text = Helper.GetAtomFromBirthday(dp.Date); //返回星座
        }

        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            brdate = dp.Date;
            viewModel.birthdate = dp.Date;
            viewModel.EditInfoCommand.Execute(null);
        }
    }
}
