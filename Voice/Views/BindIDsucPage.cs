/*
 * Shows a user's identity name and ID card number, masked with stars. Each time the page appears
 * it runs the view model's ID-card command, removes the page titled "绑定身份证" from the navigation
 * stack, and listens for UserService's "getbase_bindidsuc" message to fill the labels; on
 * disappearing it stops listening.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using System.Net.Http;
using System.Net.Http.Headers;
using Acr.UserDialogs;
using Voice.ViewModels;
using System.Linq;
using Voice.Services;
using Voice.Helpers;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BindIDsucPage : ContentPage
	{

		EditInfoItemViewModel viewModel;
		public BindIDsucPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);
			BindingContext = viewModel = new EditInfoItemViewModel();
		}


		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}


		protected override void OnAppearing()
		{
			
			base.OnAppearing();
			viewModel.EditGetIdCardCommand.Execute(null);

			// FirstOrDefault finds only the first page with that title, and null means none is in
			// the stack, so going back from here skips that page.
			var ownerview = Navigation.NavigationStack.FirstOrDefault((p) => p.Title == "绑定身份证");

			if (ownerview != null)
				Navigation.RemovePage(ownerview);

			// Unsubscribing first keeps a single handler when the page appears again.
			MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbase_bindidsuc");
			MessagingCenter.Subscribe<UserService, UserBaseData>(this, "getbase_bindidsuc", (sender, arg) => {
				// A null payload leaves the labels unchanged.
				if (arg != null)
				{
					lb_Idname.Text = StringReplaceUtil.userNameReplaceWithStar(arg.identityname);
					lb_Idcard.Text = StringReplaceUtil.idCardReplaceWithStar(arg.identitycard);
				}
			});
			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbase_bindidsuc");
			// Ends the page tracking started in OnAppearing, using the same type-name key.
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		void Commit_Click(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}
	}
}
