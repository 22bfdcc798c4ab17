/*
 * Builds in code a lobby chat row for an emoji or gift message from another user. A header of
 * badges and the name sits above a bubble holding an animated image. Data triggers on MessageData
 * fields switch visibility, colors and icons. Tapping the content restarts the heartbeat ticket
 * and may open a user card.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    //聊天公屏们(来自别人)表情
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatFromPublicEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        private Label RoleName;
        private Frame chattext;
        /// <summary>
        /// Used on iOS and Android: shows Content.Gift_extra at 40 by 40.
        /// </summary>
        private CachedImage gif_m;
        /// <summary>
        /// Used on WPF: shows Content.Link, animated, at 50 by 50.
        /// </summary>
        private Controls.MyGifImage gif_wpf;

        public LobbyChatFromPublicEmojiViewCell()
        {
            // Creates the named fields, so they are null until this runs.
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Restarts on every tap, as the other lobby cells do; system ids open no card.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The parameter is the MessageData bound as CommandParameter.
            var data = (MessageData)((TappedEventArgs)e).Parameter;
            // Gift messages open no card either.
            if (!data.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE") && data.User_id > 1000)
            {
                new CardPopPage(data.User_id, this).PopUserCard();
            }
        }

        /// <summary>
        /// Builds the cell in code; named elements are registered in the name scope so code-behind
        /// lookups by name resolve.
        /// </summary>
        private void InitializeComponent()
        {
            DataTrigger CreateTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
            {
                var trigger = new DataTrigger(targetType) { Binding = new Binding(path, mode), Value = value };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }

            On PlatformEntry(object value, params string[] platforms)
            {
                return new On { Platform = new List<string>(platforms), Value = value };
            }

            OnPlatform<T> ForPlatforms<T>(params On[] entries)
            {
                var onPlatform = new OnPlatform<T>();
                foreach (var entry in entries)
                {
                    onPlatform.Platforms.Add(entry);
                }
                return onPlatform;
            }

            CachedImage CreateCorner(string sourceFormat)
            {
                var corner = new CachedImage
                {
                    HeightRequest = 16,
                    WidthRequest = 16,
                    Aspect = Aspect.AspectFill
                };
                corner.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Pop_frame", stringFormat: sourceFormat));
                corner.Triggers.Add(CreateTrigger(typeof(CachedImage), "MessageData.Pop_frame", "0", VisualElement.IsVisibleProperty, false));
                return corner;
            }

            RoleName = new Label();
            chattext = new Frame();
            gif_m = new CachedImage();
            gif_wpf = new Controls.MyGifImage();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("RoleName", RoleName);
            if (RoleName.StyleId == null)
            {
                RoleName.StyleId = "RoleName";
            }
            nameScope.RegisterName("chattext", chattext);
            if (chattext.StyleId == null)
            {
                chattext.StyleId = "chattext";
            }
            nameScope.RegisterName("gif_m", gif_m);
            if (gif_m.StyleId == null)
            {
                gif_m.StyleId = "gif_m";
            }
            nameScope.RegisterName("gif_wpf", gif_wpf);
            if (gif_wpf.StyleId == null)
            {
                gif_wpf.StyleId = "gif_wpf";
            }

            SetValue(Controls.ViewCellWithSelectItemBackgroundColor.SelectedItemBackgroundColorProperty, Color.Transparent);

            var rootGrid = new Grid
            {
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var cellFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(cellFrame, 0);
            Grid.SetColumn(cellFrame, 0);
            cellFrame.WidthRequest = (double)ForPlatforms<double>(
                PlatformEntry(446d, "WPF"),
                PlatformEntry(-1d, "Android"),
                PlatformEntry(-1d, "iOS"));
            cellFrame.MinimumHeightRequest = (double)ForPlatforms<double>(
                PlatformEntry(50d, "WPF"),
                PlatformEntry(-1d, "Android"),
                PlatformEntry(-1d, "iOS"));

            var outerStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };

            var contentStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");
            contentStack.GestureRecognizers.Add(tapGesture);

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.Transparent
            };

            // 会员等级
            var vipImage = new Image
            {
                HeightRequest = 14,
                WidthRequest = 27,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            vipImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Vip", "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Vip", level.ToString(), Image.SourceProperty, ImageSource.FromFile("V" + level + ".png")));
            }
            headerStack.Children.Add(vipImage);

            // 性别
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(4, 0),
                Margin = new Thickness(0, 0, 4, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7,
                HeightRequest = 14
            };
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 9,
                HeightRequest = 9,
                Aspect = Aspect.AspectFit
            };
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            sexStack.Children.Add(sexIcon);
            sexFrame.Content = sexStack;
            headerStack.Children.Add(sexFrame);

            // 主持标识
            var roleGrid = new Grid
            {
                Padding = new Thickness(0),
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                IsVisible = false
            };
            roleGrid.Triggers.Add(CreateTrigger(typeof(Grid), "UserRoleName", "主持", VisualElement.IsVisibleProperty, true));
            roleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            roleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14) });

            var roleFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7,
                HeightRequest = 14,
                BackgroundColor = Color.FromHex("#2C9EFF")
            };
            Grid.SetRow(roleFrame, 0);
            Grid.SetColumn(roleFrame, 0);

            RoleName.SetBinding(Label.TextProperty, "UserRoleName");
            RoleName.TextColor = Color.White;
            RoleName.FontSize = 9;
            RoleName.HeightRequest = 14;
            RoleName.VerticalOptions = LayoutOptions.Center;
            RoleName.VerticalTextAlignment = TextAlignment.Center;
            roleFrame.Content = RoleName;
            roleGrid.Children.Add(roleFrame);
            headerStack.Children.Add(roleGrid);

            // 用户名
            var nameGrid = new Grid
            {
                Padding = new Thickness(0),
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            nameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14) });

            var userNameLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            userNameLabel.SetBinding(Label.TextProperty, new Binding("MessageData.User_name", stringFormat: "{0}"));
            Grid.SetRow(userNameLabel, 0);
            Grid.SetColumn(userNameLabel, 0);
            userNameLabel.FontSize = (double)ForPlatforms<double>(
                PlatformEntry(10d, "iOS", "Android"),
                PlatformEntry(12d, "WPF"));
            nameGrid.Children.Add(userNameLabel);
            headerStack.Children.Add(nameGrid);

            // 冠名
            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 140,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 20,
                Margin = new Thickness(4, 0, 0, 0),
                IsVisible = false
            };
            for (int namingType = 1; namingType <= 4; namingType++)
            {
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "MessageData.Naming_type", namingType.ToString(), VisualElement.IsVisibleProperty, true, BindingMode.TwoWay));
            }

            var namingGrid = new Grid
            {
                Margin = new Thickness(4, 0, 0, 0)
            };
            namingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            namingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16) });

            var namingFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            Grid.SetColumn(namingFrame, 0);
            Grid.SetRow(namingFrame, 0);
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));

            var namingLabel = new Label
            {
                Padding = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            namingLabel.SetBinding(Label.TextProperty, "MessageData.Naming");
            namingFrame.Content = namingLabel;
            namingGrid.Children.Add(namingFrame);
            namingLayout.Children.Add(namingGrid, Constraint.Constant(0), Constraint.Constant(2));

            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png"), BindingMode.TwoWay));
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add(namingIcon);
            headerStack.Children.Add(namingLayout);

            contentStack.Children.Add(headerStack);

            // 聊天气泡
            var bubbleLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            chattext.HasShadow = false;
            chattext.Padding = new Thickness(0, 10);
            chattext.SetBinding(VisualElement.BackgroundColorProperty, "MessageData.Pop_back_color");
            chattext.SetBinding(Frame.BorderColorProperty, "MessageData.Pop_border_color");
            chattext.HorizontalOptions = LayoutOptions.Start;
            chattext.VerticalOptions = LayoutOptions.FillAndExpand;
            chattext.Margin = new Thickness(6, 6, 10, 0);
            chattext.CornerRadius = 4;
            chattext.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Pop_back_color", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#26989dfa")));
            chattext.MinimumWidthRequest = (double)ForPlatforms<double>(PlatformEntry(50d, "WPF"));

            var bubbleGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };
            bubbleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bubbleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var giftStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(giftStack, 0);
            Grid.SetColumn(giftStack, 0);

            gif_m.Aspect = Aspect.AspectFill;
            gif_m.Margin = new Thickness(6, 0, 6, 0);
            gif_m.HeightRequest = 40;
            gif_m.WidthRequest = 40;
            gif_m.SetBinding(CachedImage.SourceProperty, "MessageData.Content.Gift_extra");
            gif_m.VerticalOptions = LayoutOptions.Start;
            gif_m.HorizontalOptions = LayoutOptions.Start;

            gif_wpf.SetBinding(Image.SourceProperty, "MessageData.Content.Link");
            gif_wpf.Aspect = Aspect.AspectFill;
            gif_wpf.SetValue(Image.IsAnimationPlayingProperty, true);
            gif_wpf.Margin = new Thickness(6, 0, 6, 0);
            gif_wpf.HeightRequest = 50;
            gif_wpf.WidthRequest = 50;
            gif_wpf.VerticalOptions = LayoutOptions.Start;
            gif_wpf.HorizontalOptions = LayoutOptions.Start;

            var giftView = ForPlatforms<View>(
                PlatformEntry(gif_m, "iOS", "Android"),
                PlatformEntry(gif_wpf, "WPF"));
            giftStack.Children.Add((View)giftView);
            bubbleGrid.Children.Add(giftStack);
            chattext.Content = bubbleGrid;
            bubbleLayout.Children.Add(chattext, Constraint.Constant(0), Constraint.Constant(0));

            // 气泡四角装饰
            bubbleLayout.Children.Add(CreateCorner("https://res.voicecdn.example/voice/image/chatpop/{0}-1.png"),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreateCorner("https://res.voicecdn.example/voice/image/chatpop/{0}-2.png"),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0.99),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreateCorner("https://res.voicecdn.example/voice/image/chatpop/{0}-3.png"),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0.99),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));
            bubbleLayout.Children.Add(CreateCorner("https://res.voicecdn.example/voice/image/chatpop/{0}-4.png"),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));

            contentStack.Children.Add(bubbleLayout);
            outerStack.Children.Add(contentStack);
            cellFrame.Content = outerStack;
            rootGrid.Children.Add(cellFrame);
            View = rootGrid;
        }
    }
}
