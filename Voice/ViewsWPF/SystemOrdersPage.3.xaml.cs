/*
 * Builds a page that shows a localized title, offers a confirmation dialog, and defines an item
 * template for user cards. When the dialog is confirmed, ShowOption sends MessagingCenter messages
 * to stop active audio or video playback, looks up a customer through service, and then pushes a
 * new SystemOrdersPage. CreateUserItemTemplate returns a DataTemplate whose factory builds a new
 * card tree for each bound item. Each card stacks an avatar with an overlaid frame and a badge
 * above a nickname, all bound to paths under "user".
 */
using System;
using FFImageLoading.Forms;
using Voice.Apis;
using Voice.Helpers;
using Voice.Helpers.NavHelpers;
using Voice.LanguageResource;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SystemOrdersPage : ContentPage
	{
		public SystemOrdersPage ()
		{
			// Loads the XAML-defined elements before the title is assigned from the localized
			// resource.
			InitializeComponent ();
			Title = ResHelper.T(SR.ConsultRecommendation);
		}

		//弹出确认框
		private async void ShowOption(){
            // DisplayAlert returns true only when its first button, labelled from
            // userinfo_btnCancel, is pressed; the consult_goOn button yields false, and then
            // nothing below runs.
            var result = await DisplayAlert(ResHelper.T(SR.consult_seltitle),
					ResHelper.T(SR.consult_selmsg), ResHelper.T(SR.userinfo_btnCancel), ResHelper.T(SR.consult_goOn));
			if (result)
			{
				//声音
				if (VoiceHelper.RadioDeal.PlayType == "2" || VoiceHelper.RadioDeal.PlayType == "4")
				{
					// A throwaway CustomerPage instance serves only as the sender, so subscribers
					// registered for CustomerPage with "StopRadioMsg" receive it.
					MessagingCenter.Send<CustomerPage>(new CustomerPage(), "StopRadioMsg");
				}
                //视频
                if (VoiceHelper.VideoDeal.PlayType == "5" || VoiceHelper.VideoDeal.PlayType == "8")
                {
					// PlayType "5" addresses "GoBack" subscribers keyed on CallPage; "8" addresses
					// those keyed on CallRingPage. The sender instances are built only to select
					// the subscriber type.
					if (VoiceHelper.VideoDeal.PlayType =="5")
					{
						MessagingCenter.Send<CallPage>(new CallPage("hh", false), "GoBack");
					}
					else
					{
						MessagingCenter.Send<CallRingPage>(new CallRingPage("hh", false), "GoBack");
					}

                }
                // A null result skips this block and falls through to the delete-and-push path
                // below, so every confirmed path ends by pushing the orders page.
                var hasC = service.GetCostomerer();
				if(hasC!=null)
				{
                    // Online customers are kept; offline ones get "DeleteCustomerMsg" first, and
                    // both cases push the same route.
                    if (hasC.is_online)
                    {
                        //没有通话 且有客户在咨询
                        NavUtils.PushAsync(new ViewsWPF.SystemOrdersPage(), "system_order_list");
                    }else{
                        //没有通话 且有客户在咨询
                        MessagingCenter.Send<CustomerPage>(new CustomerPage(), "DeleteCustomerMsg");
                        NavUtils.PushAsync(new ViewsWPF.SystemOrdersPage(), "system_order_list");
                    }
                    // Prevents the fall-through code from sending the delete message and pushing a
                    // second page.
                    return;
                }
                //没有通话 且有客户在咨询
                MessagingCenter.Send<CustomerPage>(new CustomerPage(), "DeleteCustomerMsg");
                NavUtils.PushAsync(new ViewsWPF.SystemOrdersPage(), "system_order_list");



			}
		}

		/// <summary>
		/// Each item gets its own fresh control tree from the factory, so handlers and triggers are
		/// not shared between items.
		/// </summary>
		private DataTemplate CreateUserItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var rootLayout = new StackLayout
				{
					Spacing = 0,
					WidthRequest = 110,
					HeightRequest = 130,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};

				// Kept invisible; it only carries an id for lookup by name.
				var userIdLabel = new Label { IsVisible = false, StyleId = "labUserIDGod" };
				userIdLabel.SetBinding(Label.TextProperty, "user.cs.user_id");

				// Registering the hidden label in a name scope on the root lets code holding the
				// root find it by "labUserIDGod".
				var nameScope = new Xamarin.Forms.Internals.NameScope();
				Xamarin.Forms.Internals.NameScope.SetNameScope(rootLayout, nameScope);
				((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("labUserIDGod", userIdLabel);

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += TapGestureRecognizer_Tapped;
				// The tap's command parameter binds user.user_id, a different path from the hidden
				// label's user.cs.user_id.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");
				rootLayout.GestureRecognizers.Add(tapGesture);

				var absoluteLayout = new AbsoluteLayout
				{
					HeightRequest = 80,
					HorizontalOptions = LayoutOptions.Center
				};
				absoluteLayout.Children.Add(userIdLabel);

				//头像
				var avatarImage = new CachedImage
				{
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFill,
					HeightRequest = 60,
					WidthRequest = 60
				};
				avatarImage.SetBinding(CachedImage.SourceProperty, "user.avatar_url");

				var avatarFrame = new Frame
				{
					HasShadow = false,
					HeightRequest = 60,
					WidthRequest = 60,
					CornerRadius = 30,
					Padding = new Thickness(0),
					IsClippedToBounds = true,
					Content = avatarImage
				};
				// With PositionProportional, 0.5 and 0.5 center the avatar, while 60 by 60 stays
				// in device units inside the 80-high layout.
				AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
				AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
				absoluteLayout.Children.Add(avatarFrame);

				//头像框
				var headFrameImage = new CachedImage
				{
					BackgroundColor = Color.Transparent,
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFit
				};
				// At 74 by 74 and centered, the overlay extends 7 units past the 60-unit avatar on
				// every side.
				AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 74, 74));
				AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
				headFrameImage.SetBinding(CachedImage.SourceProperty, "user.head_frame");
				// Hides the frame image when the bound Source.Length value equals "0".
				var emptySourceTrigger = new DataTrigger(typeof(CachedImage))
				{
					Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
					Value = "0"
				};
				emptySourceTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				headFrameImage.Triggers.Add(emptySourceTrigger);
				absoluteLayout.Children.Add(headFrameImage);

				//备选标记
				var badgeFrame = new Frame
				{
					HasShadow = false,
					WidthRequest = 32,
					HeightRequest = 20,
					CornerRadius = 10,
					Padding = new Thickness(0),
					VerticalOptions = LayoutOptions.Center,
					IsClippedToBounds = true
				};
				// X 0.5 centers the badge horizontally, and Y 1 pins its bottom edge to the bottom
				// of the 80-high layout.
				AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1, 32, 20));
				AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.PositionProportional);
				// A sexuality of "1" colors the badge #68cfff and "0" colors it #ff6fac. For any
				// other value, no trigger sets a background.
				var maleTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("user.sexuality"),
					Value = "1"
				};
				maleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68cfff") });
				badgeFrame.Triggers.Add(maleTrigger);
				var femaleTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("user.sexuality"),
					Value = "0"
				};
				femaleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#ff6fac") });
				badgeFrame.Triggers.Add(femaleTrigger);
				badgeFrame.Content = new Label
				{
					Text = "备选",
					TextColor = Color.White,
					FontSize = 12,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				absoluteLayout.Children.Add(badgeFrame);

				rootLayout.Children.Add(absoluteLayout);

				//昵称
				var grid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0, 10, 0, 0),
					BackgroundColor = Color.Transparent,
					WidthRequest = 110,
					Padding = new Thickness(0)
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				// The column widths 12 + 86 + 12 add up to 110, matching the grid's WidthRequest,
				// so the nickname sits centered in the middle column.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

				var nickNameLabel = new Label
				{
					TextColor = Color.FromHex("#afafaf"),
					FontSize = 12,
					WidthRequest = 86,
					BackgroundColor = Color.Transparent,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start
				};
				nickNameLabel.SetBinding(Label.TextProperty, "user.nick_name");
				Grid.SetRow(nickNameLabel, 0);
				Grid.SetColumn(nickNameLabel, 1);
				grid.Children.Add(nickNameLabel);

				rootLayout.Children.Add(grid);
				return rootLayout;
			});
		}
	}
}
