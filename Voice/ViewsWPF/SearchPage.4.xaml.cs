/*
 * A search page whose code declares string bindable properties for a user profile and builds, in
 * code, one card for a single search result. The card is a tree of frames, stack layouts, labels
 * and images bound by path to fields of the item in its BindingContext, such as avatar_url,
 * nick_name, naming, naming_type, sexuality, age, vip_level and user_id. Colours, icons and
 * visibility are not converted from those fields. Instead each shape carries data triggers, built
 * by CreateTrigger, that match the field against fixed strings and set one property.
 */
using System;
using System.IO;
using FFImageLoading.Forms;
using Plugin.Settings;
using Voice.Config;
using Voice.CustomCellsWPF;
using Voice.Model;
using Voice.Utils;
using Voice.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {

        #region binding
        /// <summary>
        /// Every property here is string-typed, owned by SearchPage and defaults to null. Each is
        /// registered under the name of its matching CLR property through nameof, so renaming that
        /// property also renames the bindable one.
        /// </summary>
        public static readonly BindableProperty MyUserNameProperty =
         BindableProperty.Create(nameof(MyUserName), typeof(string), typeof(SearchPage), default(string));
        public static readonly BindableProperty MyUserIdProperty =
            BindableProperty.Create(nameof(MyUserId), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty MyUserPhotoProperty =
            BindableProperty.Create(nameof(MyUserPhoto), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty IntroduceProperty =
            BindableProperty.Create(nameof(Introduce), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty MyRoomIdProperty =
            BindableProperty.Create(nameof(MyRoomId), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty MyUserVipProperty =
            BindableProperty.Create(nameof(MyUserVip), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty SexTypeProperty =
           BindableProperty.Create(nameof(SexType), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty VipLevelProperty =
            BindableProperty.Create(nameof(VipLevel), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty PersonallevelProperty =
            BindableProperty.Create(nameof(Personallevel), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty ThinklevelProperty =
            BindableProperty.Create(nameof(Thinklevel), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty NamingTypeProperty =
            BindableProperty.Create(nameof(NamingType), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty NamingNameProperty =
           BindableProperty.Create(nameof(NamingName), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty PresencelevelProperty =
            BindableProperty.Create(nameof(Presencelevel), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty MannerlevelProperty =
            BindableProperty.Create(nameof(Mannerlevel), typeof(string), typeof(SearchPage), default(string));
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(SearchPage), default(string));
        public static readonly BindableProperty AnchorStarProperty =
            BindableProperty.Create(nameof(AnchorStar), typeof(string), typeof(SearchPage), default(string));

        public static readonly BindableProperty UserAgeProperty =
            BindableProperty.Create(nameof(UserAge), typeof(string), typeof(SearchPage), default(string));


        #endregion

        public SearchPage()
        {
            // Loads the page's compiled XAML. It has to run before any element declared in that
            // markup is used.
            InitializeComponent();
        }

        /// <summary>
        /// Builds a trigger that watches the bound path on the element's BindingContext and applies
        /// a single setter while the bound value equals the given string. When the value stops
        /// matching, the property falls back to its earlier value. Trigger values are the strings
        /// passed in, so callers express numbers as text, for example "3".
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, string path, BindingMode mode, string value, BindableProperty property, object setterValue)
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
        /// Builds one result card with fixed sizes: a 470×110 outer frame around a 430×70 white
        /// row, holding a 60×60 avatar and a 60-high info column. The info column stacks three
        /// 20-high rows, for the name, the gender/age/VIP tags and the ID. Nothing is bound on the
        /// card itself, so it takes its data from whatever BindingContext it inherits.
        /// </summary>
        private static View CreateSearchResultView()
        {
            // avatar
            var avatarSource = new UriImageSource
            {
                CacheValidity = TimeSpan.FromDays(10),
                CachingEnabled = true
            };
            // The avatar URI is bound from the item, and the downloaded image is cached for ten
            // days through the UriImageSource settings above.
            avatarSource.SetBinding(UriImageSource.UriProperty, "avatar_url");

            var avatarFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 10,
                IsClippedToBounds = false,
                Content = new CachedImage
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Source = avatarSource
                }
            };

            // nick name and title
            var nickNameLabel = new Label
            {
                MaxLines = 1,
                FontSize = 14,
                TextColor = Color.FromHex("#141418"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            // The nickname is limited to one line so the 20-high name row keeps its height.
            nickNameLabel.SetBinding(Label.TextProperty, "nick_name");

            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Margin = new Thickness(4, 0, 0, 0)
            };
            // Hides the whole naming badge, frame and icon together, while the item's naming text
            // is the empty string.
            namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "naming", BindingMode.TwoWay, "", VisualElement.IsVisibleProperty, false));

            var namingFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Pins the badge frame to the top-left corner of the relative layout.
            RelativeLayout.SetYConstraint(namingFrame, Constraint.Constant(0));
            RelativeLayout.SetXConstraint(namingFrame, Constraint.Constant(0));

            // Entry i is used when naming_type equals i + 1. For example, naming_type "3" gives a
            // background of #A791F9. Any value outside "1" to "4" matches no trigger and leaves
            // the frame's own background.
            string[] namingColors = { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };
            for (int i = 0; i < namingColors.Length; i++)
            {
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", BindingMode.TwoWay, (i + 1).ToString(), VisualElement.BackgroundColorProperty, Color.FromHex(namingColors[i])));
            }

            var namingLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The label's 12-unit left padding adds to the frame's 6-unit side padding, which
            // shifts the naming text right within the badge.
            namingLabel.SetBinding(Label.TextProperty, "naming");
            namingFrame.Content = namingLabel;
            // The frame is added before the icon, so the icon is drawn on top of it inside the
            // relative layout.
            namingLayout.Children.Add(namingFrame);

            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // Paired with the colour table by index, so naming_type "2" gives both #F98FD9 and
            // Naming_Week02.png. The icon has no starting source, so an unmatched type shows no
            // image.
            string[] namingIcons = { "Assets/Naming_Day02.png", "Assets/Naming_Week02.png", "Assets/Naming_Month02.png", "Assets/Naming_Year02.png" };
            for (int i = 0; i < namingIcons.Length; i++)
            {
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", BindingMode.TwoWay, (i + 1).ToString(), Image.SourceProperty, ImageSource.FromFile(namingIcons[i])));
            }
            namingLayout.Children.Add(namingIcon);

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                Spacing = 0
            };
            // The nickname comes first and the naming badge follows it, with no spacing between
            // the children.
            nameRow.Children.Add(nickNameLabel);
            nameRow.Children.Add(namingLayout);

            // gender, age and vip level
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // sexuality "0" colours the tag pink and "1" colours it blue. Any other value matches
            // neither trigger, so the frame keeps its default background.
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", BindingMode.Default, "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", BindingMode.Default, "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("Assets/sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 11,
                HeightRequest = 11,
                Aspect = Aspect.AspectFit
            };
            // The starting source is already the "0" icon, so an unmatched sexuality value still
            // shows sexWIcon.png. Only "1" swaps it for sexMIcon.png.
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", BindingMode.Default, "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", BindingMode.Default, "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));

            var ageLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The age is shown as bound, next to the gender icon, inside the same coloured tag.
            ageLabel.SetBinding(Label.TextProperty, "age");

            var sexContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            sexContent.Children.Add(sexIcon);
            sexContent.Children.Add(ageLabel);
            // The tag frame's content is this horizontal stack of icon and age.
            sexFrame.Content = sexContent;

            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };
            // vip_level "0" hides the badge entirely. The loop below maps "1" to "19" to
            // Assets/V1.png through Assets/V19.png, so "7" loads V7.png. Any other value matches
            // nothing, and the image stays visible but empty, still requesting 33×17.
            vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", BindingMode.Default, "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", BindingMode.Default, level.ToString(), Image.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png")));
            }

            var tagRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            // The sex/age tag is placed before the VIP badge on the same 20-high row. The tag's
            // 4-unit right margin keeps the two apart.
            tagRow.Children.Add(sexFrame);
            tagRow.Children.Add(vipIcon);

            // user id
            var userIdLabel = new Label
            {
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The string format prefixes the bound value, so user_id 12345 is displayed as
            // "ID:12345".
            userIdLabel.SetBinding(Label.TextProperty, new Binding("user_id", stringFormat: "ID:{0}"));

            var idRow = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                HeightRequest = 20,
                Orientation = StackOrientation.Horizontal
            };
            // The ID label is the only child of the third 20-high row.
            idRow.Children.Add(userIdLabel);

            var infoColumn = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(6, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 60
            };
            // Three rows of 20 fill the column's 60-unit height request, which matches the avatar
            // height.
            infoColumn.Children.Add(nameRow);
            infoColumn.Children.Add(tagRow);
            infoColumn.Children.Add(idRow);

            var content = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                WidthRequest = 430,
                HeightRequest = 70
            };
            // The avatar sits on the left. The info column, with its 6-unit left margin and
            // FillAndExpand, takes the rest of the 430-wide row.
            content.Children.Add(avatarFrame);
            content.Children.Add(infoColumn);

            // The outer frame is 40 wider and 40 taller than the content row, which is centred
            // inside it. Its 5-unit vertical margin separates consecutive cards.
            return new Frame
            {
                WidthRequest = 470,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5),
                HeightRequest = 110,
                CornerRadius = 10,
                HasShadow = false,
                BackgroundColor = Color.White,
                IsClippedToBounds = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Content = content
            };
        }
    }
}
