/*
 * Builds the dress-up page's whole layout in code rather than XAML. A header shows a background
 * image, a back button and two tabs that choose between an avatar-frame preview and a card-frame
 * preview. Below it are two sections, each with VIP and god tier tabs, a grid of selectable items
 * bound by property path, and a footer button. The avatar section and its VIP list start visible,
 * while the card section and both god lists start hidden. The created views are stored in fields
 * that the tap, selection and click handlers wired here can use.
 */
using System;
using ImageCircle.Forms.Plugin.Abstractions;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Voice.Models;
using Voice.Services.ApiService;
using Voice.Services.SqlController;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// The tier tabs use these colours, and the footer buttons use the accent and locked
        /// colours.
        /// </summary>
        private static readonly Color AccentBlue = Color.FromHex("#2C9EFF");
        private static readonly Color TabGrey = Color.FromHex("#F4F6FA");
        private static readonly Color TabGreyText = Color.FromHex("#5F5F6B");
        private static readonly Color LockedGrey = Color.FromHex("#CFD3DC");

        /// <summary>
        /// The implicit AbsoluteLayout style adds a Selected state with a white background to every
        /// AbsoluteLayout on the page, including those built by item templates.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetNavBarIsVisible(this, false);
            Shell.SetTabBarIsVisible(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;

            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            commonStates.States.Add(selectedState);
            var stateStyle = new Style(typeof(AbsoluteLayout));
            stateStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList { commonStates }
            });
            Resources.Add(stateStyle);

            // Header background
            MyDressUpBGImg = new Image { Source = "Assets/dressUpBg.png", Aspect = Aspect.AspectFill };
            MyDressUpBG = new StackLayout { Spacing = 0, Children = { MyDressUpBGImg } };
            AbsoluteLayout.SetLayoutBounds(MyDressUpBG, new Rectangle(0, 0, 1, 236));
            AbsoluteLayout.SetLayoutFlags(MyDressUpBG, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            // Top bar
            TopbarBack = new ImageButton
            {
                HeightRequest = 60,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(6, 0, 0, 0),
                Source = "Assets/backIcon3.png",
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            TopbarBack.Clicked += TopBarBack;

            TopBarTitle = new Label
            {
                Text = "个性装扮",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(TopBarTitle, 1);

            TopBar = new Grid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = { new RowDefinition { Height = 60 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { TopbarBack, TopBarTitle }
            };
            AbsoluteLayout.SetLayoutBounds(TopBar, new Rectangle(1, 0, 1, 60));
            AbsoluteLayout.SetLayoutFlags(TopBar, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            // Avatar frame / card frame switch
            UserPictureText = new Label
            {
                Text = "头像框",
                TextColor = Color.White,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 70
            };
            user_picture = new StackLayout
            {
                Margin = new Thickness(0, 0, 20, 0),
                Padding = new Thickness(10, 0, 10, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Children = { UserPictureText, CreateTabIndicator(true) }
            };
            var userPictureTap = new TapGestureRecognizer();
            userPictureTap.Tapped += UserPicture_Tapped;
            user_picture.GestureRecognizers.Add(userPictureTap);

            CardText = new Label
            {
                Text = "名片框",
                TextColor = Color.White,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 70
            };
            card = new StackLayout
            {
                Margin = new Thickness(0, 0, 20, 0),
                Padding = new Thickness(10, 0, 10, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { CardText, CreateTabIndicator(false) }
            };
            var cardTap = new TapGestureRecognizer();
            cardTap.Tapped += Card_Tapped;
            card.GestureRecognizers.Add(cardTap);

            var modeSwitch = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Children = { user_picture, card }
            };

            // Avatar preview
            imgHeader = new CircleImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                Source = "Assets/VoiceBtn02.png",
                Aspect = Aspect.AspectFit
            };
            AbsoluteLayout.SetLayoutBounds(imgHeader, new Rectangle(0.5, 0.5, 60, 60));
            AbsoluteLayout.SetLayoutFlags(imgHeader, AbsoluteLayoutFlags.PositionProportional);

            userBImg = new Image
            {
                Source = "Assets/userBImg03.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 80,
                WidthRequest = 80
            };

            var avatarPreview = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 80,
                WidthRequest = 80
            };
            avatarPreview.Children.Add(imgHeader);
            avatarPreview.Children.Add(userBImg);

            UserLLImg = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 30, 0, 0),
                Children = { avatarPreview }
            };

            // Card preview
            var cardImage = new Image
            {
                Source = "Assets/card2Img.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            cordBImg = new Image
            {
                Source = "Assets/cord1Img.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };

            var cardPreview = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 156,
                WidthRequest = 200
            };
            cardPreview.Children.Add(cardImage);
            cardPreview.Children.Add(cordBImg);

            CardLLImg = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children = { cardPreview }
            };

            var headerContent = new StackLayout
            {
                Spacing = 0,
                Children = { TopBar, modeSwitch, UserLLImg, CardLLImg }
            };

            var header = new AbsoluteLayout();
            header.Children.Add(MyDressUpBG);
            header.Children.Add(headerContent);

            // Avatar frame section
            lbmsg = new Label { Text = "" };

            vip = CreateTierTab("VIP专属", AccentBlue, new CornerRadius(8, 0, 8, 0), Color.White, VIP_Tapped);
            god = CreateTierTab("大神专属", TabGrey, new CornerRadius(0, 8, 0, 8), TabGreyText, God_Tapped);

            UserIconList = CreateIconList("MyHeadUpVip", 3,
                new HeadVipItemTemplate { root = this }.LoadDataTemplate, TitleBid_SelectionChanged);
            UserIconList.BackgroundColor = Color.Transparent;
            btnHeadVip = CreateFooterButton("暂未解锁", LockedGrey, BtnHeadVip_Clicked);
            vipDel = new StackLayout
            {
                Spacing = 0,
                IsVisible = true,
                Children = { UserIconList, btnHeadVip }
            };

            User2IconList = CreateIconList("MyHeadUpGod", 3,
                new HeadGodItemTemplate { root = this }.LoadDataTemplate, TitleBid2_SelectionChanged);
            btnHeadGod = CreateFooterButton("暂未解锁", LockedGrey, BtnHeadGod_Clicked);
            godDel = new StackLayout
            {
                Spacing = 0,
                IsVisible = false,
                Children = { User2IconList, btnHeadGod }
            };

            UserPictureDel = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10),
                BackgroundColor = Color.White,
                Margin = new Thickness(0),
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { lbmsg, CreateTierBar(vip, god), vipDel, godDel }
            };

            // Card frame section
            vipcard = CreateTierTab("VIP专属", AccentBlue, new CornerRadius(8, 0, 8, 0), Color.White, VIPCard_Tapped);
            godcard = CreateTierTab("大神专属", TabGrey, new CornerRadius(0, 8, 0, 8), TabGreyText, GodCard_Tapped);

            CardIconList = CreateIconList("MyVipCard", 2,
                new VipCardItemTemplate { root = this }.LoadDataTemplate, CardIconList_SelectionChanged);
            btnCardVip = CreateFooterButton("保存名片定制", AccentBlue, BtnCardVip_Clicked);
            vipcardDel = new StackLayout
            {
                Spacing = 0,
                Children = { CardIconList, btnCardVip }
            };

            CardIconList2 = CreateIconList("MyCard", 2,
                new CardItemTemplate { root = this }.LoadDataTemplate, CardIconList2_SelectionChanged);
            btnCardGod = CreateFooterButton("保存名片定制", AccentBlue, BtnCardGod_Clicked);
            godcardDel = new StackLayout
            {
                Spacing = 0,
                IsVisible = false,
                Children = { CardIconList2, btnCardGod }
            };

            CardDel = new StackLayout
            {
                Padding = new Thickness(10),
                Margin = new Thickness(0, 10, 0, 0),
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { CreateTierBar(vipcard, godcard), vipcardDel, godcardDel }
            };

            Content = new StackLayout
            {
                Spacing = 0,
                Children = { header, UserPictureDel, CardDel }
            };
        }

        /// <summary>
        /// The avatar tab passes true and the card tab passes false, so only the initially shown
        /// section's tab gets its underline.
        /// </summary>
        private static BoxView CreateTabIndicator(bool isVisible)
        {
            return new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                IsVisible = isVisible,
                WidthRequest = 16,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// The rounded box sits behind the label, and the two callers use mirrored corner radii so
        /// that a VIP and god pair reads as one split pill.
        /// </summary>
        private static AbsoluteLayout CreateTierTab(string text, Color background, CornerRadius cornerRadius, Color textColor, EventHandler tapped)
        {
            var tab = new AbsoluteLayout
            {
                HeightRequest = 30,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            // A relative basis of 0.5 gives each tab half of the tier bar's row.
            FlexLayout.SetBasis(tab, new FlexBasis(0.5f, true));

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            tab.GestureRecognizers.Add(tap);

            var box = new BoxView
            {
                CornerRadius = cornerRadius,
                BackgroundColor = background,
                HeightRequest = 30
            };
            AbsoluteLayout.SetLayoutFlags(box, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(box, new Rectangle(0, 0, 1, 30));
            tab.Children.Add(box);

            var label = new Label
            {
                Text = text,
                TextColor = textColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The label stretches to the tab's full width and is centred, so its text is centred
            // over the box.
            AbsoluteLayout.SetLayoutFlags(label, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(label, new Rectangle(0.5, 0.5, 1, 30));
            tab.Children.Add(label);

            return tab;
        }

        private static FlexLayout CreateTierBar(View first, View second)
        {
            var bar = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                Direction = FlexDirection.Row,
                Padding = new Thickness(8, 0),
                Children = { first, second }
            };
            FlexLayout.SetBasis(bar, new FlexBasis(1f, true));
            return bar;
        }

        /// <summary>
        /// The span sets the number of columns, which is 3 for avatar frames and 2 for cards.
        /// </summary>
        private static CollectionView CreateIconList(string itemsPath, int span, Func<object> loadTemplate, EventHandler<SelectionChangedEventArgs> selectionChanged)
        {
            var list = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = span },
                ItemTemplate = new DataTemplate(loadTemplate)
            };
            list.SelectionChanged += selectionChanged;
            // The ItemsSource binding is a path string resolved against the inherited
            // BindingContext, so a misspelt path just leaves the list empty.
            list.SetBinding(ItemsView.ItemsSourceProperty, itemsPath);
            return list;
        }

        private static Button CreateFooterButton(string text, Color background, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                TextColor = Color.White,
                Margin = new Thickness(14, 10, 14, 0),
                CornerRadius = 18,
                Padding = new Thickness(0),
                HeightRequest = 36,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = background
            };
            // Each footer button keeps its own handler, so the VIP and god buttons can act
            // separately.
            button.Clicked += clicked;
            return button;
        }
    }
}
