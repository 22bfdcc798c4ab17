/*
 * Lets the user change a stored birthdate. The date picker previews the age and lb_Atom text, and
 * the save button passes the date to the view model's command. The page then waits for a
 * "setresult_editinfo" message from UserService. brdate carries the picked date from the button
 * handler to that message handler, which on "success" writes it to the local SqlDB record and
 * closes the page.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditInfoItemPage : ContentPage
	{
		EditInfoItemViewModel viewModel;
		public UserInfoDB udb;
		public DateTime brdate;
		public EditInfoItemPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);

			BindingContext = viewModel = new EditInfoItemViewModel();
		}

		protected override void OnAppearing()
		{
			Voice.Models.SqlDB sqlDB = new Voice.Models.SqlDB();
			udb = sqlDB.GetUserInfo();
			DateTime birthday = Helper.GetDateTimeFromUnixTime(udb.birthdate);
			brdate = birthday;
			lb_Age.Text = Helper.GetAgeByBirthdate(birthday).ToString();
			lb_Atom.Text = Helper.GetAtomFromBirthday(birthday);
			base.OnAppearing();
			// Removing any earlier subscription first stops repeat appearances from stacking
			// handlers, which would save and pop more than once per message.
			MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfo");
			MessagingCenter.Subscribe<UserService, string>(this, "setresult_editinfo", (sender, arg) =>
			{
				if (arg == "success")
				{
					// Saves brdate, which MoreButton_Clicked sets, rather than dp.Date, so the
					// stored value is the one that was sent.
					udb.birthdate = Convert.ToInt32(Helper.GetUnixTimeFromDateTime(brdate));
					sqlDB.SetUserInfoDB(udb);
					lb_Age.Text = Helper.GetAgeByBirthdate(brdate).ToString();
					lb_Atom.Text = Helper.GetAtomFromBirthday(brdate);
					Console.WriteLine("=========>>>SaveBirthdate: success");
					Navigation.PopAsync();
				}
				else
				{
					Console.WriteLine("=========>>>SaveBirthdate: failed");
				}
			});

		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfo");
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
			// Resets the picker to the stored birthdate before opening it, so any unsaved
			// selection is dropped.
			dp.Date = Helper.GetDateTimeFromUnixTime(udb.birthdate);
			dp.Focus();
		}

		private void Dp_DateSelected(object sender, DateChangedEventArgs e)
		{
			// This only previews the date; nothing is stored until a success message arrives.
			lb_Age.Text = Helper.GetAgeByBirthdate(dp.Date).ToString();
			lb_Atom.Text = Helper.GetAtomFromBirthday(dp.Date);
		}

		private void MoreButton_Clicked(object sender, EventArgs e)
		{
			brdate = dp.Date;

			viewModel.birthdate = dp.Date;
			viewModel.EditInfoCommand.Execute(null);
		}
	}
}
