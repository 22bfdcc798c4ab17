/*
 * Handlers for room and queue events on the boss order page, plus a builder for the "alternate"
 * (备选) seat cell. Most handlers reset Settings.HasEnjoyRoom to 0, call leaveHome or end the
 * session, and pop navigation back to the root page. UI work is marshalled onto the main thread
 * because these events can arrive from service or view-model callbacks. Handlers for one-off
 * events unsubscribe themselves before acting, so a repeated message cannot show a second alert or
 * navigate twice.
 */
using System;
using Xamarin.Forms;
using Voice.ViewModels;
using Acr.UserDialogs;
using Voice.Models;
using Voice.Helpers;
using Voice.Services;
using Rg.Plugins.Popup.Extensions;
using System.Timers;
using Plugins.Toast;
using Plugin.Media;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Voice.Views;
using PanCardView;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using static Xamarin.Forms.AbsoluteLayout;

namespace Voice.Views
{
	public partial class BossOrdersPage : ContentPage
	{
        /// <summary>
        /// Static, so every instance of the page shares this one lock object.
        /// </summary>
        private static object GiftShoingFinishLock = new object();

        /// <summary>
        /// Shown when the user is in the customer-service queue, where premium ordering is not
        /// allowed. It closes the loading dialog, shows an error popup, then leaves the modal stack
        /// and the navigation stack.
        /// </summary>
        void QueueClami(RoomService sender)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Dialogs.HideLoading();
                Navigation.PushPopupAsync(new BaseAlertPopPage("ErrorAlert", "在客服队列不允许享受尊享下单服务"));
                Navigation.PopModalAsync();
                Navigation.PopToRootAsync();
            });
        }

        void EnjoyOrderRoomIsNull(BossOrderViewModel sender)
        {
            // Unsubscribes first, so this handler runs at most once per subscription even if
            // "ROOM_IS_NULL" is published again.
            Xamarin.Forms.MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_NULL");

            Settings.HasEnjoyRoom = 0;
            global::Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert("", "您访问的房间已关闭", "确定", "取消");
                Dialogs.HideLoading();
                Navigation.PopToRootAsync();

                try
                {
                    // Any exception thrown while starting the pop is swallowed, so
                    // EndSessionCommand below still runs.
                    global::Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                }
                catch
                {
                }
                viewModel.EndSessionCommand.Execute(null);
            });
        }

        private void MessageDateLoad(BossOrderViewModel sender)
        {
            // Runs before the topic name is built, because the name depends on room_id.
            InitRoomData();
            
            // The topic name includes the room id, so gift messages for other rooms are ignored.
            // Unsubscribing first keeps repeated calls from adding a second handler, which would
            // run the gift command twice for each message.
            MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString());
            MessagingCenter.Subscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString(), (sender1, arg1) =>
            {
                 GiftShowMessageCommand.Execute(arg1);
            });
        }

        /// <summary>
        /// Forwards each incoming body-type message to the view model unchanged.
        /// </summary>
        void BodyTypeMessageReceive(MessageService sender, MessageData arg)
        {
            viewModel.ReceiveLatestMessageCommand.Execute(arg);
        }

        void RoomGetCreatedEvent(BossOrderViewModel sender, int arg)
        {
            // The queue popup is one-off, so the subscription is removed before it is shown. arg
            // is passed through to ActionPopPage.
            Xamarin.Forms.MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
            Device.BeginInvokeOnMainThread(() =>
            {
                var _page = new ActionPopPage(ActionPopPage.ActionPopType.QueueAlert, arg);
                Navigation.PushPopupAsync(_page);
                Dialogs.HideLoading();
            });
        }

        void QueuesOrderSendBackEvent(RoomService sender)
        {
            Settings.HasEnjoyRoom = 0;
            leaveHome();
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopToRootAsync();
            });
        }

        void EnjoyOrderTipsExitRoom(BossOrderViewModel sender)
        {
            leaveHome();
            Settings.HasEnjoyRoom = 0;
            Device.BeginInvokeOnMainThread(() =>
            {
                // Tells the user they were removed from the room by the steward, then returns to
                // the root page.
                DisplayAlert("", "您被管家踢出了房间", "确定");
                Navigation.PopToRootAsync();
            });
        }

        /// <summary>
        /// Builds a fixed 84x106 cell: a round 50x50 avatar placeholder near the top, with the
        /// label 备选 at the bottom.
        /// </summary>
        DataTemplate CreateAlternateSeatTemplate()
        {
            return new DataTemplate(() =>
            {
                var avatar = new CachedImage
                {
                    Source = "nullIcon.png",
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                avatar.Transformations.Add(new CircleTransformation());

                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 25,
                    Content = avatar
                };
                // X is proportional (0.5 centres the frame) while Y stays absolute, so the avatar
                // sits 15 units down and spans y 15 to 65 in its 84x84 parent.
                SetLayoutBounds(avatarFrame, new Rectangle(0.5, 15, 50, 50));
                SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.XProportional);

                var avatarLayout = new AbsoluteLayout
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.PositionProportional);
                SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0, 84, 84));
                avatarLayout.Children.Add(avatarFrame);

                var alternateLabel = new Label
                {
                    Text = "备选",
                    TextColor = Color.White,
                    FontSize = 12,
                    WidthRequest = 60,
                    BackgroundColor = Color.Transparent,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(alternateLabel, 0);
                Grid.SetColumn(alternateLabel, 1);

                var labelGrid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(0)
                };
                SetLayoutFlags(labelGrid, AbsoluteLayoutFlags.PositionProportional);
                // Position (0,1) is proportional, so this 34-high strip is pinned to the
                // bottom-left. In the 106-high cell it spans y 72 to 106, overlapping the last 12
                // units of the avatar area.
                SetLayoutBounds(labelGrid, new Rectangle(0, 1, 84, 34));
                labelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34) });
                // A 12-wide spacer column comes before the 60-wide label column, so the label
                // covers x 12 to 72 of the 84-wide cell.
                labelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
                labelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                labelGrid.Children.Add(alternateLabel);

                var seatLayout = new AbsoluteLayout
                {
                    WidthRequest = 84,
                    HeightRequest = 106,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Start
                };
                seatLayout.Children.Add(avatarLayout);
                seatLayout.Children.Add(labelGrid);
                return seatLayout;
            });
        }

    }
}
