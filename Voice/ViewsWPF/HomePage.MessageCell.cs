using System;
using System.Xml.Serialization;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AspNetCore.SignalR.Client;
using FFImageLoading.Forms;
using Voice.CustomCellsWPF;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;

namespace Voice.ViewsWPF
{
	public partial class HomePage : ContentPage
	{
        //添加item里面的点击菜单
        private void Root_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// 消息列表项模板
		/// </summary>
		private ViewCell LoadMessageCellTemplate()
		{
			var localHome = this.FindByName<object>("LocalHome");
			var cell = new ViewCell();

			//长按菜单
			var sendMessageItem = new MenuItem { Text = "发送消息", IsDestructive = true, IconImageSource = null };
			sendMessageItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemToChatPageCommand", source: localHome));
			sendMessageItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			cell.ContextActions.Add(sendMessageItem);

			var aboutMeItem = new MenuItem { Text = "查看资料" };
			aboutMeItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemToAboutMeCommand", source: localHome));
			aboutMeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			cell.ContextActions.Add(aboutMeItem);

			var skillsItem = new MenuItem { Text = "查看大神技能" };
			skillsItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemToSkillsSpecificationsCommand", source: localHome));
			skillsItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			cell.ContextActions.Add(skillsItem);

			var blackUserItem = new MenuItem { Text = "拉黑" };
			blackUserItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemToBlackUserCommand", source: localHome));
			blackUserItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			cell.ContextActions.Add(blackUserItem);

			var deleteUserItem = new MenuItem { Text = "删除" };
			deleteUserItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemToDeleteUserCommand", source: localHome));
			deleteUserItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			cell.ContextActions.Add(deleteUserItem);

			var container = new StackLayout
			{
				Spacing = 0,
				BackgroundColor = Color.White,
				Orientation = StackOrientation.Horizontal
			};
			var tap = new TapGestureRecognizer();
			tap.Tapped += Message_Click;
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			container.GestureRecognizers.Add(tap);

			//头像和未读数
			var avatarLayout = new AbsoluteLayout
			{
				HeightRequest = 60,
				WidthRequest = 60,
				Margin = new Thickness(0, 0, 10, 0),
				VerticalOptions = LayoutOptions.Center
			};

			var avatarFrame = new Frame
			{
				HasShadow = false,
				VerticalOptions = LayoutOptions.Center,
				IsClippedToBounds = true,
				Padding = new Thickness(0),
				WidthRequest = 50,
				HeightRequest = 50,
				CornerRadius = 6f
			};
			AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 5, 50, 50));
			Grid.SetRow(avatarFrame, 0);
			Grid.SetColumn(avatarFrame, 0);
			Grid.SetRowSpan(avatarFrame, 3);

			var avatarImage = new CachedImage
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				DownsampleToViewSize = true,
				HeightRequest = 50,
				WidthRequest = 50,
				Aspect = Aspect.AspectFill
			};
			var avatarSentTrigger = new DataTrigger(typeof(CachedImage))
			{
				Binding = new Binding("IsMessageSendByMe"),
				Value = "True"
			};
			avatarSentTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = new Binding("MessageData.To_user_avatar_url") });
			avatarImage.Triggers.Add(avatarSentTrigger);
			var avatarReceivedTrigger = new DataTrigger(typeof(CachedImage))
			{
				Binding = new Binding("IsMessageSendByMe"),
				Value = "False"
			};
			avatarReceivedTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = new Binding("MessageData.User_avatar_url") });
			avatarImage.Triggers.Add(avatarReceivedTrigger);
			avatarFrame.Content = avatarImage;
			avatarLayout.Children.Add(avatarFrame);

			var countButton = new Button
			{
				Padding = new Thickness(0),
				HeightRequest = 16,
				WidthRequest = 16,
				BackgroundColor = Color.Red,
				FontSize = 10,
				CornerRadius = 8,
				TextColor = Color.White
			};
			countButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowTip"));
			countButton.SetBinding(Button.TextProperty, new Binding("Count"));
			AbsoluteLayout.SetLayoutBounds(countButton, new Rectangle(1, 0, 16, 16));
			AbsoluteLayout.SetLayoutFlags(countButton, AbsoluteLayoutFlags.XProportional);
			avatarLayout.Children.Add(countButton);
			container.Children.Add(avatarLayout);

			//名称、时间和内容
			var infoLayout = new StackLayout
			{
				Spacing = 0,
				HeightRequest = 50,
				Margin = new Thickness(0, 0, 10, 0),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			var titleLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Horizontal
			};

			var nameLabel = new Label
			{
				TextColor = Color.FromHex("#141418"),
				MaxLines = 1,
				FontSize = 14,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Start,
				FontAttributes = FontAttributes.Bold
			};
			var nameSentTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("IsMessageSendByMe"),
				Value = "True"
			};
			nameSentTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("MessageData.To_user_name") });
			nameLabel.Triggers.Add(nameSentTrigger);
			var nameReceivedTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("IsMessageSendByMe"),
				Value = "False"
			};
			nameReceivedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("MessageData.User_name") });
			nameLabel.Triggers.Add(nameReceivedTrigger);
			titleLayout.Children.Add(nameLabel);

			var timeLabel = new Label
			{
				TextColor = Color.FromHex("#C9C9CE"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			timeLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Alias_time"));
			titleLayout.Children.Add(timeLabel);
			infoLayout.Children.Add(titleLayout);

			var contentLabel = new Label
			{
				FontSize = 12,
				WidthRequest = 240,
				MaxLines = 1,
				LineBreakMode = LineBreakMode.HeadTruncation,
				TextColor = Color.FromHex("#5F5F6B"),
				HorizontalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			contentLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Content.Content"));
			infoLayout.Children.Add(contentLabel);
			container.Children.Add(infoLayout);

			cell.View = container;
			return cell;
		}
    }
}
