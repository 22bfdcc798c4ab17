/*
 * Defines the code-behind of a Xamarin.Forms page whose found items are drawn as cards built in
 * code rather than in markup. CreateFoundItemTemplate returns a DataTemplate whose factory builds,
 * for each bound item, a rounded white frame with a cached thumbnail and play icon, the item text,
 * a tag strip and an author row with avatar, nickname and like count. Every value on a card comes
 * from a binding to a property of the item, so items must expose those property names. Taps on the
 * frame hand the whole item to FoundVideo_Tapped, and taps on the avatar hand the item's user_id
 * to Avatar_Tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Runtime.ExceptionServices;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        public FoundPage()
        {
            // Loads the compiled XAML for the page; this has to run before any named elements from
            // the markup can be used.
            InitializeComponent();
        }

        async void Avatar_Tapped(System.Object sender, System.EventArgs e)
        {
            // Any failure is swallowed, so a tap never throws out of this async void handler. For
            // example, a null CommandParameter makes ToString throw, and that exception is caught
            // here.
            try
            {
                // The cast holds only when the handler is attached to a TapGestureRecognizer, as
                // the template below does.
                TapGestureRecognizer tap = (TapGestureRecognizer)sender;
                // CommandParameter carries the bound user_id of the tapped card, turned into text.
                string pk = tap.CommandParameter.ToString();
            }
            catch
            {

            }

        }

        DataTemplate CreateFoundItemTemplate()
        {
            // The factory runs once for each card the list creates, so every card gets its own
            // controls, gesture recognizers and name scope.
            return new DataTemplate(() =>
            {
                var container = new StackLayout();

                var imageAll = new CachedImage
                {
                    Aspect = Aspect.AspectFit
                };
                // Each card gets its own name scope so that every card can register "imageall"
                // without a duplicate-name clash between cards.
                var scope = new NameScope();
                NameScope.SetNameScope(container, scope);
                ((INameScope)scope).RegisterName("imageall", imageAll);
                // StyleId is set only when it is still null, so the thumbnail can also be told
                // apart by that identifier.
                if (imageAll.StyleId == null)
                {
                    imageAll.StyleId = "imageall";
                }

                var frame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    IsClippedToBounds = true
                };
                var videoTap = new TapGestureRecognizer();
                videoTap.Tapped += FoundVideo_Tapped;
                // Binding to "." makes the parameter the whole bound item rather than one of its
                // properties.
                videoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                frame.GestureRecognizers.Add(videoTap);

                var cardLayout = new StackLayout { Spacing = 0 };

                var videoLayout = new RelativeLayout();

                var thumbnailLayout = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.Black
                };
                // The thumbnail stack takes the full width of the relative layout, so with a
                // 200-wide parent it is 200 wide.
                RelativeLayout.SetWidthConstraint(thumbnailLayout, Constraint.RelativeToParent(parent => parent.Width * 1));
                // The thumbnail is cached for ten days; its address comes from the item's
                // thumbnail_img_dynamic property.
                var thumbnailSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(10),
                    CachingEnabled = true
                };
                thumbnailSource.SetBinding(UriImageSource.UriProperty, "thumbnail_img_dynamic");
                imageAll.Source = thumbnailSource;
                thumbnailLayout.Children.Add(imageAll);
                videoLayout.Children.Add(thumbnailLayout);

                var playIcon = new Image
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Source = "Assets/playIcon.png",
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                // The play icon is placed 40 from the right edge: with a parent width of 200 its X
                // is 160, and being 30 wide it leaves a 10 gap on the right.
                RelativeLayout.SetXConstraint(playIcon, Constraint.RelativeToParent(parent => parent.Width * 1 - 40));
                videoLayout.Children.Add(playIcon);
                cardLayout.Children.Add(videoLayout);

                var infoLayout = new StackLayout
                {
                    Padding = new Thickness(6),
                    Margin = new Thickness(0, 0, 0, 10),
                    Spacing = 0
                };

                var dynamicLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#141418")
                };
                dynamicLabel.SetBinding(Label.TextProperty, "dynamic_txt");
                infoLayout.Children.Add(dynamicLabel);

                var tagLayout = new AbsoluteLayout
                {
                    Margin = new Thickness(0, 6, 0, 10)
                };
                var tagBackground = new BoxView
                {
                    CornerRadius = 10,
                    BackgroundColor = Color.FromHex("#E7EAF0")
                };
                // The width of 1 is read as a proportion because of the flag set next, so the
                // background spans the whole tag strip, while the height stays a fixed 20.
                AbsoluteLayout.SetLayoutBounds(tagBackground, new Rectangle(0, 0, 1, 20));
                AbsoluteLayout.SetLayoutFlags(tagBackground, AbsoluteLayoutFlags.WidthProportional);
                tagLayout.Children.Add(tagBackground);

                var tagContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(6, 0)
                };
                // Given the same bounds as the background, the name and unit labels sit on top of
                // the rounded strip.
                AbsoluteLayout.SetLayoutBounds(tagContent, new Rectangle(0, 0, 1, 20));
                AbsoluteLayout.SetLayoutFlags(tagContent, AbsoluteLayoutFlags.WidthProportional);

                var tagNameLabel = new Label
                {
                    TextColor = Color.FromHex("#97979F"),
                    FontSize = 12,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                tagNameLabel.SetBinding(Label.TextProperty, "hb_name");
                tagContent.Children.Add(tagNameLabel);

                // EndAndExpand pushes the unit label to the right end of the strip, opposite the
                // name.
                var tagUnitLabel = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 12,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                tagUnitLabel.SetBinding(Label.TextProperty, "hb_unit");
                tagContent.Children.Add(tagUnitLabel);
                tagLayout.Children.Add(tagContent);
                infoLayout.Children.Add(tagLayout);

                var authorLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };

                var avatarLayout = new StackLayout { Spacing = 0 };
                var avatarTap = new TapGestureRecognizer();
                avatarTap.Tapped += Avatar_Tapped;
                // The parameter is the item's user_id, which Avatar_Tapped reads back as text.
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
                avatarLayout.GestureRecognizers.Add(avatarTap);

                var avatarImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");
                // Rounds all four corners of the avatar by 8 on top of downsampling it to its 30
                // by 30 view size.
                avatarImage.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 8,
                    BottomRightCornerSize = 8,
                    TopLeftCornerSize = 8,
                    TopRightCornerSize = 8
                });
                avatarLayout.Children.Add(avatarImage);
                authorLayout.Children.Add(avatarLayout);

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    MaxLines = 1,
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40
                };
                nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
                authorLayout.Children.Add(nickNameLabel);

                // EndAndExpand here pushes the like block to the right end of the author row,
                // after the avatar and nickname.
                var likeLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                var likeContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                likeContent.Children.Add(new Image
                {
                    Source = "Assets/likeIcon.png",
                    HeightRequest = 14,
                    WidthRequest = 14,
                    Aspect = Aspect.AspectFit
                });
                likeContent.Children.Add(new Label
                {
                    Text = "5",
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                });
                likeLayout.Children.Add(likeContent);
                authorLayout.Children.Add(likeLayout);
                infoLayout.Children.Add(authorLayout);
                cardLayout.Children.Add(infoLayout);

                // The card stack is placed inside the frame, and the frame inside the outer
                // container returned to the list as the item's view.
                frame.Content = cardLayout;
                container.Children.Add(frame);
                return container;
            });
        }
    }
}
