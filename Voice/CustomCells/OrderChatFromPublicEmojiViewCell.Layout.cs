/*
 * Builds a chat cell: status badges above a bubble that holds a platform-chosen GIF, framed by
 * four bound corner images.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.CustomCells
{
    public partial class OrderChatFromPublicEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        private Label RoleName;
        private Frame chattext;
        private CachedImage gif_m;
        private MyGifImage gif_wpf;

        /// <summary>
        /// Each registered name also becomes the element's StyleId where none is set.
        /// </summary>
        private void InitializeComponent()
        {
            DataTrigger CreateDataTrigger(Type targetType, string path, object value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding(path, mode),
                    Value = value
                };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }

            On CreateOn(object value, params string[] platforms)
            {
                return new On { Platform = new List<string>(platforms), Value = value };
            }

            RoleName = new Label();
            chattext = new Frame();
            gif_m = new CachedImage();
            gif_wpf = new MyGifImage();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void RegisterName(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            RegisterName("RoleName", RoleName);
            RegisterName("chattext", chattext);
            RegisterName("gif_m", gif_m);
            RegisterName("gif_wpf", gif_wpf);

            SetValue(ViewCellWithSelectItemBackgroundColor.SelectedItemBackgroundColorProperty, Color.Transparent);

            var rootGrid = new Grid
            {
                ColumnSpacing = 0d,
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var outerFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0f,
                Margin = new Thickness(0d, 0d, 0d, 0d),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(outerFrame, 0);
            Grid.SetColumn(outerFrame, 0);

            var outerWidthRequest = new OnPlatform<double>();
            outerWidthRequest.Platforms.Add(CreateOn("446", "WPF"));
            outerWidthRequest.Platforms.Add(CreateOn("-1", "Android"));
            outerWidthRequest.Platforms.Add(CreateOn("-1", "iOS"));
            outerFrame.WidthRequest = (double)outerWidthRequest;

            var outerMinimumHeightRequest = new OnPlatform<double>();
            outerMinimumHeightRequest.Platforms.Add(CreateOn("50", "WPF"));
            outerMinimumHeightRequest.Platforms.Add(CreateOn("-1", "Android"));
            outerMinimumHeightRequest.Platforms.Add(CreateOn("-1", "iOS"));
            outerFrame.MinimumHeightRequest = (double)outerMinimumHeightRequest;

            var outerStack = new StackLayout
            {
                Spacing = 0d,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var messageStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical,
                Spacing = 2d,
                Margin = new Thickness(0d, 0d, 0d, 6d)
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("MessageData"));
            messageStack.GestureRecognizers.Add(tapGestureRecognizer);

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                Margin = new Thickness(0d, 0d, 0d, 4d),
                BackgroundColor = Color.Transparent
            };

            var vipImage = new Image
            {
                HeightRequest = 14d,
                WidthRequest = 27d,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d)
            };
            vipImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Vip", "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Vip", level.ToString(), Image.SourceProperty, ImageSource.FromFile("V" + level + ".png")));
            }
            headerStack.Children.Add(vipImage);

            var sexualityFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                Margin = new Thickness(0d, 0d, 4d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7f,
                HeightRequest = 14d
            };
            sexualityFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexualityFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexualityStack = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var sexualityImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 9d,
                HeightRequest = 9d,
                Aspect = Aspect.AspectFit
            };
            sexualityImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            sexualityImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            sexualityStack.Children.Add(sexualityImage);
            sexualityFrame.Content = sexualityStack;
            headerStack.Children.Add(sexualityFrame);

            var roleNameGrid = new Grid
            {
                Padding = new Thickness(0d),
                HeightRequest = 14d,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d),
                IsVisible = false
            };
            roleNameGrid.Triggers.Add(CreateDataTrigger(typeof(Grid), "UserRoleName", "管家", VisualElement.IsVisibleProperty, true));
            roleNameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            roleNameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14d) });

            var roleNameFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7f,
                HeightRequest = 14d,
                BackgroundColor = Color.FromHex("#2C9EFF")
            };
            Grid.SetRow(roleNameFrame, 0);
            Grid.SetColumn(roleNameFrame, 0);

            RoleName.SetBinding(Label.TextProperty, new Binding("UserRoleName"));
            RoleName.TextColor = Color.White;
            RoleName.FontSize = 10d;
            RoleName.HeightRequest = 14d;
            RoleName.VerticalOptions = LayoutOptions.Center;
            RoleName.VerticalTextAlignment = TextAlignment.Center;
            roleNameFrame.Content = RoleName;
            roleNameGrid.Children.Add(roleNameFrame);
            headerStack.Children.Add(roleNameGrid);

            var userNameGrid = new Grid
            {
                Padding = new Thickness(0d),
                HeightRequest = 14d,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 4d, 0d)
            };
            userNameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            userNameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14d) });

            var userNameLabel = new Label
            {
                MaxLines = 1,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            userNameLabel.SetBinding(Label.TextProperty, new Binding("MessageData.User_name", stringFormat: "{0}"));
            Grid.SetRow(userNameLabel, 0);
            Grid.SetColumn(userNameLabel, 0);

            var userNameFontSize = new OnPlatform<double>();
            userNameFontSize.Platforms.Add(CreateOn("10", "iOS", "Android"));
            userNameFontSize.Platforms.Add(CreateOn("12", "WPF"));
            userNameLabel.FontSize = (double)userNameFontSize;
            userNameGrid.Children.Add(userNameLabel);
            headerStack.Children.Add(userNameGrid);

            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 140d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 20d,
                Margin = new Thickness(4d, 0d, 0d, 0d),
                IsVisible = false
            };
            for (int namingType = 1; namingType <= 4; namingType++)
            {
                namingLayout.Triggers.Add(CreateDataTrigger(typeof(RelativeLayout), "MessageData.Naming_type", namingType.ToString(), VisualElement.IsVisibleProperty, true, BindingMode.TwoWay));
            }

            var namingGrid = new Grid
            {
                Margin = new Thickness(4d, 0d, 0d, 0d)
            };
            RelativeLayout.SetYConstraint(namingGrid, Constraint.RelativeToParent(parent => 0d * parent.Y + 2d));
            RelativeLayout.SetXConstraint(namingGrid, Constraint.RelativeToParent(parent => 0d * parent.X));
            namingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            namingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16d) });

            var namingFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Padding = new Thickness(6d, 0d),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8f,
                HeightRequest = 16d
            };
            Grid.SetColumn(namingFrame, 0);
            Grid.SetRow(namingFrame, 0);
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));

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
            namingLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Naming"));
            namingFrame.Content = namingLabel;
            namingGrid.Children.Add(namingFrame);
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add(namingGrid);

            var namingImage = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20d,
                WidthRequest = 20d,
                Aspect = Aspect.AspectFit
            };
            namingImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(CreateDataTrigger(typeof(Image), "MessageData.Naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png"), BindingMode.TwoWay));
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add(namingImage);
            headerStack.Children.Add(namingLayout);
            messageStack.Children.Add(headerStack);

            var popLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            chattext.HasShadow = false;
            chattext.Padding = new Thickness(0d, 10d);
            chattext.SetBinding(VisualElement.BackgroundColorProperty, new Binding("MessageData.Pop_back_color"));
            chattext.SetBinding(Frame.BorderColorProperty, new Binding("MessageData.Pop_border_color"));
            chattext.HorizontalOptions = LayoutOptions.Start;
            chattext.VerticalOptions = LayoutOptions.FillAndExpand;
            chattext.Margin = new Thickness(6d, 6d, 10d, 0d);
            chattext.CornerRadius = 4f;
            RelativeLayout.SetXConstraint(chattext, Constraint.Constant(0d));
            RelativeLayout.SetYConstraint(chattext, Constraint.Constant(0d));
            chattext.Triggers.Add(CreateDataTrigger(typeof(Frame), "MessageData.Pop_back_color", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#26989dfa")));

            var chatMinimumWidthRequest = new OnPlatform<double>();
            chatMinimumWidthRequest.Platforms.Add(CreateOn("50", "WPF"));
            chattext.MinimumWidthRequest = (double)chatMinimumWidthRequest;

            var chatGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };
            chatGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            chatGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var gifStack = new StackLayout
            {
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(gifStack, 0);
            Grid.SetColumn(gifStack, 0);

            gif_m.Aspect = Aspect.AspectFill;
            gif_m.HeightRequest = 40d;
            gif_m.WidthRequest = 40d;
            gif_m.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Content.Gift_extra"));
            gif_m.VerticalOptions = LayoutOptions.Start;
            gif_m.HorizontalOptions = LayoutOptions.Start;

            gif_wpf.SetBinding(Image.SourceProperty, new Binding("MessageData.Content.Link"));
            gif_wpf.SetValue(Image.AspectProperty, Aspect.AspectFill);
            gif_wpf.SetValue(Image.IsAnimationPlayingProperty, true);
            gif_wpf.HeightRequest = 50d;
            gif_wpf.WidthRequest = 50d;
            gif_wpf.VerticalOptions = LayoutOptions.Start;
            gif_wpf.HorizontalOptions = LayoutOptions.Start;

            var gifView = new OnPlatform<View>();
            gifView.Platforms.Add(CreateOn(gif_m, "iOS", "Android"));
            gifView.Platforms.Add(CreateOn(gif_wpf, "WPF"));
            gifStack.Children.Add((View)gifView);
            chatGrid.Children.Add(gifStack);
            chattext.Content = chatGrid;
            ((System.Collections.Generic.ICollection<View>)popLayout.Children).Add(chattext);

            Constraint RelativeToChatText(Func<View, double> property, double factor)
            {
                return Constraint.RelativeToView(chattext, (parent, view) => factor * property(view));
            }

            CachedImage CreatePopCorner(int corner, Constraint xConstraint, Constraint yConstraint)
            {
                var cornerImage = new CachedImage();
                RelativeLayout.SetXConstraint(cornerImage, xConstraint);
                RelativeLayout.SetYConstraint(cornerImage, yConstraint);
                cornerImage.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Pop_frame", stringFormat: "https://res.voice-media.example/voice/image/chatpop/{0}-" + corner + ".png"));
                cornerImage.HeightRequest = 16d;
                cornerImage.WidthRequest = 16d;
                cornerImage.Aspect = Aspect.AspectFill;
                cornerImage.Triggers.Add(CreateDataTrigger(typeof(CachedImage), "MessageData.Pop_frame", "0", VisualElement.IsVisibleProperty, false));
                return cornerImage;
            }

            ((System.Collections.Generic.ICollection<View>)popLayout.Children).Add(CreatePopCorner(1, RelativeToChatText(view => view.Width, 0d), RelativeToChatText(view => view.Y, 0d)));
            ((System.Collections.Generic.ICollection<View>)popLayout.Children).Add(CreatePopCorner(2, RelativeToChatText(view => view.Width, 1d), RelativeToChatText(view => view.Y, 0d)));
            ((System.Collections.Generic.ICollection<View>)popLayout.Children).Add(CreatePopCorner(3, RelativeToChatText(view => view.Width, 1d), RelativeToChatText(view => view.Height, 0.9)));
            ((System.Collections.Generic.ICollection<View>)popLayout.Children).Add(CreatePopCorner(4, RelativeToChatText(view => view.Width, 0d), RelativeToChatText(view => view.Height, 0.9)));

            messageStack.Children.Add(popLayout);
            outerStack.Children.Add(messageStack);
            outerFrame.Content = outerStack;
            rootGrid.Children.Add(outerFrame);
            View = rootGrid;
        }
    }
}
