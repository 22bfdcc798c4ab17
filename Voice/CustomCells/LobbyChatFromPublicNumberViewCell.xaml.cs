/*
 * Builds a chat-message cell's view tree in code and binds it to the cell's BindingContext, mainly
 * MessageData plus UserRoleName. Most styling comes from DataTriggers made by CreateTrigger, each
 * comparing a bound value to a fixed string and setting one property. OnPlatformValue chooses
 * between WPF and iOS/Android values. Four corner images are placed relative to the chattext
 * frame.
 */
using System;
using FFImageLoading.Forms;
using Voice.Controls;
using Voice.Droid;
using Voice.Servers;
using Voice.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatFromPublicNumberViewCell : ViewCellWithSelectItemBackgroundColor
    {
        private const string PopFrameUrlPrefix = "https://res.chatres.example/voice/image/chatpop/{0}-";

        public LobbyChatFromPublicNumberViewCell() : base()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SetValue(SelectedItemBackgroundColorProperty, Color.Transparent);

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

            var outerFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                Margin = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.Transparent,
                WidthRequest = OnPlatformValue(446d, -1d),
                MinimumHeightRequest = OnPlatformValue(50d, -1d)
            };
            Grid.SetRow(outerFrame, 0);
            Grid.SetColumn(outerFrame, 0);

            var contentStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };

            var messageStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");
            messageStack.GestureRecognizers.Add(tapGesture);

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.Transparent
            };

            // membership level badge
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

            // gender tag
            var genderFrame = new Frame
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
            genderFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            genderFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var genderStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var genderImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 9,
                HeightRequest = 9,
                Aspect = Aspect.AspectFit
            };
            genderImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            genderImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            genderStack.Children.Add(genderImage);
            genderFrame.Content = genderStack;
            headerStack.Children.Add(genderFrame);

            // host role tag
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

            RoleName = new Label
            {
                TextColor = Color.White,
                FontSize = 10,
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            RoleName.SetBinding(Label.TextProperty, "UserRoleName");
            roleFrame.Content = RoleName;
            roleGrid.Children.Add(roleFrame);
            headerStack.Children.Add(roleGrid);

            // sender name
            var nameGrid = new Grid
            {
                Padding = new Thickness(0),
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            nameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14) });

            var nameLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = OnPlatformValue(12d, 10d)
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("MessageData.User_name", stringFormat: "{0}"));
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 0);
            nameGrid.Children.Add(nameLabel);
            headerStack.Children.Add(nameGrid);

            // title badge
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
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "MessageData.Naming_type", namingType.ToString(), VisualElement.IsVisibleProperty, true, BindingMode.OneWay));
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
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.OneWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.OneWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.OneWay));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.OneWay));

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

            var namingImage = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            namingImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png"), BindingMode.OneWay));
            namingImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png"), BindingMode.OneWay));
            namingImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png"), BindingMode.OneWay));
            namingImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png"), BindingMode.OneWay));
            namingLayout.Children.Add(namingImage);
            headerStack.Children.Add(namingLayout);

            messageStack.Children.Add(headerStack);

            // message bubble
            var bubbleLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            chattext = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(6, 6, 10, 0),
                CornerRadius = 4,
                MinimumWidthRequest = OnPlatformValue(50d, 0d)
            };
            chattext.SetBinding(VisualElement.BackgroundColorProperty, "MessageData.Pop_back_color");
            chattext.SetBinding(Frame.BorderColorProperty, "MessageData.Pop_border_color");
            chattext.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Pop_back_color", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#26989dfa")));

            var bubbleGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };
            bubbleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bubbleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var linkStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(linkStack, 0);
            Grid.SetColumn(linkStack, 0);

            var cachedLink = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(6, 0, 6, 0),
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            cachedLink.SetBinding(CachedImage.SourceProperty, "MessageData.Content.Link");

            var gifLink = new MyGifImage
            {
                Aspect = Aspect.AspectFill,
                IsAnimationPlaying = true,
                Margin = new Thickness(6, 0, 6, 0),
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            gifLink.SetBinding(Image.SourceProperty, "MessageData.Content.Link");

            View linkView = OnPlatformValue<View>(gifLink, cachedLink);
            if (linkView != null)
            {
                linkStack.Children.Add(linkView);
            }
            bubbleGrid.Children.Add(linkStack);
            chattext.Content = bubbleGrid;
            bubbleLayout.Children.Add(chattext, Constraint.Constant(0), Constraint.Constant(0));

            bubbleLayout.Children.Add(CreatePopCorner(1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreatePopCorner(2),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0.99),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreatePopCorner(3),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0.99),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));
            bubbleLayout.Children.Add(CreatePopCorner(4),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));

            messageStack.Children.Add(bubbleLayout);
            contentStack.Children.Add(messageStack);
            outerFrame.Content = contentStack;
            rootGrid.Children.Add(outerFrame);

            View = rootGrid;
        }

        private static CachedImage CreatePopCorner(int index)
        {
            var corner = new CachedImage
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFill
            };
            // Pop_frame fills the prefix's {0} and the corner index is appended, so Pop_frame 7
            // with index 3 yields the prefix ending "7-" followed by "3.png".
            corner.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Pop_frame", stringFormat: PopFrameUrlPrefix + index + ".png"));
            // A Pop_frame of "0" hides the corner.
            corner.Triggers.Add(CreateTrigger(typeof(CachedImage), "MessageData.Pop_frame", "0", VisualElement.IsVisibleProperty, false));
            return corner;
        }

        private static DataTrigger CreateTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        private static T OnPlatformValue<T>(T wpfValue, T mobileValue)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.WPF:
                    return wpfValue;
                case Device.iOS:
                case Device.Android:
                    return mobileValue;
                // Other platforms get null for views, so the link image is skipped, and 0 for
                // doubles.
                default:
                    return default(T);
            }
        }
    }
}
