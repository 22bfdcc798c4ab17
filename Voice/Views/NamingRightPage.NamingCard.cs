/*
 * Builds, in code, the card shown for each item of the naming-right list. CreateNamingTemplate
 * wraps CreateNamingItem in a DataTemplate, so each card binds its labels, images and triggers to
 * fields of its own item. A card is a header (avatar, nickname, sex/age tag, VIP badge, ID)
 * followed by a bidding section and a holder section, which DataTriggers on naming_status show or
 * hide. The static helpers below build the repeated rows, buttons, triggers and setters, and both
 * bid buttons send their clicks to the page's BtnNaming_Clicked handler. The static colors are
 * shared by the card and the helpers.
 */
namespace Voice.Views
{
    using System;
    using Models;
    using Acr.UserDialogs;
    using FFImageLoading.Forms;
    using FFImageLoading.Transformations;
    using Newtonsoft.Json;
    using Plugins.Toast;
    using Rg.Plugins.Popup.Services;
    using Voice.Services;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class NamingRightPage : ContentPage
    {
        /// <summary>
        /// The colors are static, so each is parsed once and shared by every card and helper.
        /// </summary>
        private static readonly Color DarkTextColor = Color.FromHex("#141418");
        private static readonly Color GreyTextColor = Color.FromHex("#5F5F6B");
        private static readonly Color RedColor = Color.FromHex("#FF2E2E");
        private static readonly Color LightGreyColor = Color.FromHex("#9F9F9F");
        private static readonly Color OrangeColor = Color.FromHex("#F9A342");

        /// <summary>
        /// The DataTemplate keeps a reference to the factory and calls CreateNamingItem each time a
        /// new item view is needed, so no card shares views with another card.
        /// </summary>
        private DataTemplate CreateNamingTemplate()
        {
            return new DataTemplate(CreateNamingItem);
        }

        /// <summary>
        /// Every binding path here is resolved against the view's BindingContext, so each name must
        /// match a property of the list item.
        /// </summary>
        private View CreateNamingItem()
        {
            // Header: avatar with nickname, tags and ID
            var avatar = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
            // All four corners use the same radius of 8, which rounds the 60x60 avatar evenly.
            avatar.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.AllRounded,
                BottomLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                TopLeftCornerSize = 8,
                TopRightCornerSize = 8,
            });

            var nickLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            nickLabel.SetBinding(Label.TextProperty, "naming_nick_name");

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            nameRow.Children.Add(nickLabel);
            // The row has Spacing 0, so the nickname's right margin of 4 is the only gap before
            // the NamingView.
            nameRow.Children.Add(new NamingView());

            // The default source matches the "0" trigger, so a sexuality value other than 0 or 1
            // still shows this icon.
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "sexWIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                Aspect = Aspect.AspectFit,
            };
            // A DataTrigger applies its setters while the bound value matches its Value and
            // reverts them when it stops matching. For example, sexuality 1 switches the icon to
            // sexMIcon.png.
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "0",
                CreateSetter(Image.SourceProperty, (ImageSource)"sexWIcon.png")));
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "1",
                CreateSetter(Image.SourceProperty, (ImageSource)"sexMIcon.png")));

            var ageLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            ageLabel.SetBinding(Label.TextProperty, "age");

            var sexContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };
            sexContent.Children.Add(sexIcon);
            sexContent.Children.Add(ageLabel);

            // A corner radius of 8 on a height of 16 gives the tag fully rounded ends. Only 0 and
            // 1 have background triggers, so any other sexuality value leaves the frame's default
            // background.
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16,
                Content = sexContent,
            };
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "0",
                CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB"))));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "1",
                CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF"))));

            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
            };
            // VIP level 0 hides the badge entirely, and the icon's margin goes with it.
            vipIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), "0",
                CreateSetter(VisualElement.IsVisibleProperty, false)));
            // This adds one trigger per level, 20 in all with the level-0 one. Level 7 becomes
            // "V7.png". A level above 19 matches no trigger, so the badge stays visible with no
            // Source set.
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), level.ToString(),
                    CreateSetter(Image.SourceProperty, (ImageSource)("V" + level + ".png"))));
            }

            var tagRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
            };
            tagRow.Children.Add(sexFrame);
            tagRow.Children.Add(vipIcon);

            var idCaption = new Label
            {
                Text = "ID:",
                TextColor = GreyTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
            };
            var idLabel = new Label
            {
                TextColor = GreyTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
            };
            idLabel.SetBinding(Label.TextProperty, "naming_user_id");

            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
            };
            idRow.Children.Add(idCaption);
            idRow.Children.Add(idLabel);

            var infoColumn = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            infoColumn.Children.Add(nameRow);
            infoColumn.Children.Add(tagRow);
            infoColumn.Children.Add(idRow);

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };
            header.Children.Add(avatar);
            header.Children.Add(infoColumn);

            // Bidding section, shown while the auction is open
            var biddingSection = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(64, 10, 0, 0),
                IsVisible = false,
            };
            // The section starts hidden, and either trigger makes it visible, so it shows for
            // naming_status 0 or -2. A status such as 1 matches neither this section nor the
            // holder section, which leaves only the header.
            biddingSection.Triggers.Add(CreateTrigger(typeof(StackLayout), new Binding("naming_status", BindingMode.OneWay), "0",
                CreateSetter(VisualElement.IsVisibleProperty, true)));
            biddingSection.Triggers.Add(CreateTrigger(typeof(StackLayout), new Binding("naming_status", BindingMode.OneWay), "-2",
                CreateSetter(VisualElement.IsVisibleProperty, true)));

            var leadLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 20,
            };
            // The string format puts the bidder's nickname after the fixed caption. A null
            // nickname leaves only the caption.
            leadLabel.SetBinding(Label.TextProperty, new Binding("lead_user_nick_name", stringFormat: "目前出价者： {0}"));
            biddingSection.Children.Add(leadLabel);
            // The same view can't have two parents, so each section gets its own end-time row from
            // a fresh call.
            biddingSection.Children.Add(CreateEndTimeRow());

            // The initial text equals the "0" trigger's text, so an anonymous value other than 0
            // or 1 keeps it.
            var anonymousButton = CreateAnonymousButton("我要匿名");
            anonymousButton.Triggers.Add(CreateTrigger(typeof(Button), new Binding("anonymous", BindingMode.OneWay), "0",
                CreateSetter(Button.TextProperty, "我要匿名")));
            anonymousButton.Triggers.Add(CreateTrigger(typeof(Button), new Binding("anonymous", BindingMode.OneWay), "1",
                CreateSetter(Button.TextProperty, "已经匿名")));

            // This section is visible only under status 0 or -2, and both have a bid trigger. So
            // whenever this button can be seen, it has the white, red-bordered style rather than
            // the orange default.
            var bidButton = CreateBidButton();
            bidButton.Triggers.Add(CreateBidTrigger("0"));
            bidButton.Triggers.Add(CreateBidTrigger("-2"));

            var biddingActions = CreateActionRow();
            biddingActions.Children.Add(anonymousButton);
            biddingActions.Children.Add(bidButton);
            biddingSection.Children.Add(biddingActions);

            // Holder section, shown once the naming right is held
            var holderSection = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(64, 10, 0, 0),
                IsVisible = false,
            };
            // Only status 2 shows this section. That value differs from the bidding section's 0
            // and -2, so the two sections are never visible together.
            holderSection.Triggers.Add(CreateTrigger(typeof(StackLayout), new Binding("naming_status", BindingMode.OneWay), "2",
                CreateSetter(VisualElement.IsVisibleProperty, true)));
            holderSection.Children.Add(CreateEndTimeRow());

            // The text starts empty. The "0" trigger hides the button and the "1" trigger sets its
            // text, so any other anonymous value leaves a visible button with no text.
            var holderAnonymousButton = CreateAnonymousButton("");
            holderAnonymousButton.Triggers.Add(CreateTrigger(typeof(Button), new Binding("anonymous", BindingMode.OneWay), "0",
                CreateSetter(VisualElement.IsVisibleProperty, false),
                CreateSetter(Button.TextProperty, "我要匿名")));
            holderAnonymousButton.Triggers.Add(CreateTrigger(typeof(Button), new Binding("anonymous", BindingMode.OneWay), "1",
                CreateSetter(Button.TextProperty, "已经匿名")));

            var btnNaming = CreateBidButton();
            btnNaming.StyleId = "btnNaming";
            // This section is visible only under status 2, so this "0" trigger can't match while
            // the button is on screen. The button therefore shows the orange default style.
            btnNaming.Triggers.Add(CreateBidTrigger("0"));

            var holderActions = CreateActionRow();
            holderActions.Children.Add(holderAnonymousButton);
            holderActions.Children.Add(btnNaming);
            holderSection.Children.Add(holderActions);

            var content = new StackLayout
            {
                Spacing = 0,
            };
            content.Children.Add(header);
            content.Children.Add(biddingSection);
            content.Children.Add(holderSection);

            // The bottom padding is 0 because the action rows carry their own top margin. The top
            // margin of 10 separates consecutive cards.
            return new Frame
            {
                HasShadow = false,
                Padding = new Thickness(10, 10, 10, 0),
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                CornerRadius = 10,
                Content = content,
            };
        }

        /// <summary>
        /// Builds a caption and a red label bound to end_time_value. Both sections call this to get
        /// their own copy.
        /// </summary>
        private static StackLayout CreateEndTimeRow()
        {
            var caption = new Label
            {
                Text = "距冠名结束时间：",
                TextColor = DarkTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 20,
            };
            var endTime = new Label
            {
                TextColor = RedColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 20,
            };
            endTime.SetBinding(Label.TextProperty, "end_time_value");

            var row = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };
            row.Children.Add(caption);
            row.Children.Add(endTime);
            return row;
        }

        /// <summary>
        /// EndAndExpand pushes the buttons to the right edge of the section.
        /// </summary>
        private static StackLayout CreateActionRow()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 24,
                Margin = new Thickness(0, 14, 0, 0),
            };
        }

        /// <summary>
        /// A corner radius of 12 on a height of 24 gives a pill shape. The right margin of 6
        /// separates this button from the bid button that follows it.
        /// </summary>
        private static Button CreateAnonymousButton(string text)
        {
            return new Button
            {
                Text = text,
                FontSize = 12,
                TextColor = LightGreyColor,
                BorderWidth = 1,
                BorderColor = LightGreyColor,
                Padding = new Thickness(0),
                HeightRequest = 24,
                CornerRadius = 12,
                WidthRequest = 70,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 6, 0),
            };
        }

        private Button CreateBidButton()
        {
            var button = new Button
            {
                Text = "立即竞价",
                FontSize = 12,
                TextColor = Color.White,
                BorderWidth = 1,
                BorderColor = OrangeColor,
                Padding = new Thickness(0),
                HeightRequest = 24,
                CornerRadius = 12,
                WidthRequest = 70,
                BackgroundColor = OrangeColor,
            };
            // Each card's bid buttons subscribe to the same page handler, which can tell which
            // button raised the event from its sender.
            button.Clicked += BtnNaming_Clicked;
            // The path "." binds the whole BindingContext, so CommandParameter holds the card's
            // item itself rather than one of its fields.
            button.SetBinding(Button.CommandParameterProperty, ".");
            return button;
        }

        /// <summary>
        /// Restyles a bid button for one naming_status value. The four setters change the text,
        /// text color, border and background together, turning the orange filled button into a
        /// white one with red text and a red border.
        /// </summary>
        private static DataTrigger CreateBidTrigger(string status)
        {
            return CreateTrigger(typeof(Button), new Binding("naming_status", BindingMode.OneWay), status,
                CreateSetter(Button.TextProperty, "我要出价"),
                CreateSetter(Button.TextColorProperty, RedColor),
                CreateSetter(Button.BorderColorProperty, RedColor),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.White));
        }

        /// <summary>
        /// The targetType must match the type of the element the trigger is added to. The value is
        /// compared with the bound value, so callers pass status and flag values as strings.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, string value, params Setter[] setters)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = binding,
                Value = value,
            };
            // The setters are added in the order given, and all of them apply together when the
            // trigger matches.
            foreach (var setter in setters)
            {
                trigger.Setters.Add(setter);
            }
            return trigger;
        }

        /// <summary>
        /// The setter has no TargetName, so it changes the property on the element that owns its
        /// trigger.
        /// </summary>
        private static Setter CreateSetter(BindableProperty property, object value)
        {
            return new Setter
            {
                Property = property,
                Value = value,
            };
        }
    }
}
