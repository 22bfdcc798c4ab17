/*
 * Builds, on each call, the view tree for one lobby entry in the home page's lobby list. The tree
 * is a white card, and a tap on it goes to the page's lobby handler with the bound item as
 * parameter. Inside the card are a rounded icon, a column holding the bound name, a category badge
 * recolored by data triggers and a horizontal row of avatars, plus a hidden panel for a hot value.
 * Every displayed value comes from bindings to the item's lobby_icon, lobby_name, category,
 * avatars and hot properties, so the views carry no data until a binding context is set. The
 * avatar row gets its own item template from an mr instance, which is handed this instance's root
 * and a longer chain of ancestor objects.
 */
namespace Voice.Views
{
    public partial class HomePage : Xamarin.Forms.ContentPage
    {
        private sealed partial class mq
        {
            /// <summary>
            /// Called once per item by the DataTemplate that wraps it, so each lobby gets its own
            /// fresh set of views and none are shared between items. It returns the outer Frame
            /// typed as object, as the DataTemplate factory delegate requires.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The recognizer is attached to the outer card, so a tap anywhere on the row,
                // including on the icon and avatars, reaches root.TapGestureRecognizer_Lobby.
                var tap = new Xamarin.Forms.TapGestureRecognizer();
                tap.Tapped += root.TapGestureRecognizer_Lobby;
                // The path "." binds CommandParameter to the whole binding context, so the handler
                // receives the tapped lobby item itself rather than one of its properties.
                tap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, ".");

                // With a fixed height of 100 and IsClippedToBounds true, content taller than the
                // card is cut off rather than making the row grow.
                var card = new Xamarin.Forms.Frame()
                {
                    HasShadow              = false ,
                    Padding                = 0     ,
                    IsClippedToBounds      = true  ,
                    Margin                 = new Xamarin.Forms.Thickness(12,5),
                    BackgroundColor        = Xamarin.Forms.Color.White,
                    HorizontalOptions      = Xamarin.Forms.LayoutOptions.FillAndExpand,
                    HeightRequest          = 100,
                    GestureRecognizers     = { tap },
                };

                // Horizontal row that becomes the card's content only at the end of the method.
                // Children are added left to right: icon frame, details column, hot panel.
                var content = new Xamarin.Forms.StackLayout()
                {
                    Spacing                = 0,
                    Margin                 = new Xamarin.Forms.Thickness(6,10,10,10),
                    HorizontalOptions      = Xamarin.Forms.LayoutOptions.FillAndExpand,
                    VerticalOptions        = Xamarin.Forms.LayoutOptions.FillAndExpand,
                    Orientation            = Xamarin.Forms.StackOrientation.Horizontal,
                };

                // Source is left unset here and filled by the binding below. AspectFill at 80 by
                // 80 crops non-square images so they fill the square.
                var lobbyIcon = new FFImageLoading.Forms.CachedImage()
                {
                    Aspect            = Xamarin.Forms.Aspect.AspectFill,
                    HeightRequest     = 80,
                    WidthRequest      = 80,
                    VerticalOptions   = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                };
                lobbyIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "lobby_icon");

                // The wrapping Frame with CornerRadius 8 gives the icon its rounded corners, since
                // the image itself has none.
                content.Children.Add(new Xamarin.Forms.Frame()
                {
                    HasShadow         = false ,
                    Padding           = 0     ,
                    HeightRequest     = 80,
                    WidthRequest      = 80,
                    CornerRadius      = 8 ,
                    Margin            = new Xamarin.Forms.Thickness(0,0,10,0),
                    VerticalOptions   = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    Content           = lobbyIcon,
                });

                // Vertical column that stacks, from the top, the name, the category badge and the
                // avatar row.
                var details = new Xamarin.Forms.StackLayout()
                {
                    Spacing                = 0,
                };

                // The TextColor arguments are red, green, blue and alpha in the 0 to 1 range that
                // Xamarin.Forms.Color takes.
                var lobbyName = new Xamarin.Forms.Label()
                {
                    FontSize                   = 18,
                    FontAttributes             = Xamarin.Forms.FontAttributes.Bold,
                    TextColor                  = new Xamarin.Forms.Color(0.1411764770746231, 0.1411764770746231, 0.14901961386203766, 1),
                    Margin                     = new Xamarin.Forms.Thickness(0,0,0,4),
                    VerticalOptions            = Xamarin.Forms.LayoutOptions.Center,
                    VerticalTextAlignment      = Xamarin.Forms.TextAlignment.Center,
                    HorizontalOptions          = Xamarin.Forms.LayoutOptions.Start,
                    HorizontalTextAlignment    = Xamarin.Forms.TextAlignment.Start,
                };
                lobbyName.SetBinding(Xamarin.Forms.Label.TextProperty, "lobby_name");
                details.Children.Add(lobbyName);

                var categoryIcon = new FFImageLoading.Forms.CachedImage()
                {
                    HeightRequest             = 20,
                    WidthRequest              = 20,
                    Aspect                    = Xamarin.Forms.Aspect.AspectFill,
                    VerticalOptions           = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalOptions         = Xamarin.Forms.LayoutOptions.Start,
                    Triggers =
                    {
                        new Xamarin.Forms.DataTrigger(typeof(FFImageLoading.Forms.CachedImage))
                        {
                            // Each trigger compares the item's category with its Value for exact
                            // equality. On a match its setter assigns that Source, and when the
                            // match ends the image returns to its unset Source, so a category that
                            // matches none of the three shows no icon.
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "交友",
                            Setters  = { new Xamarin.Forms.Setter() { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("jyIcon.png") }, },
                        },
                        new Xamarin.Forms.DataTrigger(typeof(FFImageLoading.Forms.CachedImage))
                        {
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "唱歌",
                            Setters  = { new Xamarin.Forms.Setter() { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("cgIcon.png") }, },
                        },
                        new Xamarin.Forms.DataTrigger(typeof(FFImageLoading.Forms.CachedImage))
                        {
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "电台",
                            Setters  = { new Xamarin.Forms.Setter() { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("cgIcon.png") }, },
                        },
                    },
                };

                // White text sits on the colored badge frame, and the left padding of 4 separates
                // it from the 20-wide icon.
                var categoryName = new Xamarin.Forms.Label()
                {
                    Margin                     = new Xamarin.Forms.Thickness(0,0,10,0),
                    Padding                    = new Xamarin.Forms.Thickness(4,0,0,0),
                    HorizontalOptions          = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalTextAlignment    = Xamarin.Forms.TextAlignment.Center,
                    FontSize                   = 14,
                    VerticalOptions            = Xamarin.Forms.LayoutOptions.Center,
                    VerticalTextAlignment      = Xamarin.Forms.TextAlignment.Center,
                    TextColor                  = Xamarin.Forms.Color.White,
                };
                categoryName.SetBinding(Xamarin.Forms.Label.TextProperty, "category");

                // The badge frame is fixed at 66 by 20 with CornerRadius 10, half its height, so
                // its ends are fully round. Text wider than the badge is clipped because
                // IsClippedToBounds is true.
                details.Children.Add(new Xamarin.Forms.Frame()
                {
                    HasShadow         = false ,
                    Padding           = 0     ,
                    VerticalOptions   = Xamarin.Forms.LayoutOptions.Start,
                    BackgroundColor   = new Xamarin.Forms.Color(0.3294117748737335, 0.886274516582489, 1, 1),
                    WidthRequest      = 66,
                    HeightRequest     = 20,
                    CornerRadius      = 10,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                    IsClippedToBounds = true,
                    Triggers =
                    {
                        new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.Frame))
                        {
                            // These triggers use the same exact-match rule as the icon triggers.
                            // When none matches, BackgroundColor falls back to the value set on
                            // the frame above, which equals the color in the second trigger.
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "交友",
                            Setters  = { new Xamarin.Forms.Setter() { Property = Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = new Xamarin.Forms.Color(1,0.09019608050584793,0.3686274588108063,1) }, },
                        },
                        new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.Frame))
                        {
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "唱歌",
                            Setters  = { new Xamarin.Forms.Setter() { Property = Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = new Xamarin.Forms.Color(0.3294117748737335,0.886274516582489,1,1) }, },
                        },
                        new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.Frame))
                        {
                            Binding  = new Xamarin.Forms.Binding("category"),
                            Value    = "电台",
                            Setters  = { new Xamarin.Forms.Setter() { Property = Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = Xamarin.Forms.Color.Khaki }, },
                        },
                    },
                    Content           = new Xamarin.Forms.StackLayout()
                    {
                        Spacing                   = 0,
                        Orientation               = Xamarin.Forms.StackOrientation.Horizontal,
                        Children                  =
                        {
                            categoryIcon,
                            categoryName,
                        }
                    },
                });

                // EndAndExpand pushes the avatar row to the bottom of the details column, below
                // the name and badge.
                var avatarList = new Xamarin.Forms.StackLayout()
                {
                    Spacing                = 0,
                    Orientation            = Xamarin.Forms.StackOrientation.Horizontal,
                    VerticalOptions        = Xamarin.Forms.LayoutOptions.EndAndExpand,
                };
                // BindableLayout creates one child view per element of the item's avatars
                // collection, using the template attached a few lines below.
                avatarList.SetBinding(Xamarin.Forms.BindableLayout.ItemsSourceProperty, "avatars");

                // The avatar loader gets this instance's root, so views it builds can reach the
                // same page.
                var avatarLoader = new mr { root = root };
                var avatarTemplate = new Xamarin.Forms.DataTemplate(avatarLoader.LoadDataTemplate);
                // The ancestor chain is ordered innermost first: slots 0 to 4 hold the new
                // template, the avatar row, the details column, the content row and the card, and
                // this loader's own parentValues follow from slot 5. For example, with 3 inherited
                // entries the new array has 8 slots, and slots 5 to 7 hold those entries in their
                // original order.
                var avatarParents = new object[parentValues.Length + 5];
                System.Array.Copy(parentValues, 0, avatarParents, 5, parentValues.Length);
                avatarParents[0] = avatarTemplate;
                avatarParents[1] = avatarList;
                avatarParents[2] = details;
                avatarParents[3] = content;
                avatarParents[4] = card;
                avatarLoader.parentValues = avatarParents;
                // Attaching this template means any avatar views generated for the row come from
                // the mr loader's LoadDataTemplate rather than a default.
                Xamarin.Forms.BindableLayout.SetItemTemplate(avatarList, avatarTemplate);

                // Adding the avatar row last keeps it beneath the badge. The details column then
                // joins the content row after the icon frame, which fixes their left-to-right
                // order.
                details.Children.Add(avatarList);
                content.Children.Add(details);

                // Gray text for the hot value, which shares the panel below with a fixed hot01.png
                // image.
                var hotLabel = new Xamarin.Forms.Label()
                {
                    FontSize                   = 14,
                    VerticalTextAlignment      = Xamarin.Forms.TextAlignment.Center,
                    HorizontalOptions          = Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions            = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalTextAlignment    = Xamarin.Forms.TextAlignment.Center,
                    TextColor                  = new Xamarin.Forms.Color(0.6000000238418579,0.6000000238418579,0.6000000238418579,1),
                };
                hotLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "hot");

                // Panel of width 60, placed at the right end by EndAndExpand. It is created with
                // IsVisible false, so as built here it is not shown and takes no space in the row,
                // though its label binding still applies.
                content.Children.Add(new Xamarin.Forms.StackLayout()
                {
                    Spacing                = 0,
                    HorizontalOptions      = Xamarin.Forms.LayoutOptions.EndAndExpand,
                    VerticalOptions        = Xamarin.Forms.LayoutOptions.Center,
                    WidthRequest           = 60,
                    IsVisible              = false,
                    Children =
                    {
                        new FFImageLoading.Forms.CachedImage()
                        {
                            // The file name is converted through the FFImageLoading converter into
                            // an ImageSource on each call. Unlike the other images in the card,
                            // this one is fixed rather than bound.
                            Source                    = (Xamarin.Forms.ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("hot01.png"),
                            Aspect                    = Xamarin.Forms.Aspect.AspectFill,
                            WidthRequest              = 30,
                            HeightRequest             = 30,
                            HorizontalOptions         = Xamarin.Forms.LayoutOptions.Center,
                            VerticalOptions           = Xamarin.Forms.LayoutOptions.Center,
                        },
                        hotLabel,
                    }
                });

                // The content row is attached only after all its children are in place, and the
                // card is returned as the single root of the item's view tree.
                card.Content = content;
                return card;
            }
        }
    }
}
