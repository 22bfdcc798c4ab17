/*
 * Builds, in code, the item template for a wrapping grid of icon cards. Each card is an
 * AbsoluteLayout stacking a tinted rounded background, a cached image bound to UImage, a white
 * footer with three bound labels, and a hidden bordered button over the background. The
 * constructor only loads the XAML, and taps on any card go to User2IconList_Tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Views.HomePages;
using Voice.Views.Live;
using Voice.View.Subs;
using Voice.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using Acr.UserDialogs;
using Voice.Models.Dtos;
using Voice.Models;
using FFImageLoading.Forms;

namespace Voice.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyDressUpPage : ContentPage
	{
		public MyDressUpPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each run of the template's factory creates new views, so no view or gesture recognizer
		/// is shared between cards.
		/// </summary>
		private DataTemplate CreateUser2IconItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var card = new AbsoluteLayout
				{
					HeightRequest = 148,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(6),
					VerticalOptions = LayoutOptions.Start
				};
				// A relative basis of 0.5 asks a parent FlexLayout for half the line's width, so
				// two cards fit per row.
				FlexLayout.SetBasis(card, new FlexBasis(0.5f, true));

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += User2IconList_Tapped;
				// Binding to "." passes the whole bound item as CommandParameter, so the tap
				// handler can tell which card was tapped.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				card.GestureRecognizers.Add(tapGesture);

				var background = new BoxView
				{
					HeightRequest = 136,
					WidthRequest = 100,
					CornerRadius = new CornerRadius(16),
					BackgroundColor = Color.FromHex("#F4F6FA")
				};
				// X and width are proportional, Y and height are absolute. On a 200-wide card the
				// box is 180 wide and starts at (200-180)*0.5 = 20, so it is centered and flush
				// with the top.
				AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 136));
				AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(background);

				var image = new CachedImage
				{
					Aspect = Aspect.AspectFit,
					BackgroundColor = Color.Transparent
				};
				image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
				// Only position is proportional, so the image stays 70 by 70, centered
				// horizontally and 8% down the free vertical space.
				AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 70, 70));
				AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
				card.Children.Add(image);

				var footer = new BoxView
				{
					HeightRequest = 80,
					WidthRequest = 100,
					BackgroundColor = Color.White,
					CornerRadius = new CornerRadius(0, 0, 15, 15)
				};
				// The footer and the text stack share width 0.89 and height 46 near the bottom.
				// The texts are added after the footer, so they draw over it.
				AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
				AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(footer);

				var texts = new StackLayout
				{
					Padding = new Thickness(0, 2, 0, 0),
					Spacing = 0
				};
				AbsoluteLayout.SetLayoutBounds(texts, new Rectangle(0.5, 0.98, 0.89, 46));
				AbsoluteLayout.SetLayoutFlags(texts, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

				var titleLabel = new Label
				{
					FontSize = 14,
					TextColor = Color.FromHex("#5F5F6B"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
				texts.Children.Add(titleLabel);

				var explainLabel = new Label
				{
					FontSize = 10,
					TextColor = Color.FromHex("#97979F"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				explainLabel.SetBinding(Label.TextProperty, new Binding("Explain"));
				texts.Children.Add(explainLabel);

				// It starts hidden, so its bound Vip text takes no space until IsVisible is set.
				var vipLabel = new Label
				{
					FontSize = 10,
					IsVisible = false,
					TextColor = Color.FromHex("#97979F"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
				texts.Children.Add(vipLabel);

				card.Children.Add(texts);

				var selectionButton = new Button
				{
					Padding = new Thickness(0),
					IsVisible = false,
					CornerRadius = 16,
					BackgroundColor = Color.Transparent,
					BorderWidth = 1,
					BorderColor = Color.FromHex("#2C9EFF")
				};
				// It has the same bounds as the background and is added last, so once visible its
				// blue border frames the background above every other child.
				AbsoluteLayout.SetLayoutBounds(selectionButton, new Rectangle(0.5, 0, 0.9, 136));
				AbsoluteLayout.SetLayoutFlags(selectionButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(selectionButton);

				return card;
			});
		}
	}
}
