/*
 * Builds, in code, the view tree for one card of a naming-bid list on NamingRightPage.
 * CreateNamingItemTemplate wraps LoadNamingItem in a DataTemplate, so whatever control uses the
 * template gets a new card per item, with that item as the card's BindingContext. Every changing
 * value comes from a binding to a property path on the item, such as naming_status, vip_level,
 * naming_type, anonymous or end_time_value. Looks that depend on state are switched by
 * DataTriggers that CreateTrigger builds. Taps on the whole card and on the bid button each pass
 * the bound item to a separate handler.
 */
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class NamingRightPage : ContentPage
    {
        /// <summary>
        /// The factory overload of DataTemplate runs LoadNamingItem each time content is created,
        /// so every item gets its own card and no view instance is shared between items.
        /// </summary>
        private DataTemplate CreateNamingItemTemplate()
        {
            return new DataTemplate(LoadNamingItem);
        }

        /// <summary>
        /// Builds a DataTrigger on targetType that watches the binding path with the given mode and
        /// applies all the given setters while the bound value matches value.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, string path, string value, BindingMode mode, params Setter[] setters)
        {
            // Value is passed as a string such as "0" and compared with the value found at path on
            // the element's BindingContext. While they match, the setters apply; when they stop
            // matching, the properties go back to the values set in each element's initializer.
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            // Setters are added in the order given; with no setters the trigger is still returned
            // but changes nothing.
            foreach (var setter in setters)
            {
                trigger.Setters.Add(setter);
            }
            return trigger;
        }

        /// <summary>
        /// Nests everything as Frame &gt; card StackLayout &gt; header row and body row, and
        /// returns the outer Frame as the template root. Widths add up inside the 616 card: avatar
        /// area 14 + 94 + 16 = 124, plus a 476 info column, gives 600.
        /// </summary>
        private object LoadNamingItem()
        {
            var cardFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(14, 8),
                CornerRadius = 10,
                BorderColor = Color.FromHex("#E7EAF0"),
                BackgroundColor = Color.White,
                HeightRequest = 160,
                WidthRequest = 616
            };
            // naming_status "0" sets the same border colour as the initializer, "1" switches to a
            // purple border, and any other value keeps the initializer colour. For example, status
            // "2" shows the grey border.
            cardFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "0", BindingMode.Default,
                new Setter { Property = Frame.BorderColorProperty, Value = Color.FromHex("#e7eaf0") }));
            cardFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "1", BindingMode.Default,
                new Setter { Property = Frame.BorderColorProperty, Value = Color.FromHex("#BB8FFF") }));

            var cardLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 160,
                WidthRequest = 616
            };
            // This recognizer sits on the inner StackLayout, not the Frame, so taps anywhere on
            // the card's content reach TapGestureRecognizer_Tapped.
            var cardTap = new TapGestureRecognizer();
            cardTap.Tapped += TapGestureRecognizer_Tapped;
            // Binding "." binds to the BindingContext itself, so the handler receives the whole
            // item as CommandParameter, not one of its properties.
            cardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            cardLayout.GestureRecognizers.Add(cardTap);

            // Status header
            var headerLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 4, 0, 4)
            };
            // The image starts hidden, and nothing in this method changes its IsVisible.
            headerLayout.Children.Add(new Image
            {
                Source = "Assets/Wallet_biaoqian.png",
                IsVisible = false,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            });
            headerLayout.Children.Add(new BoxView
            {
                WidthRequest = 4,
                HeightRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                Margin = new Thickness(0, 0, 0, 0)
            });
            // The initializer text is the same as the status "0" text. So status "1", which has no
            // label trigger, still shows that text, while status "2" changes both the text and the
            // colour.
            var statusLabel = new Label
            {
                Text = "竞价中",
                Margin = new Thickness(6, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#141418"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            statusLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "0", BindingMode.Default,
                new Setter { Property = Label.TextProperty, Value = "竞价中" }));
            statusLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "2", BindingMode.Default,
                new Setter { Property = Label.TextProperty, Value = "冠名生效中" },
                new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#BC63FF") }));
            headerLayout.Children.Add(statusLabel);
            cardLayout.Children.Add(headerLayout);

            var bodyLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 616
            };

            // Avatar with head frame
            var avatarLayout = new AbsoluteLayout
            {
                WidthRequest = 94,
                HeightRequest = 94,
                Margin = new Thickness(14, 16, 16, 12)
            };
            // The avatar and a decorative frame image share one 94 by 94 AbsoluteLayout so they
            // can overlap.
            var avatarImage = new CachedImage
            {
                HeightRequest = 80,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("avatar_url"));
            // CornerRadius 40 is half of the 80 px size, and IsClippedToBounds crops the avatar
            // image to a circle.
            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 80,
                WidthRequest = 80,
                CornerRadius = 40,
                Content = avatarImage
            };
            // PositionProportional makes x and y proportional and keeps width and height absolute.
            // A 0.5 position centres the 80 px avatar in the 94 px layout: (94 - 80) * 0.5 = 7 px
            // from each edge.
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 80, 80));
            avatarLayout.Children.Add(avatarFrame);

            // Added after the avatar frame, so it is drawn on top of it. At 94 px it extends 7 px
            // past the circular avatar on each side.
            var headFrameImage = new CachedImage
            {
                StyleId = "imgHeadFrame",
                WidthRequest = 94,
                HeightRequest = 94,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill
            };
            // With width equal to the layout's 94, the 0.5 proportional position works out to an
            // offset of (94 - 94) * 0.5 = 0.
            AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 94, 94));
            AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
            headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("head_frame"));
            var headFrameTrigger = new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
                Value = "0"
            };
            headFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            headFrameImage.Triggers.Add(headFrameTrigger);
            avatarLayout.Children.Add(headFrameImage);
            bodyLayout.Children.Add(avatarLayout);

            // HeightRequest 80 matches the avatar's height. The 20 px name row, the ID row, the
            // bidder line and the bottom row all stack inside it.
            var infoLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 16, 0, 0),
                WidthRequest = 476,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 80
            };

            // Nickname, VIP level and naming period
            var nameLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                WidthRequest = 476
            };
            // Shows naming_nick_name as given, bold at 16, first in the name row.
            var nickNameLabel = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center
            };
            nickNameLabel.SetBinding(Label.TextProperty, new Binding("naming_nick_name"));
            nameLayout.Children.Add(nickNameLabel);

            var vipImage = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(4, 0, 0, 0)
            };
            // vip_level "0" hides the badge. Values 1 to 19 each pick an image in the loop below.
            // Any other value leaves the image visible but with no source, so it shows nothing.
            vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", "0", BindingMode.Default,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            // Adds one trigger per level, 19 in all. For example, level 7 gives value "7" and
            // source "Assets/V7.png". The ImageSource for each level is created once here, when
            // the card is built.
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", level.ToString(), BindingMode.Default,
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/V" + level + ".png") }));
            }
            nameLayout.Children.Add(vipImage);

            // A RelativeLayout lets the coloured badge frame and the type icon overlap at the same
            // origin.
            var namingTypeLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 22,
                Margin = new Thickness(10, 0, 0, 0)
            };
            // The 26 px left margin keeps the text clear of the 20 px type icon, which is placed
            // over the left end of the badge.
            var namingLabel = new Label
            {
                Margin = new Thickness(26, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            namingLabel.SetBinding(Label.TextProperty, new Binding("naming"));
            var namingTypeFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16,
                Content = namingLabel
            };
            // naming_type "1" to "4" each set one badge colour. Any other value leaves the Frame's
            // default background, with no colour set here.
            namingTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "1", BindingMode.TwoWay,
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#5BAAFA") }));
            namingTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "2", BindingMode.TwoWay,
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F98FD9") }));
            namingTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "3", BindingMode.TwoWay,
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#A791F9") }));
            namingTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "4", BindingMode.TwoWay,
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F8C835") }));
            // parent.X * 0 and parent.Y * 0 always give 0, so the badge frame sits at the layout's
            // top-left corner.
            namingTypeLayout.Children.Add(namingTypeFrame,
                Constraint.RelativeToParent(parent => parent.X * 0),
                Constraint.RelativeToParent(parent => parent.Y * 0));

            var namingTypeImage = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // The same four naming_type values pick the Day, Week, Month or Year icon named in the
            // file paths. Other values leave the icon empty.
            namingTypeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "1", BindingMode.TwoWay,
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Day02.png") }));
            namingTypeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "2", BindingMode.TwoWay,
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Week02.png") }));
            namingTypeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "3", BindingMode.TwoWay,
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Month02.png") }));
            namingTypeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "4", BindingMode.TwoWay,
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Year02.png") }));
            // Casting null selects the overload that takes constraints, and passing none leaves
            // the icon at the origin. Because it is added after the badge frame, it is drawn on
            // top of the badge's left end.
            namingTypeLayout.Children.Add(namingTypeImage, (Constraint)null);
            nameLayout.Children.Add(namingTypeLayout);
            infoLayout.Children.Add(nameLayout);

            // User ID
            var idLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 6, 0, 0)
            };
            idLayout.Children.Add(new Label
            {
                Text = "ID:",
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            var userIdLabel = new Label
            {
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The ID value comes from naming_user_id and follows the fixed "ID:" label with no
            // spacing between them.
            userIdLabel.SetBinding(Label.TextProperty, new Binding("naming_user_id"));
            idLayout.Children.Add(userIdLabel);
            infoLayout.Children.Add(idLayout);

            // Current bidder
            var bidderLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#333333"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Splits the bidder line into a fixed prefix span and a bound span. Only the name part
            // follows lead_user_nick_name, while the prefix stays fixed.
            var bidderText = new FormattedString();
            bidderText.Spans.Add(new Span { Text = "目前出价者：" });
            var bidderNameSpan = new Span();
            bidderNameSpan.SetBinding(Span.TextProperty, new Binding("lead_user_nick_name"));
            bidderText.Spans.Add(bidderNameSpan);
            bidderLabel.FormattedText = bidderText;
            // Hidden only when naming_status is "2"; every other status shows the bidder line.
            bidderLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "2", BindingMode.TwoWay,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            infoLayout.Children.Add(bidderLabel);

            // Remaining time and actions
            var bottomLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            var timeLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 6, 0, 0)
            };
            var timeTitleLabel = new Label
            {
                Text = "竞价剩余时间：",
                TextColor = Color.FromHex("#333333"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Status "0" sets the same text as the initializer, and status "2" swaps in a
            // different caption. Status "1" keeps the initializer text.
            timeTitleLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "0", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "竞价剩余时间：" }));
            timeTitleLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "2", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "距冠名结束时间：" }));
            timeLayout.Children.Add(timeTitleLabel);
            var endTimeLabel = new Label
            {
                Margin = new Thickness(6, 0, 0, 0),
                TextColor = Color.FromHex("#E2442B"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Shows end_time_value exactly as the item supplies it, with no converter or format
            // string. Any countdown text must already be in that property.
            endTimeLabel.SetBinding(Label.TextProperty, new Binding("end_time_value"));
            timeLayout.Children.Add(endTimeLabel);
            bottomLayout.Children.Add(timeLayout);

            // EndAndExpand takes the spare width in the horizontal bottom row, so the anonymous
            // toggle and bid button sit at the right end.
            var actionLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                Orientation = StackOrientation.Horizontal
            };

            var anonymousLabel = new Label
            {
                Text = "开启匿名",
                FontSize = 14,
                TextColor = Color.FromHex("#B3A1F9"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // anonymous "0" repeats the initializer text and colour, and "1" only changes the
            // text. The text colour stays #B3A1F9 in both states, while the frame triggers below
            // turn the border grey for "1".
            anonymousLabel.Triggers.Add(CreateTrigger(typeof(Label), "anonymous", "0", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "开启匿名" },
                new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#b3a1f9") }));
            anonymousLabel.Triggers.Add(CreateTrigger(typeof(Label), "anonymous", "1", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "已经匿名" }));
            var anonymousFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.FromHex("#B3A1F9"),
                HeightRequest = 30,
                WidthRequest = 80,
                CornerRadius = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = anonymousLabel
            };
            anonymousFrame.Triggers.Add(CreateTrigger(typeof(Frame), "anonymous", "0", BindingMode.TwoWay,
                new Setter { Property = Frame.BorderColorProperty, Value = Color.FromHex("#b3a1f9") }));
            anonymousFrame.Triggers.Add(CreateTrigger(typeof(Frame), "anonymous", "1", BindingMode.TwoWay,
                new Setter { Property = Frame.BorderColorProperty, Value = Color.FromHex("#9F9F9F") }));
            actionLayout.Children.Add(anonymousFrame);

            // The bid button stacks a background image and a centred label in one 80 by 30
            // AbsoluteLayout.
            var bidButtonLayout = new AbsoluteLayout
            {
                HeightRequest = 30,
                WidthRequest = 80
            };
            var bidButtonImage = new Image
            {
                Source = "Assets/Naming_btn.png",
                HeightRequest = 30,
                WidthRequest = 80,
                Aspect = Aspect.AspectFill
            };
            // With no proportional flags, the bounds are absolute pixels: 80 by 30 at 0,0, so the
            // image covers the whole layout.
            AbsoluteLayout.SetLayoutFlags(bidButtonImage, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(bidButtonImage, new Rectangle(0, 0, 80, 30));
            bidButtonLayout.Children.Add(bidButtonImage);

            var bidButtonLabel = new Label
            {
                Text = "继续冠名",
                FontSize = 14,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // With All flags, (0.5, 0.5, 1, 1) makes the label box as big as the layout. Its
            // Center options then centre the text inside the 80 by 30 area.
            AbsoluteLayout.SetLayoutBounds(bidButtonLabel, new Rectangle(0.5, 0.5, 1, 1));
            AbsoluteLayout.SetLayoutFlags(bidButtonLabel, AbsoluteLayoutFlags.All);
            // Status "0" and "2" each set their own caption. Any other status, such as "1", keeps
            // the initializer caption.
            bidButtonLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "0", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "我要出价" },
                new Setter { Property = Label.TextColorProperty, Value = Color.White }));
            bidButtonLabel.Triggers.Add(CreateTrigger(typeof(Label), "naming_status", "2", BindingMode.TwoWay,
                new Setter { Property = Label.TextProperty, Value = "继续竞价" },
                new Setter { Property = Label.TextColorProperty, Value = Color.White }));
            bidButtonLayout.Children.Add(bidButtonLabel);

            var bidButtonFrame = new Frame
            {
                HasShadow = false,
                HeightRequest = 30,
                WidthRequest = 80,
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = bidButtonLayout
            };
            // NamingSelect_Tapped receives the whole item through the "." binding, like the
            // card-level tap.
            var bidTap = new TapGestureRecognizer();
            bidTap.Tapped += NamingSelect_Tapped;
            bidTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            bidButtonFrame.GestureRecognizers.Add(bidTap);
            // IsVisible is already true by default. These triggers set true for "0" and "2", and
            // nothing here hides the button for other statuses, so it shows for every status.
            bidButtonFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "0", BindingMode.TwoWay,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
            bidButtonFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "2", BindingMode.TwoWay,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
            actionLayout.Children.Add(bidButtonFrame);

            bottomLayout.Children.Add(actionLayout);
            infoLayout.Children.Add(bottomLayout);
            bodyLayout.Children.Add(infoLayout);
            cardLayout.Children.Add(bodyLayout);
            // The Frame gets its content only after the whole tree is built, and is returned as
            // the template's root view.
            cardFrame.Content = cardLayout;
            return cardFrame;
        }
    }
}
