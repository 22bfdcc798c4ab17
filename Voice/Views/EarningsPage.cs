/*
 * Shows a page whose layout comes from its compiled XAML and defines a reusable row template for
 * bill entries. Each row shows a description and a signed amount side by side, with the creation
 * time underneath.
 */
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Resx;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class EarningsPage : ContentPage
	{
		public EarningsPage()
        {
			InitializeComponent();

        }

		private static DataTemplate CreateBillItemTemplate()
		{
			// The factory lambda runs once per row, so every row gets its own labels, bound by
			// property name to its item.
			return new DataTemplate(() =>
			{
				var descLabel = new Label
				{
					TextColor = Color.FromHex("#141418"),
					FontSize = 14
				};
				descLabel.SetBinding(Label.TextProperty, "bill_desc");

				// EndAndExpand takes the spare width and pushes the amount to the right edge,
				// keeping the description left-aligned.
				var amountLabel = new Label
				{
					TextColor = Color.FromHex("#50B674"),
					FontSize = 14,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				amountLabel.SetBinding(Label.TextProperty, "plus_minus");

				var headerLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HeightRequest = 30
				};
				headerLayout.Children.Add(descLabel);
				headerLayout.Children.Add(amountLabel);

				var timeLabel = new Label
				{
					TextColor = Color.FromHex("#5F5F6B"),
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center
				};
				timeLabel.SetBinding(Label.TextProperty, "create_time");

				var contentLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				contentLayout.Children.Add(headerLayout);
				contentLayout.Children.Add(timeLabel);

				// The margin puts 10 units above and below each row.
				var rowLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(0, 10, 0, 10),
					Spacing = 0,
					VerticalOptions = LayoutOptions.Center
				};
				rowLayout.Children.Add(contentLayout);

				// Wrapping the layout in a ViewCell lets a ListView use this template.
				return new ViewCell { View = rowLayout };
			});
		}
    }
}
