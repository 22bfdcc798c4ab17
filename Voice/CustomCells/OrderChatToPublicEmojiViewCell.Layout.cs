/*
 * Builds, entirely in code, the visual tree for a chat list row that shows an emoji or GIF
 * message: a header strip of badges and a name above a bubble that holds the image.
 * InitializeComponent assembles the row from CreateHeader and CreateBubble, which build their
 * parts through the static helpers CreateTrigger, CreateBadgeGrid, CreateCornerImage and
 * ForPlatform. Most content comes from bindings on the row's BindingContext, mainly paths under
 * MessageData, and DataTriggers switch images, colors and visibility by matching a bound value
 * against a fixed string. Sizes and the choice of image control depend on Device.RuntimePlatform,
 * with separate values for WPF and for Android/iOS. The five fields keep references to controls
 * created while the tree is built.
 */
using System;
using FFImageLoading.Forms;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    /// <summary>
    ///  绑定回话列表的数据 / 决定回话列表的外观样式
    /// </summary>
    public partial class OrderChatToPublicEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        /// <summary>
        /// These fields are assigned while CreateHeader and CreateBubble run, so they hold values
        /// only after InitializeComponent has built the tree.
        /// </summary>
        private Label RoleName;
        private Label username;
        private Frame chattext;
        private CachedImage gif_m;
        private MyGifImage gif_wpf;


        /// <summary>
        /// Nests the parts as grid, frame, outer stack, then a content stack holding the header
        /// above the bubble, and only at the end sets the finished grid as the cell's View.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(ViewCellWithSelectItemBackgroundColor.SelectedItemBackgroundColorProperty, Color.Transparent);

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
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                CornerRadius = 0,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = ForPlatform(446, -1),
                MinimumHeightRequest = ForPlatform(50, -1)
            };

            var outerStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };

            var contentStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");
            contentStack.GestureRecognizers.Add(tapGesture);

            contentStack.Children.Add(CreateHeader());
            contentStack.Children.Add(CreateBubble());

            outerStack.Children.Add(contentStack);
            outerFrame.Content = outerStack;
            rootGrid.Children.Add(outerFrame, 0, 0);

            View = rootGrid;
        }

        /// <summary>
        /// Lays out left to right the VIP image, gender badge, role badge, status text, name and
        /// naming badge, each with a small right or left margin as spacing.
        /// </summary>
        private View CreateHeader()
        {
            var header = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.Transparent
            };

            // VIP 等级
            var vipImage = new Image
            {
                HeightRequest = 14,
                WidthRequest = 27,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // A value of "0" hides the image; no trigger sets a source for values above 19, so
            // such rows show the image without a picture.
            vipImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Vip", "0", VisualElement.IsVisibleProperty, false));
            // Exactly one level trigger can match at a time, so for Vip 7 only the setter with
            // "V7.png" is active.
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Vip", level.ToString(), Image.SourceProperty, ImageSource.FromFile("V" + level + ".png")));
            }
            header.Children.Add(vipImage);

            // 性别
            var sexFrame = new Frame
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
            // Only "0" and "1" get a background color; any other Sexuality value leaves the frame
            // at its default background.
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));
            var sexStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The default source equals the "0" choice, so values other than "0" and "1" also show
            // this icon.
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
            header.Children.Add(sexFrame);

            // 角色
            var roleGrid = CreateBadgeGrid(14);
            // Starts hidden and becomes visible only while UserRoleName equals the trigger's
            // literal; when the value changes away, the trigger's setter is withdrawn and the grid
            // hides again.
            roleGrid.IsVisible = false;
            roleGrid.Triggers.Add(CreateTrigger(typeof(Grid), "UserRoleName", "管家", VisualElement.IsVisibleProperty, true));
            var roleFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                HeightRequest = 14
            };
            RoleName = new Label
            {
                TextColor = Color.White,
                FontSize = 10,
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // This path, like MessageStatus below, is read straight from the BindingContext rather
            // than from under MessageData.
            RoleName.SetBinding(Label.TextProperty, "UserRoleName");
            roleFrame.Content = RoleName;
            roleGrid.Children.Add(roleFrame, 0, 0);
            header.Children.Add(roleGrid);

            // 消息状态
            var statusGrid = CreateBadgeGrid(14);
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red,
                FontSize = ForPlatform(12, 10)
            };
            statusLabel.SetBinding(Label.TextProperty, "MessageStatus");
            statusGrid.Children.Add(statusLabel, 0, 0);
            header.Children.Add(statusGrid);

            // 用户名
            var nameGrid = CreateBadgeGrid(14);
            username = new Label
            {
                MaxLines = 1,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = ForPlatform(12, 10)
            };
            username.SetBinding(Label.TextProperty, new Binding("MessageData.User_name", stringFormat: "你说"));
            nameGrid.Children.Add(username, 0, 0);
            header.Children.Add(nameGrid);

            header.Children.Add(CreateNamingBadge());

            return header;
        }

        /// <summary>
        /// Maps Naming_type 1 to 4 onto the two parallel arrays by index type - 1; for example,
        /// type 3 picks "#A791F9" and "Naming_Month02.png".
        /// </summary>
        private View CreateNamingBadge()
        {
            string[] namingColors = { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };
            string[] namingIcons = { "Naming_Day02.png", "Naming_Week02.png", "Naming_Month02.png", "Naming_Year02.png" };

            // Hidden unless Naming_type is one of 1 to 4; any other value, including null, keeps
            // the whole badge out of view.
            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 140,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 20,
                Margin = new Thickness(4, 0, 0, 0),
                IsVisible = false
            };
            for (int type = 1; type <= 4; type++)
            {
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "MessageData.Naming_type", type.ToString(), VisualElement.IsVisibleProperty, true, BindingMode.OneWay));
            }

            var namingGrid = new Grid { Margin = new Thickness(4, 0, 0, 0) };
            namingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            namingGrid.RowDefinitions.Add(new RowDefinition { Height = 16 });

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
            for (int type = 1; type <= 4; type++)
            {
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Naming_type", type.ToString(), VisualElement.BackgroundColorProperty, Color.FromHex(namingColors[type - 1]), BindingMode.OneWay));
            }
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
            namingGrid.Children.Add(namingFrame, 0, 0);

            // The grid is placed at x 0, y 2 inside the 20-unit-high layout, which vertically
            // centres its 16-unit row.
            namingLayout.Children.Add(namingGrid,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 2));

            // The label text starts 4 + 6 + 12 = 22 units from the layout's left edge, just past
            // this 20-unit icon.
            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            for (int type = 1; type <= 4; type++)
            {
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Naming_type", type.ToString(), Image.SourceProperty, ImageSource.FromFile(namingIcons[type - 1]), BindingMode.OneWay));
            }
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add(namingIcon);

            return namingLayout;
        }

        /// <summary>
        /// Returns a RelativeLayout with the message frame at the origin and four decorative corner
        /// images positioned from that frame's measured size.
        /// </summary>
        private View CreateBubble()
        {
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
                MinimumWidthRequest = ForPlatform(50, 0)
            };
            // Both colors come from the message; when Pop_back_color is "0", the trigger below
            // sets a fixed color on the frame instead.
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

            // Both image controls are created and bound, but at most one is added to the tree,
            // chosen by platform below.
            gif_m = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            // On mobile the image comes from Content.Gift_extra, while the WPF control reads
            // Content.Link, so the two platforms bind different fields.
            gif_m.SetBinding(CachedImage.SourceProperty, "MessageData.Content.Gift_extra");

            gif_wpf = new MyGifImage
            {
                Aspect = Aspect.AspectFill,
                IsAnimationPlaying = true,
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            gif_wpf.SetBinding(Image.SourceProperty, "MessageData.Content.Link");

            // On platforms other than WPF, iOS and Android, emojiView stays null and the bubble
            // holds an empty stack.
            View emojiView = null;
            if (Device.RuntimePlatform == Device.WPF)
            {
                emojiView = gif_wpf;
            }
            else if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                emojiView = gif_m;
            }
            if (emojiView != null)
            {
                emojiStack.Children.Add(emojiView);
            }

            emojiGrid.Children.Add(emojiStack, 0, 0);
            chattext.Content = emojiGrid;

            // The frame is pinned at (0,0) so the corner constraints can measure positions from
            // its Width and Height alone.
            bubbleLayout.Children.Add(chattext, Constraint.Constant(0), Constraint.Constant(0));

            // 气泡四角装饰
            bubbleLayout.Children.Add(CreateCornerImage(1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            // The right-hand corners sit at x = chattext.Width; for a 100 by 60 frame, corner 3
            // lands at (100, 54), since 60 × 0.9 = 54.
            bubbleLayout.Children.Add(CreateCornerImage(2),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Y * 0));
            // The bottom corners start at 90% of the frame's height, so their 16-unit height runs
            // past the frame's bottom edge.
            bubbleLayout.Children.Add(CreateCornerImage(3),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 1),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));
            bubbleLayout.Children.Add(CreateCornerImage(4),
                Constraint.RelativeToView(chattext, (parent, view) => view.Width * 0),
                Constraint.RelativeToView(chattext, (parent, view) => view.Height * 0.9));

            return bubbleLayout;
        }

        /// <summary>
        /// The index is fixed into the format string, so with Pop_frame 5 and index 3 the URL ends
        /// in "5-3.png".
        /// </summary>
        private static CachedImage CreateCornerImage(int index)
        {
            var corner = new CachedImage
            {
                HeightRequest = 16,
                WidthRequest = 16,
                Aspect = Aspect.AspectFill
            };
            corner.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.Pop_frame", stringFormat: "https://cdn.chatpop.example/voice/image/chatpop/{0}-" + index + ".png"));
            // A Pop_frame of "0" hides the corner instead of letting it request an image for that
            // value.
            corner.Triggers.Add(CreateTrigger(typeof(CachedImage), "MessageData.Pop_frame", "0", VisualElement.IsVisibleProperty, false));
            return corner;
        }

        /// <summary>
        /// HeightRequest is fixed at 14 no matter what rowHeight is passed, and every caller in
        /// this class passes 14.
        /// </summary>
        private static Grid CreateBadgeGrid(double rowHeight)
        {
            var grid = new Grid
            {
                Padding = new Thickness(0),
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
            return grid;
        }

        /// <summary>
        /// Each trigger applies a single setter while the bound value at path matches value; mode
        /// lets callers request OneWay explicitly.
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

        /// <summary>
        /// Picks a size by platform; for example, ForPlatform(12, 10) gives 12 on WPF, 10 on
        /// Android or iOS, and 0 on any other platform unless other is passed.
        /// </summary>
        private static double ForPlatform(double wpf, double mobile, double other = 0d)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.WPF:
                    return wpf;
                // Android falls through to the iOS case, so both mobile platforms share the mobile
                // value.
                case Device.Android:
                case Device.iOS:
                    return mobile;
                default:
                    return other;
            }
        }

    }
}
