/*
 * Builds a page entirely in code: a hidden top bar with a back button and a title, then a
 * scrolling white list of three hard-coded sponsor entries split by thin separators, then a grey
 * footer label. The constructor calls the hand-written InitializeComponent, which assembles the
 * view tree and assigns it to Content. Each entry comes from CreateSponsorItem, which varies only
 * the badge image, badge text, side text, countdown text and an optional tap handler. Only the
 * second entry gets a handler, which pushes titleRulePage; the back button pops the navigation
 * stack.
 */
using System;
using Acr.UserDialogs;
using Plugins.Toast;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleSponsorPage : ContentPage
	{
        /// <summary>
        /// Root layout that InitializeComponent assigns to Content; it stacks TopBar above the
        /// body.
        /// </summary>
        StackLayout Main;
        /// <summary>
        /// TopBar is created with IsVisible set to false, so the back button and title inside it do
        /// not appear as built.
        /// </summary>
        Grid TopBar;
        ImageButton TopbarBack;
        Label TopBarTitle;
        /// <summary>
        /// Holds the sponsor entries and separators in display order; the separators are added only
        /// between entries, never after the last one.
        /// </summary>
        StackLayout fansDel;

		public TitleSponsorPage ()
		{
			// Without this call Content stays unset and the page renders empty.
			InitializeComponent ();
		}

        /// <summary>
        /// Each child gets its Grid row and column before it is added to TopBar. The columns split
        /// the width 1:5:1, so a 350-wide bar gives 50, 250 and 50.
        /// </summary>
        void InitializeComponent()
        {
            TopbarBack = new ImageButton
            {
                Margin = new Thickness(6, 0, 0, 0),
                Source = "Assets/backIcon2.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            TopbarBack.Clicked += TopBarBack;
            Grid.SetRow(TopbarBack, 0);
            Grid.SetColumn(TopbarBack, 0);

            TopBarTitle = new Label
            {
                Text = "我的冠名",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(TopBarTitle, 0);
            Grid.SetColumn(TopBarTitle, 1);

            TopBar = new Grid
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = 60 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            TopBar.Children.Add(TopbarBack);
            TopBar.Children.Add(TopBarTitle);

            fansDel = new StackLayout { IsVisible = true };
            fansDel.Children.Add(CreateSponsorItem("Assets/GuanIcon.png", "我要冠名", "我要匿名", "距离冠名结束还有：30天", null));
            fansDel.Children.Add(CreateSeparator());
            fansDel.Children.Add(CreateSponsorItem("Assets/labelIcon.png", "我要冠名", "", "您的冠名已经结束", ITitile_Tapped));
            fansDel.Children.Add(CreateSeparator());
            fansDel.Children.Add(CreateSponsorItem("Assets/GuanIcon.png", "续约冠名", "已经匿名", "距离冠名结束还有：30天", null));

            var listContent = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Children = { fansDel }
            };
            var scroll = new ScrollView { Content = listContent };

            var noMore = new Label
            {
                Text = "没有更多了",
                TextColor = Color.FromHex("#C9C9CE"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 30, 0, 30)
            };

            var body = new StackLayout
            {
                Margin = new Thickness(0, 6, 0, 0),
                Spacing = 0,
                Children = { scroll, noMore }
            };

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F4F6FA"),
                Spacing = 0,
                Children = { TopBar, body }
            };

            Content = Main;
        }

        /// <summary>
        /// A StackLayout child fills the width by default, so this 1-unit-high box becomes a
        /// full-width line.
        /// </summary>
        View CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E7EAF0")
            };
        }

        /// <summary>
        /// The avatar, name, title label, ID, age and level are fixed literals, so every entry
        /// shows the same person. Only the badge and the texts come from the parameters, and a null
        /// badgeTapped leaves the badge with no tap recognizer.
        /// </summary>
        View CreateSponsorItem(string badgeSource, string badgeText, string anonymousText, string remainingText, EventHandler badgeTapped)
        {
            var avatar = new ImageButton
            {
                WidthRequest = 60,
                HeightRequest = 60,
                CornerRadius = 8,
                Source = "Assets/touxiang.png",
                Aspect = Aspect.AspectFit
            };

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "小酒窝",
                        TextColor = Color.FromHex("#141418"),
                        FontSize = 16
                    },
                    new Image
                    {
                        Margin = new Thickness(10, 0, 4, 0),
                        Source = "Assets/badgeIcon1.png",
                        HeightRequest = 16,
                        WidthRequest = 14,
                        VerticalOptions = LayoutOptions.End,
                        Aspect = Aspect.AspectFit
                    },
                    new Label
                    {
                        Text = "荣耀冠名",
                        FontSize = 14,
                        TextColor = (Color)Application.Current.Resources["MainColor"],
                        VerticalTextAlignment = TextAlignment.End
                    }
                }
            };

            var ageBadge = new AbsoluteLayout();
            ageBadge.Children.Add(new Image
            {
                Source = "Assets/sexIcon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 14
            });
            var ageLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.White,
                Text = "21"
            };
            // With only XProportional set, X is proportional and the 14x14 size is absolute. X
            // works out as (parent width − 14) × 0.86, so a 40-wide icon puts the age at about
            // 22.4.
            AbsoluteLayout.SetLayoutBounds(ageLabel, new Rectangle(0.86, 0, 14, 14));
            AbsoluteLayout.SetLayoutFlags(ageLabel, AbsoluteLayoutFlags.XProportional);
            ageBadge.Children.Add(ageLabel);

            var levelButton = new Button
            {
                Text = "V1",
                HeightRequest = 16,
                FontSize = 12,
                Margin = new Thickness(0, 0, 10, 0),
                Padding = new Thickness(0),
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 8,
                TextColor = Color.White,
                BackgroundColor = Color.Red
            };

            var infoRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children = { ageBadge, levelButton }
            };

            var nameColumn = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { nameRow, infoRow }
            };

            // EndAndExpand takes the remaining width of headerRow and pushes the badge to its
            // right edge.
            var badge = new AbsoluteLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            if (badgeTapped != null)
            {
                // The recognizer sits on the whole badge container, so a tap on either the image
                // or the label fires the handler.
                var tap = new TapGestureRecognizer();
                tap.Tapped += badgeTapped;
                badge.GestureRecognizers.Add(tap);
            }
            badge.Children.Add(new Image
            {
                HeightRequest = 30,
                WidthRequest = 80,
                Source = badgeSource
            });
            var badgeLabel = new Label
            {
                Text = badgeText,
                FontSize = 12,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 30
            };
            AbsoluteLayout.SetLayoutFlags(badgeLabel, AbsoluteLayoutFlags.XProportional);
            // The label is 60 wide inside the 80-wide image, so its X is (80 − 60) × 0.9 = 18,
            // which places the text over the right part of the image.
            AbsoluteLayout.SetLayoutBounds(badgeLabel, new Rectangle(0.9, 0, 60, 30));
            badge.Children.Add(badgeLabel);

            var headerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { nameColumn, badge }
            };

            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "ID:",
                        TextColor = Color.FromHex("#5F5F6B"),
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new Label
                    {
                        Text = "123456",
                        TextColor = Color.FromHex("#5F5F6B"),
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new Label
                    {
                        Text = anonymousText,
                        TextColor = Color.FromHex("#97979F"),
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }
                }
            };

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { headerRow, idRow }
            };

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                BackgroundColor = Color.White,
                Children = { avatar, details }
            };

            // A left margin of 66 equals the 60-wide avatar plus the default StackLayout spacing
            // of 6, so the countdown lines up under the details column.
            var remaining = new Label
            {
                Text = remainingText,
                Margin = new Thickness(66, 0, 0, 0),
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };

            return new StackLayout
            {
                Children = { row, remaining }
            };
        }

        void TopBarBack(System.Object sender, System.EventArgs e)
        {
            // The task is not awaited; the method returns at once while the animated pop runs.
            Navigation.PopAsync(true);
        }
        void ITitile_Tapped(System.Object sender, System.EventArgs e)
        {
            // Each tap pushes a new titleRulePage instance, so repeated taps can stack more than
            // one copy.
            Navigation.PushAsync(new titleRulePage());
        }
    }
}
