/*
 * Builds in code a chat row announcing that a user entered the room. Data triggers bound to
 * MessageData and UserRoleName style it: VIP level picks the icon and fill, Sexuality picks the
 * gender tag, and Naming_type 1 to 4 shows the title badge. InitializeComponent registers RoleName
 * and username in the cell's name scope and assigns the finished tree to View. The row hides when
 * the username text or UserRoleName is empty.
 */
namespace Voice.CustomCells
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Internals;
    using Voice.Controls;

    public partial class OrderChatWelcomeViewCell : ViewCellWithSelectItemBackgroundColor
    {
        /// <summary>
        /// Indexed by VIP level 0-19; messageFrame adds one background trigger per entry, so level
        /// N uses entry N and level 0 gets a transparent fill.
        /// </summary>
        private static readonly string[] VipBackgroundColors =
        {
            "#008FA0BA", "#CC8FA0BA",
            "#CC4280FD", "#CC4280FD", "#CC4280FD", "#CC4280FD",
            "#CCF9761F", "#CCF9761F", "#CCF9761F", "#CCF9761F", "#CCF9761F",
            "#CC914CFC", "#CC914CFC", "#CC914CFC", "#914CFC", "#CC914CFC",
            "#CCFFBE0A", "#CCFFBE0A", "#CCFFBE0A", "#CCFFBE0A"
        };

        /// <summary>
        /// Indexed by naming type minus one: type 1 uses entry 0, type 4 uses entry 3.
        /// </summary>
        private static readonly string[] NamingColors = { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };

        /// <summary>
        /// Indexed by naming type minus one, like NamingColors: type 2 uses "Naming_Week02.png".
        /// </summary>
        private static readonly string[] NamingImages =
        {
            "Naming_Day02.png", "Naming_Week02.png", "Naming_Month02.png", "Naming_Year02.png"
        };

        private Label RoleName;
        /// <summary>
        /// rowStack's trigger binds to this label's Text, so it tests the formatted text, not
        /// MessageData.User_name.
        /// </summary>
        private Label username;


        private void InitializeComponent()
        {
            RoleName = new Label
            {
                TextColor = Color.White,
                FontSize = 10d,
                HeightRequest = 14d,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            RoleName.SetBinding(Label.TextProperty, "UserRoleName");

            username = new Label
            {
                MaxLines = 1,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = ByPlatform(12d, 10d)
            };
            Grid.SetRow(username, 0);
            Grid.SetColumn(username, 0);
            username.SetBinding(Label.TextProperty, "MessageData.User_name", stringFormat: "{0} 进入了房间");
            username.Triggers.Add(Trigger(typeof(Label), "MessageData.Vip", "0",
                Set(Label.TextColorProperty, Color.FromHex("#f9c742"))));

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("RoleName", RoleName);
            if (RoleName.StyleId == null)
                RoleName.StyleId = "RoleName";
            nameScope.RegisterName("username", username);
            if (username.StyleId == null)
                username.StyleId = "username";

            SetValue(ViewCellWithSelectItemBackgroundColor.SelectedItemBackgroundColorProperty, Color.Transparent);

            // VIP level icon
            var vipImage = new Image
            {
                HeightRequest = 14d,
                WidthRequest = 27d,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d)
            };
            vipImage.Triggers.Add(Trigger(typeof(Image), "MessageData.Vip", "0",
                Set(VisualElement.IsVisibleProperty, false)));
            for (int vip = 1; vip <= 19; vip++)
            {
                vipImage.Triggers.Add(Trigger(typeof(Image), "MessageData.Vip", vip.ToString(),
                    Set(Image.SourceProperty, ImageSource.FromFile("V" + vip + ".png"))));
            }

            // Gender tag
            var sexImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 9d,
                HeightRequest = 9d,
                Aspect = Aspect.AspectFit
            };
            sexImage.Triggers.Add(Trigger(typeof(Image), "MessageData.Sexuality", "0",
                Set(Image.SourceProperty, ImageSource.FromFile("sexWIcon.png"))));
            sexImage.Triggers.Add(Trigger(typeof(Image), "MessageData.Sexuality", "1",
                Set(Image.SourceProperty, ImageSource.FromFile("sexMIcon.png"))));

            var sexStack = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            sexStack.Children.Add(sexImage);

            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                Margin = new Thickness(0d, 0d, 4d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7f,
                HeightRequest = 14d,
                Content = sexStack
            };
            sexFrame.Triggers.Add(Trigger(typeof(Frame), "MessageData.Sexuality", "0",
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB"))));
            sexFrame.Triggers.Add(Trigger(typeof(Frame), "MessageData.Sexuality", "1",
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF"))));

            // Room role tag
            var roleFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7f,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                HeightRequest = 14d,
                Content = RoleName
            };
            Grid.SetRow(roleFrame, 0);
            Grid.SetColumn(roleFrame, 0);

            var roleGrid = new Grid
            {
                Padding = new Thickness(0d),
                HeightRequest = 14d,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d),
                IsVisible = false,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = new GridLength(14d) } }
            };
            roleGrid.Triggers.Add(Trigger(typeof(Grid), "UserRoleName", "管家",
                Set(VisualElement.IsVisibleProperty, true)));
            roleGrid.Children.Add(roleFrame);

            // User name
            var nameGrid = new Grid
            {
                Padding = new Thickness(0d),
                HeightRequest = 20d,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d),
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = new GridLength(20d) } }
            };
            nameGrid.Children.Add(username);

            var badgeStack = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(4d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            badgeStack.Children.Add(vipImage);
            badgeStack.Children.Add(sexFrame);
            badgeStack.Children.Add(roleGrid);
            badgeStack.Children.Add(nameGrid);

            var messageFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0d),
                HeightRequest = 26d,
                CornerRadius = 13f,
                Content = badgeStack
            };
            for (int vip = 0; vip < VipBackgroundColors.Length; vip++)
            {
                messageFrame.Triggers.Add(Trigger(typeof(Frame), "MessageData.Vip", vip.ToString(),
                    Set(Frame.BorderColorProperty, Color.FromHex(vip == 0 ? "#00FFE73B" : "#CCFFE73B")),
                    Set(VisualElement.BackgroundColorProperty, Color.FromHex(VipBackgroundColors[vip]))));
            }

            // Title (naming) badge
            var namingLabel = new Label
            {
                Padding = new Thickness(12d, 0d, 0d, 0d),
                FontSize = 10d,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            namingLabel.SetBinding(Label.TextProperty, "MessageData.Naming");

            var namingFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8f,
                HeightRequest = 16d,
                Content = namingLabel
            };
            Grid.SetColumn(namingFrame, 0);
            Grid.SetRow(namingFrame, 0);
            for (int type = 1; type <= NamingColors.Length; type++)
            {
                namingFrame.Triggers.Add(Trigger(typeof(Frame), NamingTypeBinding(), type.ToString(),
                    Set(VisualElement.BackgroundColorProperty, Color.FromHex(NamingColors[type - 1]))));
            }

            var namingGrid = new Grid
            {
                Margin = new Thickness(4d, 0d, 0d, 0d),
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = new GridLength(16d) } }
            };
            namingGrid.Children.Add(namingFrame);

            var namingImage = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20d,
                WidthRequest = 20d,
                Aspect = Aspect.AspectFit
            };
            for (int type = 1; type <= NamingImages.Length; type++)
            {
                namingImage.Triggers.Add(Trigger(typeof(Image), NamingTypeBinding(), type.ToString(),
                    Set(Image.SourceProperty, ImageSource.FromFile(NamingImages[type - 1]))));
            }

            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 140d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 20d,
                Margin = new Thickness(4d, 0d, 0d, 0d),
                IsVisible = false
            };
            for (int type = 1; type <= 4; type++)
            {
                namingLayout.Triggers.Add(Trigger(typeof(RelativeLayout), NamingTypeBinding(), type.ToString(),
                    Set(VisualElement.IsVisibleProperty, true)));
            }
            namingLayout.Children.Add(namingGrid, Constraint.Constant(0d), Constraint.Constant(2d));
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add(namingImage);

            // Row
            var rowStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                Margin = new Thickness(0d, 0d, 0d, 4d),
                HeightRequest = 26d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rowStack.Triggers.Add(Trigger(typeof(StackLayout), new Binding("Text", source: username), "",
                Set(VisualElement.IsVisibleProperty, false)));
            rowStack.Triggers.Add(Trigger(typeof(StackLayout), "UserRoleName", "",
                Set(VisualElement.IsVisibleProperty, false)));
            rowStack.Children.Add(messageFrame);
            rowStack.Children.Add(namingLayout);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");

            var tapStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tapStack.GestureRecognizers.Add(tapGestureRecognizer);
            tapStack.Children.Add(rowStack);

            var outerStack = new StackLayout
            {
                Spacing = 0d,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            outerStack.Children.Add(tapStack);

            var outerFrame = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0d),
                CornerRadius = 0f,
                Margin = new Thickness(0d, 0d, 0d, 6d),
                WidthRequest = ByPlatform(446d, -1d),
                MinimumHeightRequest = ByPlatform(50d, -1d),
                Content = outerStack
            };
            Grid.SetRow(outerFrame, 0);
            Grid.SetColumn(outerFrame, 0);

            var rootGrid = new Grid
            {
                ColumnSpacing = 0d,
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };
            rootGrid.Children.Add(outerFrame);

            View = rootGrid;
        }

        /// <summary>
        /// Other platforms get 0, which requests zero width and height rather than the -1 default
        /// the mobile values use.
        /// </summary>
        private static double ByPlatform(double wpf, double mobile)
        {
            // Example: outerFrame gets WidthRequest 446 on WPF and -1 on Android or iOS.
            switch (Device.RuntimePlatform)
            {
                case Device.WPF:
                    return wpf;
                case Device.Android:
                case Device.iOS:
                    return mobile;
                default:
                    return 0d;
            }
        }

        private static Binding NamingTypeBinding()
        {
            // namingFrame, namingImage and namingLayout each get their own Binding from here, so
            // all three switch on Naming_type.
            return new Binding("MessageData.Naming_type", BindingMode.TwoWay);
        }

        /// <summary>
        /// Each trigger compares the bound value to the string, so the value must match as text,
        /// e.g. Vip 3 matches "3".
        /// </summary>
        private static DataTrigger Trigger(Type targetType, string path, string value, params Setter[] setters)
        {
            // The path resolves against the cell's binding context. rowStack calls the overload
            // below to use username as the source.
            return Trigger(targetType, new Binding(path), value, setters);
        }

        private static DataTrigger Trigger(Type targetType, BindingBase binding, string value, params Setter[] setters)
        {
            // DataTrigger setters apply only while the bound value equals Value and revert when it
            // stops matching.
            var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
            foreach (var setter in setters)
                trigger.Setters.Add(setter);
            return trigger;
        }

        private static Setter Set(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }
    }
}
