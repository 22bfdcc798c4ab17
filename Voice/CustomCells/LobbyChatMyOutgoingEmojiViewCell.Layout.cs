/*
 * Builds the visual tree for a list cell that shows an outgoing emoji message, entirely in code. A
 * header row of badges sits above a bubble that holds the emoji image and four corner decorations.
 * Nearly every value is bound to the cell's binding context, and DataTriggers swap images, colors
 * and visibility according to string values.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    public partial class LobbyChatMyOutgoingEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        private Label RoleName;
        private Frame chattext;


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
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                WidthRequest = ByPlatform(
                    OnPlatformValue(446d, Device.WPF),
                    OnPlatformValue(-1d, Device.Android),
                    OnPlatformValue(-1d, Device.iOS)),
                MinimumHeightRequest = ByPlatform(
                    OnPlatformValue(50d, Device.WPF),
                    OnPlatformValue(-1d, Device.Android),
                    OnPlatformValue(-1d, Device.iOS))
            };

            var contentStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };

            var messageStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");
            messageStack.GestureRecognizers.Add(tapGesture);

            #region 用户信息
            var headerStack = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 4)
            };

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

            var genderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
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
            var genderIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 9,
                HeightRequest = 9,
                Aspect = Aspect.AspectFit
            };
            genderIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            genderIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            genderStack.Children.Add(genderIcon);
            genderFrame.Content = genderStack;
            headerStack.Children.Add(genderFrame);

            var roleFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16,
                IsVisible = false
            };
            roleFrame.SetBinding(VisualElement.BackgroundColorProperty, "UserRoleBackgroundColor");
            roleFrame.Triggers.Add(CreateTrigger(typeof(Frame), "UserRoleName", "主持", VisualElement.IsVisibleProperty, true));
            RoleName = new Label
            {
                TextColor = Color.White,
                FontSize = 11,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            RoleName.SetBinding(Label.TextProperty, "ToUserRoleName");
            roleFrame.Content = RoleName;
            headerStack.Children.Add(roleFrame);

            var statusGrid = CreateCaptionGrid();
            var statusLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red,
                FontSize = ByPlatform(
                    OnPlatformValue(10d, Device.iOS, Device.Android),
                    OnPlatformValue(12d, Device.WPF))
            };
            statusLabel.SetBinding(Label.TextProperty, "MessageStatus");
            statusGrid.Children.Add(statusLabel, 0, 0);
            headerStack.Children.Add(statusGrid);

            var whisperGrid = CreateCaptionGrid();
            var whisperLabel = new Label
            {
                MaxLines = 1,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = ByPlatform(
                    OnPlatformValue(10d, Device.iOS, Device.Android),
                    OnPlatformValue(12d, Device.WPF))
            };
            whisperLabel.SetBinding(Label.TextProperty, new Binding("MessageData.To_user_name", stringFormat: "您对 {0} 悄悄的说"));
            whisperGrid.Children.Add(whisperLabel, 0, 0);
            headerStack.Children.Add(whisperGrid);

            var titleLayout = new RelativeLayout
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
                titleLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "MessageData.Naming_type", namingType.ToString(), VisualElement.IsVisibleProperty, true, BindingMode.TwoWay));
            }

            var titleGrid = new Grid { Margin = new Thickness(4, 0, 0, 0) };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16) });
            var titleFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            string[] titleColors = { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };
            for (int i = 0; i < titleColors.Length; i++)
            {
                titleFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", (i + 1).ToString(), VisualElement.BackgroundColorProperty, Color.FromHex(titleColors[i]), BindingMode.TwoWay));
            }
            var titleLabel = new Label
            {
                Padding = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "MessageData.Naming");
            titleFrame.Content = titleLabel;
            titleGrid.Children.Add(titleFrame, 0, 0);
            titleLayout.Children.Add(titleGrid, Constraint.Constant(0), Constraint.Constant(2));

            var titleIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            string[] titleIcons = { "Naming_Day02.png", "Naming_Week02.png", "Naming_Month02.png", "Naming_Year02.png" };
            for (int i = 0; i < titleIcons.Length; i++)
            {
                titleIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", (i + 1).ToString(), Image.SourceProperty, ImageSource.FromFile(titleIcons[i]), BindingMode.TwoWay));
            }
            ((System.Collections.Generic.ICollection<View>)titleLayout.Children).Add(titleIcon);
            headerStack.Children.Add(titleLayout);
            #endregion

            messageStack.Children.Add(headerStack);

            #region 表情气泡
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
                MinimumWidthRequest = ByPlatform(OnPlatformValue(36d, Device.WPF))
            };
            chattext.SetBinding(VisualElement.BackgroundColorProperty, "MessageData.Pop_back_color");
            chattext.SetBinding(Frame.BorderColorProperty, "MessageData.Pop_border_color");
            chattext.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Pop_back_color", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#26989dfa")));

            var emojiGrid = new Grid { VerticalOptions = LayoutOptions.Center };
            emojiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            emojiGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var emojiStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };

            var mobileEmoji = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(6, 0, 6, 0),
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            mobileEmoji.SetBinding(CachedImage.SourceProperty, "MessageData.Content.Link");
            var desktopEmoji = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 50,
                Margin = new Thickness(6, 0, 6, 0),
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            desktopEmoji.SetBinding(Image.SourceProperty, "MessageData.Content.Link");
            var emojiByPlatform = new OnPlatform<Xamarin.Forms.View>();
            emojiByPlatform.Platforms.Add(OnPlatformValue(mobileEmoji, Device.iOS, Device.Android));
            emojiByPlatform.Platforms.Add(OnPlatformValue(desktopEmoji, Device.WPF));
            emojiStack.Children.Add((Xamarin.Forms.View)emojiByPlatform);

            emojiGrid.Children.Add(emojiStack, 0, 0);
            chattext.Content = emojiGrid;
            bubbleLayout.Children.Add(chattext, Constraint.Constant(0), Constraint.Constant(0));

            bubbleLayout.Children.Add(CreatePopCorner(1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreatePopCorner(2),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            bubbleLayout.Children.Add(CreatePopCorner(3),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));
            bubbleLayout.Children.Add(CreatePopCorner(4),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));
            #endregion

            messageStack.Children.Add(bubbleLayout);
            contentStack.Children.Add(messageStack);
            outerFrame.Content = contentStack;
            rootGrid.Children.Add(outerFrame, 0, 0);

            View = rootGrid;
        }

        /// <summary>
        /// The fixed 14-unit row keeps the status and whisper captions level with the 14-high VIP
        /// and gender badges.
        /// </summary>
        private static Grid CreateCaptionGrid()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0),
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(14) });
            return grid;
        }

        /// <summary>
        /// The corner number goes into the image name, so a Pop_frame of 7 with corner 3 gives
        /// "7-3.png". The image is hidden when Pop_frame is "0".
        /// </summary>
        private static CachedImage CreatePopCorner(int corner)
        {
            var image = new CachedImage
            {
                HeightRequest = 16,
                WidthRequest = 16,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Pop_frame", stringFormat: "https://res.chatpop.example/voice/image/chatpop/{0}-" + corner + ".png"));
            image.Triggers.Add(CreateTrigger(typeof(CachedImage), "MessageData.Pop_frame", "0", VisualElement.IsVisibleProperty, false));
            return image;
        }

        /// <summary>
        /// The bound value is compared to the string, and the setter applies only while the two
        /// match.
        /// </summary>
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

        private static On OnPlatformValue(object value, params string[] platforms)
        {
            return new On { Platform = new List<string>(platforms), Value = value };
        }

        /// <summary>
        /// The conversion to double picks the entry for the current platform; an unlisted platform
        /// gets OnPlatform's default.
        /// </summary>
        private static double ByPlatform(params On[] values)
        {
            var onPlatform = new OnPlatform<double>();
            foreach (var value in values)
            {
                onPlatform.Platforms.Add(value);
            }
            return onPlatform;
        }
    }
}
