/*
 * Builds the customer-service waiting page. The constructor requires the current user's iscs flag
 * to be 1; otherwise it shows a toast and returns to the root page. For such users it runs the
 * queue-entry command with isFirst and wires MessagingCenter handlers for queue success, order
 * notifications and queue logout. Each subscribe follows an unsubscribe of the same key, so
 * rebuilding the page leaves one handler per message. Leaving through the menu or the logout
 * message runs the queue-exit command and pops to the root.
 */
using System;
using Xamarin.Forms;
using Voice.Helpers;
using Rg.Plugins.Popup.Extensions;
using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using ImageCircle.Forms.Plugin.Abstractions;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Plugins.Toast;

namespace Voice.Views
{
	public partial class BossOrdersNullPage : ContentPage
	{
		private BossOrderNullPageViewModel viewModel;
		private int Room_ID;
		public BossOrdersNullPage(bool isFirst=false)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
			BindingContext = viewModel = new BossOrderNullPageViewModel();


			if (viewModel.User.iscs != 1)
			{
				// The toast and pop are posted to the main thread rather than run inline in the
				// constructor.
				Device.BeginInvokeOnMainThread(() =>
				{

					CrossToastPopUp.Current.ShowToastMessage("您不是客服人员");
					Navigation.PopToRootAsync();
				});
			}
			else
            {

				//进入客服主页面以后，就会去自动接受客服订单。
				viewModel.csInCSQueueommand.Execute(isFirst);
				MessagingCenter.Unsubscribe<BossOrderNullPageViewModel>(this, "CSINQUEUESUCCESS");
				// This handler unsubscribes itself on first delivery, so only the first
				// queue-success message shows the alert and sets HasCSRoom to 1.
				MessagingCenter.Subscribe<BossOrderNullPageViewModel>(this, "CSINQUEUESUCCESS", (sender) => {
					MessagingCenter.Unsubscribe<BossOrderNullPageViewModel>(this, "CSINQUEUESUCCESS");
					DisplayAlert("", "您已成功进入队列", "OK");
					Settings.HasCSRoom = 1;
				});

				MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_ORDER_NOTIFICATION");
				MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_ORDER_NOTIFICATION", (sender, arg) =>
				{
					// Only a positive Extra opens the new-order popup and plays the alert; zero or
					// negative values are ignored.
					if (Int32.Parse(arg.Content.Extra) > 0)
					{
						ActionPopPage popPage = new ActionPopPage(ActionPopPage.ActionPopType.NewOrderAlert, Int32.Parse(arg.Content.Extra));
						SoundAndVibrateService.PlaySoundAndVibrate(false, false);
						Navigation.PushPopupAsync(popPage);
					}
				});

				MessagingCenter.Unsubscribe<RoomService>(this, "CS_LOGOUT_QUEUE");
				MessagingCenter.Subscribe<RoomService>(this, "CS_LOGOUT_QUEUE", (sender) => {


					// Unsubscribing first means a repeated logout message cannot exit the queue
					// and pop twice.
					MessagingCenter.Unsubscribe<RoomService>(this, "CS_LOGOUT_QUEUE");

					Device.BeginInvokeOnMainThread(() =>
					{
						viewModel.csOutCSQueueommand.Execute(0);
						Navigation.PopToRootAsync();
					});


				});
			}

		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The page start is keyed by the runtime type name, and OnDisappearing reports the
			// matching end.
			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		void Button_Clicked(object sender, EventArgs e)
		{
			ActionPopPage popPage = new ActionPopPage(ActionPopPage.ActionPopType.NewOrderAlert, 10004);
			Navigation.PushPopupAsync(popPage);
		}

		void TopBarBack_Clicked(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}


		private async void MoreClicked(object sender, EventArgs e)
		{
			TranslateExtension ext = new TranslateExtension();
			var action = await DisplayActionSheet("是否离开客服队列", ext.GetValue("Cancle"), "离开队列");
			// The chosen label is compared with the literal button text, so both strings must stay
			// identical.
			if (action == "离开队列")
			{
				viewModel.csOutCSQueueommand.Execute(null);
				// This resets the 1 that the queue-success handler stores.
				Settings.HasCSRoom = 0;
				await Navigation.PopToRootAsync();
			}
		}

	}
}
