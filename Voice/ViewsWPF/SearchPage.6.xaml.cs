/*
 * Builds, in code rather than markup, the item template for the page's search results list and
 * installs it on HYListView whenever the page gets a new parent. Each result is drawn as a white
 * rounded card: an avatar on the left, then four 20-high text rows for name and badge, gender and
 * age with level icon and price, order count and category with a struck-through price, and
 * signature with a price that depends on the discount. Every text and image value comes from
 * bindings against the list item's properties, such as nick_name, naming_type, sexuality,
 * vip_level, hobby_price and hb_unit. Visual variants come from DataTriggers that compare a bound
 * value with a fixed string and apply a colour, an image path or a visibility change. The
 * WithBinding helper lets a binding be attached inside the nested object initializers, so the
 * whole card is one expression per part. The factory lambda is called once for each card the list
 * needs, so no view is shared between items.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Runs whenever the page's Parent changes, including when the page is removed and the
        /// parent becomes null. So the template is rebuilt and reassigned on every attach and
        /// detach, not only once. Each rebuild yields an identical layout, and the newest template
        /// replaces the previous one.
        /// </summary>
        protected override void OnParentSet()
        {
            // The base handling of the parent change runs first; the template work after it does
            // not depend on what the base class does.
            base.OnParentSet();

            // DataTemplate takes a factory rather than a ready view. The lambda below is therefore
            // called each time the list creates a card, and each card gets its own fresh tree of
            // views. Bindings are declared by path only, so they resolve against whatever item
            // becomes the card's BindingContext.
            var dataTemplate = new DataTemplate(() =>
            {
                // The outer card is 470 wide and 110 high, with a corner radius of 10 and a
                // vertical margin of 5. Its content is a horizontal StackLayout, 430 by 70, that
                // starts with only the avatar. The text column (contentView) is appended to that
                // stack after both parts are built, so the avatar always stays the first child and
                // sits on the left.
                var holderView = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    WidthRequest = 470,
                    Margin = new Thickness(0, 5),
                    HeightRequest = 110,
                    CornerRadius = 10,
                    BackgroundColor = Color.White,
                    IsClippedToBounds = false,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Content = new StackLayout
                    {
                        Children =
                        {
                            new Frame
                            {
                                // The avatar wrapper is a 60 by 60 frame with corner radius 10
                                // around a CachedImage of the same size. With AspectFill, a
                                // non-square picture is scaled to cover the whole square rather
                                // than letter-boxed. The binding is set on the UriImageSource
                                // itself, not on the CachedImage, so it is the source's Uri that
                                // follows avatar_url. new TimeSpan(10, 0, 0, 0) reads as days,
                                // hours, minutes and seconds, which gives a cache validity of ten
                                // days.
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
                                    Source = WithBinding(new UriImageSource
                                    {
                                        CacheValidity = new TimeSpan(10, 0, 0, 0),
                                        CachingEnabled = true,
                                    }, UriImageSource.UriProperty, new Binding("avatar_url"))
                                }
                            }
                        },
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.White,
                        WidthRequest = 430,
                        Spacing = 0,
                        HeightRequest = 70
                    }
                };

                // The text column has a 6 unit left margin that separates it from the avatar.
                // FillAndExpand lets it take the rest of the 430 wide row. Its four child rows
                // each request a height of 20, and the parent stack sets Spacing to 0, so the rows
                // sit directly on top of each other.
                var contentView = new StackLayout
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 60,
                    Children =
                    {
                        new StackLayout
                        {
                            // First row: the bold one-line nickname, followed by a RelativeLayout
                            // that holds the naming badge. Colours here are built from byte values
                            // divided by 255d. The d suffix forces double division: 20 / 255 in
                            // integers would be 0, while 20 / 255d is about 0.078, which is the 0
                            // to 1 range the Color constructor expects.
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 0,
                            HeightRequest = 20,
                            Children =
                            {
                                WithBinding(new Label
                                {
                                    MaxLines = 1,
                                    FontSize = 14,
                                    TextColor = new Color(20 / 255d, 20 / 255d, 24 / 255d, 1),
                                    VerticalTextAlignment = TextAlignment.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                    FontAttributes = FontAttributes.Bold,
                                }, Label.TextProperty, new Binding("nick_name")),
                                new RelativeLayout
                                {
                                    HeightRequest = 20,
                                    VerticalOptions = LayoutOptions.Center,
                                    Margin = new Thickness(4, 0, 0, 0),
                                    Triggers =
                                    {
                                        new DataTrigger(typeof(RelativeLayout))
                                        {
                                            // The whole badge area is hidden when naming is
                                            // exactly the empty string. The trigger compares the
                                            // bound value with that Value and applies its setter
                                            // only on a match. Any other naming value leaves the
                                            // RelativeLayout visible; when naming later changes
                                            // away from "", the setter is undone and visibility
                                            // returns.
                                            Binding = new Binding("naming",
                                                BindingMode.TwoWay),
                                            Value = "",
                                            Setters =
                                            {
                                                new Setter{Property = VisualElement.IsVisibleProperty,Value = false}
                                            }
                                        }
                                    },
                                    Children =
                                    {
                                        {
                                            new Frame
                                            {
                                                // The badge frame is 16 high with a corner radius of
                                                // 8, half its height, so its ends are fully rounded.
                                                // Its label has 12 units of left padding inside the
                                                // frame's 6 units of horizontal padding, so the text
                                                // starts 18 units in. That leaves room for the 20 by
                                                // 20 naming icon, which the RelativeLayout draws
                                                // over the same top-left corner.
                                                HasShadow = false,
                                                HeightRequest = 16,
                                                Margin = new Thickness(4, 0, 0, 0),
                                                Padding = new Thickness(6, 0),
                                                VerticalOptions = LayoutOptions.Center,
                                                IsClippedToBounds = true,
                                                CornerRadius = 8,
                                                Content = WithBinding(new Label
                                                {
                                                    BackgroundColor = Color.Transparent,
                                                    TextColor = Color.White,
                                                    Padding = new Thickness(12,0,0,0),
                                                    FontSize = 10,
                                                    VerticalOptions=LayoutOptions.Center,
                                                    HorizontalTextAlignment=TextAlignment.Start,
                                                    HorizontalOptions=LayoutOptions.Start,
                                                    VerticalTextAlignment=TextAlignment.Center,
                                                }, Label.TextProperty, new Binding("naming")),
                                                Triggers =
                                                {
                                                    new DataTrigger(typeof(Frame))
                                                    {
                                                        // The naming badge's background colour is picked by
                                                        // naming_type. The values "1" to "4" each map to one
                                                        // fixed hex colour. Any other value matches none of
                                                        // the four triggers, so the frame keeps the
                                                        // background it has without triggers.
                                                        Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                        Value = "1",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Setter for naming_type "1". When the value later
                                                                // changes, this trigger deactivates and its colour
                                                                // is removed again, so only one of the four colours
                                                                // is applied at a time.
                                                                Property = BackgroundColorProperty,
                                                                Value = Color.FromHex("#5BAAFA"),

                                                            }
                                                        }
                                                    },
                                                    new DataTrigger(typeof(Frame))
                                                    {
                                                        Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                        Value = "2",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Setter for naming_type "2". Only one trigger can
                                                                // match a given value, because each compares against
                                                                // a different string.
                                                                Property = BackgroundColorProperty,
                                                                Value = Color.FromHex("#F98FD9")
                                                            }
                                                        }
                                                    },
                                                    new DataTrigger(typeof(Frame))
                                                    {
                                                        Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                        Value = "3",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Setter for naming_type "3", the same pattern as
                                                                // the other three colour triggers on this frame.
                                                                Property = BackgroundColorProperty,
                                                                Value = Color.FromHex("#A791F9")
                                                            }
                                                        }
                                                    },
                                                    new DataTrigger(typeof(Frame))
                                                    {
                                                        Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                        Value = "4",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Setter for naming_type "4", the last mapped value.
                                                                // A naming_type of "5" or an empty value falls
                                                                // through all four triggers.
                                                                Property = BackgroundColorProperty,
                                                                Value = Color.FromHex("#F8C835")
                                                            }
                                                        }
                                                    }

                                                }
                                            },
                                            Constraint.RelativeToParent(parent =>
                                            {
                                                // The x constraint always returns 0, so the badge
                                                // frame is pinned to the left edge of the
                                                // RelativeLayout whatever the parent's size.
                                                return 0;
                                            }),
                                            Constraint.RelativeToParent(parent =>
                                            {
                                                // The y constraint also always returns 0, pinning
                                                // the frame to the top. The image added next has no
                                                // constraints and also sits at the origin. It is
                                                // added later, so it is drawn over the frame's left
                                                // end.
                                                return 0;
                                            })
                                        },
                                        new Image
                                        {
                                            BackgroundColor = Color.Transparent,
                                            HeightRequest = 20,
                                            WidthRequest = 20,
                                            Aspect = Aspect.AspectFit,
                                            Triggers =
                                            {
                                                new DataTrigger(typeof(Image))
                                                {
                                                    // The naming icon has no default Source. Its image
                                                    // is set only by the naming_type triggers, so a type
                                                    // other than "1" to "4" leaves the icon empty while
                                                    // it still takes its 20 by 20 request.
                                                    Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                    Value = "1",
                                                    Setters =
                                                    {
                                                        new Setter
                                                        {
                                                            // naming_type "1" shows Assets/Naming_Day02.png.
                                                            // These triggers use the same naming_type values as
                                                            // the frame colour triggers, so the icon and the
                                                            // badge colour always change together.
                                                            Property = Image.SourceProperty,
                                                            Value = "Assets/Naming_Day02.png"
                                                        }
                                                    }
                                                },
                                                new DataTrigger(typeof(Image))
                                                {
                                                    Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                    Value = "2",
                                                    Setters =
                                                    {
                                                        new Setter
                                                        {
                                                            // naming_type "2" shows Assets/Naming_Week02.png.
                                                            Property = Image.SourceProperty,
                                                            Value = "Assets/Naming_Week02.png"
                                                        }
                                                    }
                                                },
                                                new DataTrigger(typeof(Image))
                                                {
                                                    Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                    Value = "3",
                                                    Setters =
                                                    {
                                                        new Setter
                                                        {
                                                            // naming_type "3" shows Assets/Naming_Month02.png.
                                                            Property = Image.SourceProperty,
                                                            Value = "Assets/Naming_Month02.png"
                                                        }
                                                    }
                                                },
                                                new DataTrigger(typeof(Image))
                                                {
                                                    Binding = new Binding("naming_type", BindingMode.TwoWay),
                                                    Value = "4",
                                                    Setters =
                                                    {
                                                        new Setter
                                                        {
                                                            // naming_type "4" shows Assets/Naming_Year02.png,
                                                            // the last of the four icon mappings.
                                                            Property = Image.SourceProperty,
                                                            Value = "Assets/Naming_Year02.png"
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        new StackLayout
                        {
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            HeightRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Frame
                                {
                                    // Second row starts with a pill-shaped frame, 16 high with
                                    // corner radius 8, that groups the gender icon and the age.
                                    // IsClippedToBounds keeps the inner content inside the rounded
                                    // corners. The right margin of 4 spaces it from the level
                                    // image that follows.
                                    HasShadow = false,
                                    IsClippedToBounds = true,
                                    Padding = new Thickness(6,0),
                                    Margin = new Thickness(0,0,4,0),
                                    VerticalOptions = LayoutOptions.Center,
                                    CornerRadius = 8,
                                    HeightRequest = 16,
                                    Triggers =
                                    {
                                        new DataTrigger(typeof(Frame))
                                        {
                                            // The pill's background depends on sexuality: "0" and
                                            // "1" each set one hex colour. Any other value,
                                            // including a missing property, matches neither
                                            // trigger and leaves the frame's default background.
                                            Binding=new Binding("sexuality"),
                                            Value = "0",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Background for sexuality "0". Like every trigger
                                                    // setter here, it is reverted automatically when the
                                                    // bound value stops matching.
                                                    Property=BackgroundColorProperty,
                                                    Value=Color.FromHex("#FF78CB")
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Frame))
                                        {
                                            Binding=new Binding("sexuality"),
                                            Value = "1",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Background for sexuality "1".
                                                    Property=BackgroundColorProperty,
                                                    Value=Color.FromHex("#68CFFF")
                                                }
                                            }
                                        },
                                    },
                                    Content = new StackLayout
                                    {
                                        Spacing = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            new Image
                                            {
                                                // The icon starts with sexWIcon.png as its own
                                                // value. When a trigger below stops matching, its
                                                // setter is undone and this default comes back. So
                                                // any sexuality value other than "1" shows
                                                // sexWIcon.png.
                                                BackgroundColor =Color.Transparent,
                                                Source = ImageSource.FromFile(@"Assets/sexWIcon.png"),
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.Start,
                                                WidthRequest = 11,
                                                HeightRequest = 11,
                                                Aspect = Aspect.AspectFit,
                                                Triggers =
                                                {
                                                    new DataTrigger(typeof(Image))
                                                    {
                                                        // The "0" trigger sets the same file as the default
                                                        // Source. It does not change what is shown; it only
                                                        // makes the "0" case explicit next to the "1" case.
                                                        Binding=new Binding("sexuality"),
                                                        Value = "0",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Path applied for sexuality "0", identical to the
                                                                // default set at construction.
                                                                Property=Image.SourceProperty,
                                                                Value="Assets/sexWIcon.png"
                                                            }
                                                        }
                                                    },
                                                     new DataTrigger(typeof(Image))
                                                    {
                                                        Binding=new Binding("sexuality"),
                                                        Value = "1",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // For sexuality "1" the icon switches to
                                                                // sexMIcon.png. This pairs with the background
                                                                // trigger for "1", so the colour and icon change
                                                                // together.
                                                                Property=Image.SourceProperty,
                                                                Value="Assets/sexMIcon.png"
                                                            }
                                                        }
                                                    }
                                                }
                                            },
                                            WithBinding(new Label
                                            {
                                                TextColor = Color.White,
                                                FontSize = 11,
                                                VerticalOptions = LayoutOptions.Center,
                                                VerticalTextAlignment = TextAlignment.Center,
                                            }, Label.TextProperty, new Binding("age"))
                                        }
                                    }
                                },
                                new Image
                                {
                                    WidthRequest = 33,
                                    HeightRequest = 17,
                                    Aspect = Aspect.AspectFill,
                                    VerticalOptions = LayoutOptions.Center,
                                    Triggers =
                                    {
                                        new DataTrigger(typeof(Image))
                                        {
                                            // The level image is 33 by 17 with AspectFill, so an
                                            // asset with a different ratio is cropped to fill that
                                            // box. A vip_level of "0" hides the image entirely.
                                            // Values "1" to "19" each pick one asset. Any other
                                            // value, such as "20", matches no trigger: the image
                                            // stays visible with no source and still takes its
                                            // requested space in the row.
                                            Binding=new Binding("vip_level"),
                                            Value = "0",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Hiding rather than leaving the source empty
                                                    // removes the 33 by 17 slot from the row's layout,
                                                    // so for level "0" the price labels move left
                                                    // against the pill.
                                                    Property=IsVisibleProperty,
                                                    Value=false
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "1",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "1" maps to Assets/V1.png. Each following
                                                    // trigger repeats the pattern, with the level number
                                                    // used directly in the file name.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V1.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "2",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "2" maps to Assets/V2.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V2.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "3",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "3" maps to Assets/V3.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V3.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "4",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "4" maps to Assets/V4.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V4.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "5",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "5" maps to Assets/V5.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V5.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "6",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "6" maps to Assets/V6.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V6.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "7",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "7" maps to Assets/V7.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V7.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "8",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "8" maps to Assets/V8.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V8.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "9",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "9" maps to Assets/V9.png. The match is on
                                                    // the exact string, so "09" would not select this
                                                    // asset.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V9.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "10",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "10" maps to Assets/V10.png. Matching is by
                                                    // whole value, so "10" does not also match the "1"
                                                    // trigger.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V10.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "11",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "11" maps to Assets/V11.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V11.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "12",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "12" maps to Assets/V12.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V12.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "13",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "13" maps to Assets/V13.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V13.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "14",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "14" maps to Assets/V14.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V14.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "15",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "15" maps to Assets/V15.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V15.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "16",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "16" maps to Assets/V16.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V16.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "17",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "17" maps to Assets/V17.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V17.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "18",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "18" maps to Assets/V18.png.
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V18.png"
                                                }
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding=new Binding("vip_level"),
                                            Value = "19",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // Level "19" maps to Assets/V19.png, the highest
                                                    // mapped level. After this row's image come two
                                                    // labels. The first uses EndAndExpand to push itself
                                                    // and the hb_unit label to the right end of the row.
                                                    // Their Binding constructor arguments are path,
                                                    // mode, converter, converter parameter and string
                                                    // format. So a hobby_price of 30 is shown as "30"
                                                    // followed by the fixed suffix character, and an
                                                    // hb_unit value u is shown as "/u".
                                                    Property=Image.SourceProperty,
                                                    Value="Assets/V19.png"
                                                }
                                            }
                                        },
                                    }
                                },
                                WithBinding(new Label
                                {
                                    TextColor = new Color(226/255d,68/255d,43/255d,1),
                                    VerticalTextAlignment = TextAlignment.Center,
                                    HeightRequest = 20,
                                    FontSize = 14,
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.Center
                                }, Label.TextProperty, new Binding("hobby_price",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "{0}币")),
                                WithBinding(new Label
                                {
                                    TextColor = new Color(226/255d,68/255d,43/255d,1),
                                    VerticalOptions = LayoutOptions.Center,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    HeightRequest = 20,
                                    FontSize = 14,
                                }, Label.TextProperty, new Binding("hb_unit",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "/{0}"))
                            }
                        },
                        new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Center,
                            Spacing = 0,
                            HeightRequest = 20,
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                 new Label
                                {
                                    // Third row starts with a fixed caption that is not bound,
                                    // followed by bill_count and hobby_name. The two price labels
                                    // after them use EndAndExpand and strikethrough, with the
                                    // "{0}" format for the price and the prefixed format for the
                                    // unit. So with a hobby_price of 30, this row repeats the same
                                    // number shown in the second row, struck through. No trigger
                                    // hides these two labels, so they show whatever the discount
                                    // is.
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                    Text = "接单数",
                                    FontSize = 14,
                                    Margin = new Thickness(0,0,6,0),
                                    VerticalTextAlignment = TextAlignment.Center
                                },
                                WithBinding(new Label
                                {
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                    FontSize = 14,
                                    VerticalTextAlignment = TextAlignment.Center
                                }, Label.TextProperty, new Binding("bill_count")),
                                WithBinding(new Label
                                {
                                    TextColor = new Color(95/255d,95/255d,107/255d,1),
                                    FontSize = 14,
                                    Margin = new Thickness(14,0,6,0),
                                    VerticalTextAlignment = TextAlignment.Center
                                }, Label.TextProperty, new Binding("hobby_name")),

                                WithBinding(new Label
                                {
                                    TextColor = new Color(226/255d,68/255d,43/255d,1),
                                    FontSize = 12,
                                    VerticalTextAlignment=TextAlignment.Center,
                                    HorizontalTextAlignment=TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    Margin = new Thickness(0,0,2,0),
                                    TextDecorations = TextDecorations.Strikethrough
                                }, Label.TextProperty, new Binding("hobby_price",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "{0}")),
                                WithBinding(new Label
                                {
                                    VerticalTextAlignment=TextAlignment.Center,
                                    FontSize = 12,
                                    HorizontalTextAlignment=TextAlignment.Center,
                                    TextDecorations = TextDecorations.Strikethrough,
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                }, Label.TextProperty, new Binding("hb_unit",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "币/{0}"))
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HeightRequest = 20,
                            Spacing = 0,
                            Children =
                            {
                                WithBinding(new Label
                                {
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                    VerticalTextAlignment=TextAlignment.Center,
                                    FontSize = 12,
                                    WidthRequest = 220,
                                    LineBreakMode = LineBreakMode.TailTruncation,
                                    MaxLines = 1,
                                }, Label.TextProperty, new Binding("autograph",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "{0}")),
                                WithBinding(new Label
                                {
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    TextDecorations = TextDecorations.Strikethrough,
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                    VerticalTextAlignment = TextAlignment.Center,
                                    FontSize = 12,
                                    Margin = new Thickness(0,0,2,0),
                                    Triggers =
                                    {
                                        new DataTrigger(typeof(Label))
                                        {
                                            // In the fourth row, the signature label is capped at
                                            // a width of 220 and one line, with tail truncation,
                                            // so a long autograph ends in an ellipsis instead of
                                            // pushing the prices away. The struck-through
                                            // hobby_price label after it is hidden when discount
                                            // is exactly "0". Any other discount value, including
                                            // one formatted differently such as "0.0", leaves it
                                            // shown.
                                            Binding=new Binding("discount"),
                                            Value = "0",
                                            Setters =
                                            {
                                                new Setter{Property=IsVisibleProperty,Value=false}
                                            }
                                        }
                                    }
                                }, Label.TextProperty, new Binding("hobby_price")),
                                WithBinding(new Label
                                {
                                    TextDecorations = TextDecorations.Strikethrough,
                                    TextColor = new Color(151/255d,151/255d,159/255d,1),
                                    FontSize = 12,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    Triggers =
                                    {
                                        new DataTrigger(typeof(Label))
                                        {
                                            // The hb_unit label carries the same discount trigger
                                            // as the price label before it, so the price and its
                                            // unit in this row always appear or disappear
                                            // together.
                                            Binding=new Binding("discount"),
                                            Value = "0",
                                            Setters =
                                            {
                                                new Setter{Property=IsVisibleProperty,Value=false}
                                            }
                                        }
                                    }
                                }, Label.TextProperty, new Binding("hb_unit",
                                    BindingMode.OneWay,
                                    null,
                                    null,
                                    "币/{0}"))
                            }
                        }
                    }
                };

                ((StackLayout)holderView.Content).Children.Add(contentView);

                // The card is returned only after contentView has been added. The cast is needed
                // because Frame.Content is typed as View, while Children exists only on the
                // StackLayout built above.
                return holderView;
            });

            // Assigning the template replaces any earlier one. Cards created from now on use this
            // factory, and the bindings in each card resolve against that card's item.
            HYListView.ItemTemplate = dataTemplate;
        }

        /// <summary>
        /// Attaches a binding and hands back the same object, so a binding can be declared inside a
        /// collection or object initializer, where only expressions are allowed. The constraint to
        /// BindableObject is what makes SetBinding available. The generic return type keeps the
        /// concrete type (Label, UriImageSource), so the result can be assigned to typed properties
        /// such as Content or Source.
        /// </summary>
        private static T WithBinding<T>(T bindable, BindableProperty property, BindingBase binding) where T : BindableObject
        {
            // The binding is set before the element is attached to any parent. It starts supplying
            // values when a BindingContext reaches the element, which for these views happens when
            // the list gives the card its item.
            bindable.SetBinding(property, binding);
            // Returns the same instance that was passed in, not a copy, so the caller's
            // initializer places exactly the object that now carries the binding.
            return bindable;
        }
    }
}
