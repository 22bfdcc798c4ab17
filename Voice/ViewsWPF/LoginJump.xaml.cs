/*
 * Routes the user after a third-party login, driven by string messages sent through
 * MessagingCenter under the names "weixin" and "qq". The constructor registers one handler per
 * name, and each handler reacts to two arguments. "gobind" pushes a BindPhonePage whose type is 2
 * for weixin or 3 for qq. "gomain" pops pages and replaces the application's main page with a
 * HomePage inside a new NavigationPage. Any other argument is ignored.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.Services;
using Acr.UserDialogs;
using Voice.Views;
using Plugin.Settings;
using Voice.Models;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginJumpPage : ContentPage
	{
		CommonViewModel viewModel;
		string token;
		public LoginJumpPage ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this, true);

			this.BindingContext = viewModel = new CommonViewModel();

			// Removing this page's registration first means the handler is registered only once
			// for this instance.
			MessagingCenter.Unsubscribe<LoginJumpPage,string>(this, "weixin");
			MessagingCenter.Subscribe<LoginJumpPage, string>(this, "weixin", (sender, arg) => {
				if(arg == "gobind")
				{
					var page = new BindPhonePage();
					page.type = 2;
					this.Navigation.PushAsync(page);

				}
				else if(arg=="gomain")
				{
					// The number of pops is taken from the modal stack's count, but PopAsync pops
					// the navigation stack.
					var modals = this.Navigation.ModalStack;
					for (int i = 0; i < modals.Count; i++)
					{
						this.Navigation.PopAsync();
					}
					Application.Current.MainPage = new NavigationPage(new HomePage());
				}
			});

			MessagingCenter.Unsubscribe<LoginJumpPage, string>(this, "qq");
			MessagingCenter.Subscribe<LoginJumpPage, string>(this, "qq", (sender, arg) => {
				if (arg == "gobind")
				{
					var page = new BindPhonePage();
					page.type = 3;
					this.Navigation.PushAsync(page);

				}
				else if (arg == "gomain")
				{
					var modals = this.Navigation.ModalStack;
					for (int i = 0; i < modals.Count; i++)
					{
						this.Navigation.PopAsync();
					}
					Application.Current.MainPage = new NavigationPage(new HomePage());
				}
			});
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

	}
}
