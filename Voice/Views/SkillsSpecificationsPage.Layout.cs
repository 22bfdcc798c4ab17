/*
 * Builds the whole page in code: a hidden top bar, a user header bound to `UserInfoHobby`, two
 * views over the `allHobbys` list, and a bottom action bar laid over the content. Every binding
 * path resolves against the page's BindingContext, so that context must expose `UserInfoHobby` and
 * `allHobbys` before anything shows. Most of the header's look comes from data triggers built by
 * `CreateDataTrigger`: each one watches a single bound field and applies one setter when that
 * field matches a string. Several controls start hidden and are kept in fields, so other members
 * of the partial class can show or hide them after layout.
 */
using System;
using FFImageLoading.Forms;
using PanCardView.Controls;
using PanCardView.EventArgs;
using Voice.Controls;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        /// <summary>
        /// Holds a reference to the page itself, assigned as the first step of
        /// `InitializeComponent`.
        /// </summary>
        private SkillsSpecificationsPage thisPage;
        /// <summary>
        /// The controls from `TopBar` to `btnEdit` are the only views kept in fields; every other
        /// view is a local and can't be reached after `InitializeComponent` returns.
        /// </summary>
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        private Label lbAvatar;
        private CachedImage ibAvatar;
        private Label lbNick;
        private StackLayout slFocus;
        private Button btnAddFocus;
        private StackLayout slHobby;
        private StackLayout slDetail;
        private StackLayout btmbg;
        private Button btnChat;
        private Frame btnOrder;
        private Button btnEdit;

        /// <summary>
        /// Builds the view tree from the inside out and assigns `Content` only at the end, so
        /// nothing is attached to the page until the whole tree exists. It must run before any of
        /// the fields below are used, because each of them is null until then.
        /// </summary>
        private void InitializeComponent ()
        {
            thisPage = this;

            // Both converters are created with a cutoff of 0. The string converter is used again
            // for the title badge's trigger, so a single instance serves both places.
            var ageConverter = new CutoffConverter { Cutoff = 0 };
            var stringConverter = new CutoffStringConverter { Cutoff = 0 };
            // Assigning a new dictionary replaces any resources the page held before. Descendant
            // views can still look up the two converters by these keys.
            Resources = new ResourceDictionary
            {
                { "AgeConverter", ageConverter },
                { "StringConverter", stringConverter }
            };

            // On iOS this pads the content away from the notch and the home indicator.
            SetValue (Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            // Hides the Shell tab bar while this page is shown.
            Shell.SetTabBarIsVisible (this, false);
            Title = "技能资质";
            // Throws if the application resources have no `MainBgColor` entry, or if that entry is
            // not a `Color`.
            BackgroundColor = (Color)Application.Current.Resources["MainBgColor"];

            var moreItem = new ToolbarItem { IconImageSource = "more2.png" };
            moreItem.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add (moreItem);

            // The absolute layout is the root so that the bottom bar, added after `mainLayout`, is
            // drawn on top of it rather than stacked below it.
            var rootLayout = new AbsoluteLayout ();

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The `All` flag with bounds (0,0,1,1) makes the main stack fill the whole root.
            AbsoluteLayout.SetLayoutFlags (mainLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds (mainLayout, new Rectangle (0, 0, 1, 1));

            // Top bar
            TopBar = new Grid { BackgroundColor = Color.White, IsVisible = false };
            // One row 60 high. The star columns split the width 1:6:1, so a 360-wide bar gives 45,
            // 270 and 45.
            TopBar.RowDefinitions.Add (new RowDefinition { Height = new GridLength (60) });
            TopBar.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (6, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

            TopbarBack = new ImageButton
            {
                Source = "backIcon2.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = new Color (0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // The back button is the only top-bar control with a handler.
            TopbarBack.Clicked += TopBarBack;
            Grid.SetRow (TopbarBack, 0);
            Grid.SetColumn (TopbarBack, 0);
            TopBar.Children.Add (TopbarBack);

            TopBarTitle = new Label
            {
                Text = "技能资质",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow (TopBarTitle, 0);
            Grid.SetColumn (TopBarTitle, 1);
            TopBar.Children.Add (TopBarTitle);

            // Kept hidden and given no handler. It only fills the right-hand column so the title
            // stays centred.
            var topBarMore = new ImageButton
            {
                HeightRequest = 60,
                BackgroundColor = Color.Transparent,
                Source = "more2.png",
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            Grid.SetRow (topBarMore, 0);
            Grid.SetColumn (topBarMore, 2);
            TopBar.Children.Add (topBarMore);

            mainLayout.Children.Add (TopBar);

            // User header
            var headerLayout = new StackLayout { Spacing = 0, BackgroundColor = Color.Gray };

            var userLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness (10, 6, 10, 4),
                BackgroundColor = Color.White
            };

            // A hidden label bound to the same avatar URL as the image below.
            lbAvatar = new Label
            {
                IsVisible = false,
                TextColor = Color.FromHex ("#141418"),
                FontSize = 18
            };
            lbAvatar.SetBinding (Label.TextProperty, "UserInfoHobby.avatar_url");
            userLayout.Children.Add (lbAvatar);

            // The frame clips the 60x60 avatar to rounded corners with an 8 radius.
            var avatarFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness (0),
                IsClippedToBounds = true,
                WidthRequest = 60,
                HeightRequest = 60,
                CornerRadius = 8,
                BackgroundColor = Color.FromHex ("#F5F6FA")
            };
            ibAvatar = new CachedImage
            {
                WidthRequest = 60,
                HeightRequest = 60,
                Aspect = Aspect.AspectFill
            };
            // FFImageLoading loads the image from the bound URL.
            ibAvatar.SetBinding (CachedImage.SourceProperty, "UserInfoHobby.avatar_url");
            var avatarTap = new TapGestureRecognizer ();
            avatarTap.Tapped += Avatar_Tapped;
            // The tap handler receives the bound `user_id` through the event args' `Parameter`,
            // which comes from `CommandParameter`.
            avatarTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "UserInfoHobby.user_id");
            ibAvatar.GestureRecognizers.Add (avatarTap);
            avatarFrame.Content = ibAvatar;
            userLayout.Children.Add (avatarFrame);

            var infoLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness (6, 0, 0, 0)
            };

            var nickLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // `MaxLines = 1` keeps long nicknames on one line inside the fixed 20-high row.
            lbNick = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex ("#141418"),
                FontSize = 16,
                MaxLines = 1
            };
            lbNick.SetBinding (Label.TextProperty, "UserInfoHobby.nick_name");
            nickLayout.Children.Add (lbNick);

            // Title badge
            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                IsVisible = false
            };
            // The badge stays hidden unless `naming`, passed through `stringConverter`, yields a
            // value equal to "true". How `naming` maps to that is decided by
            // `CutoffStringConverter`.
            var namingVisibleTrigger = new DataTrigger (typeof (RelativeLayout))
            {
                Binding = new Binding ("UserInfoHobby.naming", converter: stringConverter),
                Value = "true"
            };
            namingVisibleTrigger.Setters.Add (new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            namingLayout.Triggers.Add (namingVisibleTrigger);

            var namingFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness (6, 0),
                Margin = new Thickness (4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Multiplying by zero turns both constraints into constants, so the badge always sits
            // at x 0, y 2 inside the layout, whatever the parent's position.
            RelativeLayout.SetYConstraint (namingFrame, Constraint.RelativeToParent (parent => parent.Y * 0 + 2));
            RelativeLayout.SetXConstraint (namingFrame, Constraint.RelativeToParent (parent => parent.X * 0));
            // Values 1 to 4 of `naming_type` each pick a badge colour. Any other value matches no
            // trigger and leaves the frame's default background.
            namingFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.naming_type", BindingMode.TwoWay, "1", VisualElement.BackgroundColorProperty, Color.FromHex ("#5BAAFA")));
            namingFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.naming_type", BindingMode.TwoWay, "2", VisualElement.BackgroundColorProperty, Color.FromHex ("#F98FD9")));
            namingFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.naming_type", BindingMode.TwoWay, "3", VisualElement.BackgroundColorProperty, Color.FromHex ("#A791F9")));
            namingFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.naming_type", BindingMode.TwoWay, "4", VisualElement.BackgroundColorProperty, Color.FromHex ("#F8C835")));

            var namingLabel = new Label
            {
                Margin = new Thickness (12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The label shows the raw `naming` text; the converter is only used for the visibility
            // test.
            namingLabel.SetBinding (Label.TextProperty, "UserInfoHobby.naming");
            // The cast uses the collection's plain `Add`, so the frame's position comes from the
            // constraints set on it above.
            namingFrame.Content = namingLabel;
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add (namingFrame);

            // The icon has no constraints, so it sits at the layout's origin over the left end of
            // the badge. The label's 12 left margin plus the frame's 6 padding leave room for it.
            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // Uses the same 1 to 4 mapping as the badge colours. Here, a value outside that range
            // leaves the icon with no source.
            namingIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.naming_type", BindingMode.TwoWay, "1", Image.SourceProperty, ImageSource.FromFile ("Naming_Day02.png")));
            namingIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.naming_type", BindingMode.TwoWay, "2", Image.SourceProperty, ImageSource.FromFile ("Naming_Week02.png")));
            namingIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.naming_type", BindingMode.TwoWay, "3", Image.SourceProperty, ImageSource.FromFile ("Naming_Month02.png")));
            namingIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.naming_type", BindingMode.TwoWay, "4", Image.SourceProperty, ImageSource.FromFile ("Naming_Year02.png")));
            ((System.Collections.Generic.ICollection<View>)namingLayout.Children).Add (namingIcon);

            nickLayout.Children.Add (namingLayout);
            infoLayout.Children.Add (nickLayout);

            // `EndAndExpand` pushes this row to the bottom of the info column, below the nickname.
            var detailRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var tagsColumn = new StackLayout { Spacing = 0 };

            var tagsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 20
            };

            // Gender and age
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness (6, 0),
                Margin = new Thickness (0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Value 0 gives a pink badge and 1 gives a blue one. Any other `sexuality` value
            // leaves the frame's default background.
            sexFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.sexuality", BindingMode.Default, "0", VisualElement.BackgroundColorProperty, Color.FromHex ("#FF78CB")));
            sexFrame.Triggers.Add (CreateDataTrigger (typeof (Frame), "UserInfoHobby.sexuality", BindingMode.Default, "1", VisualElement.BackgroundColorProperty, Color.FromHex ("#68CFFF")));

            var sexLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };

            // The default source matches the value-0 image, so with no match, or before data
            // arrives, the female icon shows.
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "sexWIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 11,
                HeightRequest = 11,
                Aspect = Aspect.AspectFit
            };
            sexIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.sexuality", BindingMode.Default, "0", Image.SourceProperty, ImageSource.FromFile ("sexWIcon.png")));
            sexIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.sexuality", BindingMode.Default, "1", Image.SourceProperty, ImageSource.FromFile ("sexMIcon.png")));
            sexLayout.Children.Add (sexIcon);

            var ageLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The age is bound as plain text; the `AgeConverter` resource is not applied here.
            ageLabel.SetBinding (Label.TextProperty, "UserInfoHobby.age");
            sexLayout.Children.Add (ageLabel);

            sexFrame.Content = sexLayout;
            tagsLayout.Children.Add (sexFrame);

            // Membership level
            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness (0, 0, 4, 0)
            };
            // Level 0 hides the icon. Levels 1 to 19 each get their own trigger, for example
            // `vip_level` 7 sets "V7.png". A value outside 0 to 19 matches nothing, so the icon
            // stays visible with no image.
            vipIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.vip_level", BindingMode.Default, "0", VisualElement.IsVisibleProperty, false));
            // Creates 19 triggers on one image; the loop bounds set the highest level that has a
            // picture.
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add (CreateDataTrigger (typeof (Image), "UserInfoHobby.vip_level", BindingMode.Default, level.ToString (), Image.SourceProperty, ImageSource.FromFile ("V" + level + ".png")));
            }
            tagsLayout.Children.Add (vipIcon);

            tagsColumn.Children.Add (tagsLayout);

            var idLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            var idCaption = new Label
            {
                Text = "ID:",
                TextColor = Color.FromHex ("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            idLayout.Children.Add (idCaption);
            var idLabel = new Label
            {
                TextColor = Color.FromHex ("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            idLabel.SetBinding (Label.TextProperty, "UserInfoHobby.user_id");
            idLayout.Children.Add (idLabel);
            tagsColumn.Children.Add (idLayout);

            detailRow.Children.Add (tagsColumn);

            // Follow button
            slFocus = new StackLayout
            {
                HeightRequest = 26,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btnAddFocus = new Button
            {
                Text = "+关注",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                FontSize = 12,
                CornerRadius = 6,
                HeightRequest = 26,
                Padding = new Thickness (0),
                Margin = new Thickness (0, 0, 6, 0),
                TextColor = Color.White,
                WidthRequest = 60,
                BackgroundColor = Color.FromHex ("#9980FA")
            };
            btnAddFocus.Clicked += BtnAddFocus_Clicked;
            // The bound `user_id` is the `CommandParameter` the click handler can read from the
            // sender.
            btnAddFocus.SetBinding (Button.CommandParameterProperty, "UserInfoHobby.user_id");
            slFocus.Children.Add (btnAddFocus);
            detailRow.Children.Add (slFocus);

            infoLayout.Children.Add (detailRow);
            userLayout.Children.Add (infoLayout);
            headerLayout.Children.Add (userLayout);
            mainLayout.Children.Add (headerLayout);

            // Skills
            var skillsLayout = new StackLayout
            {
                Padding = new Thickness (10, 0, 10, 10),
                BackgroundColor = Color.White
            };
            // Sets a width constraint that tracks the parent's width.
            RelativeLayout.SetWidthConstraint (skillsLayout, Constraint.RelativeToParent (parent => parent.Width));

            // Scrolls the hobby list sideways with the scroll bar hidden.
            var hobbyScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            slHobby = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // `slHobby` and `slDetail` both bind to `allHobbys`, giving two views of the same
            // list: a horizontal strip and a vertical detail list.
            slHobby.SetBinding (BindableLayout.ItemsSourceProperty, "allHobbys");
            // `CreateHobbyItemTemplate` returns the whole template, whereas the detail list below
            // passes `CreateSkillDetailTemplate` as the factory the template calls for each item.
            BindableLayout.SetItemTemplate (slHobby, CreateHobbyItemTemplate ());
            hobbyScroll.Content = slHobby;
            skillsLayout.Children.Add (hobbyScroll);

            var detailScroll = new ScrollView ();
            slDetail = new StackLayout ();
            slDetail.SetBinding (BindableLayout.ItemsSourceProperty, "allHobbys");
            BindableLayout.SetItemTemplate (slDetail, new DataTemplate (CreateSkillDetailTemplate));
            detailScroll.Content = slDetail;
            skillsLayout.Children.Add (detailScroll);

            mainLayout.Children.Add (skillsLayout);
            rootLayout.Children.Add (mainLayout);

            // Bottom bar
            btmbg = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                BackgroundColor = Color.White
            };
            // With these flags, x 0.5 and width 1 are proportional and y 1 anchors the bar to the
            // bottom. The height of 56 is absolute, so the bar spans the full width at a fixed
            // height.
            AbsoluteLayout.SetLayoutBounds (btmbg, new Rectangle (0.5, 1, 1, 56));
            AbsoluteLayout.SetLayoutFlags (btmbg, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            btnChat = new Button
            {
                Text = "聊天",
                IsVisible = false,
                HeightRequest = 40,
                FontSize = 14,
                BorderWidth = 1,
                BorderColor = Color.FromHex ("#AF52DE"),
                WidthRequest = 140,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness (0),
                TextColor = Color.FromHex ("#AF52DE"),
                BackgroundColor = Color.White,
                CornerRadius = 20
            };
            btnChat.Clicked += btnChat_Clicked;
            // The chat handler gets the whole `UserInfoHobby` object, not just the id.
            btnChat.SetBinding (Button.CommandParameterProperty, "UserInfoHobby");
            btmbg.Children.Add (btnChat);

            // Despite its name, `btnOrder` is a frame that wraps the gradient and the edit button.
            btnOrder = new Frame
            {
                BackgroundColor = Color.FromHex ("#2C9EFF"),
                IsVisible = false,
                HeightRequest = 42,
                WidthRequest = 140,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness (0, 10),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness (0),
                IsClippedToBounds = true
            };
            var orderTap = new TapGestureRecognizer ();
            // Tapping the frame and clicking `btnEdit` both go to `edit_Clicked`.
            orderTap.Tapped += edit_Clicked;
            btnOrder.GestureRecognizers.Add (orderTap);

            // The button is transparent, so the gradient stack behind it provides its fill.
            btnEdit = new Button
            {
                Text = "编辑技能资料",
                IsVisible = false,
                HeightRequest = 40,
                FontSize = 14,
                WidthRequest = 140,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness (0),
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                CornerRadius = 20
            };
            btnEdit.Clicked += edit_Clicked;

            // Draws an `#AF52F5` to `#2C9EFF` gradient behind the edit button and clips it to a 20
            // radius.
            var editGradient = new GradientColorStack
            {
                StartColor = Color.FromHex ("#AF52F5"),
                EndColor = Color.FromHex ("#2C9EFF"),
                WidthRequest = 140,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = 20,
                Padding = new Thickness (0),
                IsClippedToBounds = true,
                Content = btnEdit
            };
            // Nesting order: `btnOrder` frame, then gradient stack, then `btnEdit`. The frame is
            // 42 high and the gradient 40, leaving a thin margin around the gradient.
            btnOrder.Content = editGradient;
            btmbg.Children.Add (btnOrder);

            rootLayout.Children.Add (btmbg);

            // Assigning `Content` last attaches the finished tree to the page in one step.
            Content = rootLayout;
        }

        /// <summary>
        /// Builds a `DataTrigger` for `targetType` with one setter: when the value at `path`
        /// matches `value`, `property` is set to `setterValue`. When it stops matching, the
        /// property goes back to its earlier value. `mode` is passed straight through to the
        /// binding.
        /// </summary>
        private static DataTrigger CreateDataTrigger (Type targetType, string path, BindingMode mode, string value, BindableProperty property, object setterValue)
        {
            // `value` is always given as a string, such as "1", and is compared with whatever the
            // binding yields.
            var trigger = new DataTrigger (targetType)
            {
                Binding = new Binding (path, mode),
                Value = value
            };
            // Each trigger carries only this single setter, so several triggers are stacked on one
            // view to map several values.
            trigger.Setters.Add (new Setter { Property = property, Value = setterValue });
            return trigger;
        }
	}
}
