/*
 * Builds one list row as a white card inside a ViewCell. Its avatar, name, gender and age badge,
 * VIP badge, post text and image grid take their values from the row item's avatar_url, nick_name,
 * sexuality, age, vip_level, dynamic_txt and img_url_list. LoadDataTemplate assembles nested
 * layouts from top to bottom (header, post text, image grid, place and time line, separator,
 * action bar) and attaches each to its parent before returning the cell. It reads two members of
 * its own object: parentValues, which it searches for an image template selector, and root, whose
 * RewardPop, CommentPop and PraisePop handlers receive taps. The title, game, price, place and
 * time texts are fixed literals and are not bound.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using Xamarin.Forms;

namespace Voice.Views {
    
    
    /// <summary>
    /// AboutMePage
    /// </summary>
    public partial class AboutMePage : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class du
        {
            /// <summary>
            /// Each call builds a separate visual tree, so every row gets its own controls and
            /// bindings. The return type is object, but the value is always the ViewCell made
            /// below.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The cell's BindingContext becomes the row item. Every string binding path below
                // is resolved against that item and not against the page.
                var viewCell = new ViewCell();

                // The card's bottom margin of 6 shows the list background between cards. A top
                // padding of 6 with no bottom padding leaves the action bar's own margin to set
                // the gap at the card's foot.
                var cardLayout = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10, 6, 10, 0),
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 0, 6)
                };

                // Header: avatar and user details
                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                // The avatar is a fixed 40 by 40 square. With AspectFit, a non-square picture is
                // letterboxed inside that square rather than cropped.
                var avatarImage = new global::FFImageLoading.Forms.CachedImage
                {
                    // Decoding the image at the view's size keeps memory use tied to 40 by 40
                    // rather than to the full source resolution.
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 40,
                    WidthRequest = 40
                };
                // The source comes from the item's avatar_url. If that value changes on the item,
                // the image reloads through the binding.
                avatarImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, "avatar_url");
                // All four corners get the same 8 unit radius. Listing each size keeps that true
                // if CornersTransformType is later narrowed to fewer corners.
                avatarImage.Transformations.Add(new global::FFImageLoading.Transformations.CornersTransformation
                {
                    CornersTransformType = global::FFImageLoading.Transformations.CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 8,
                    BottomRightCornerSize = 8,
                    TopLeftCornerSize = 8,
                    TopRightCornerSize = 8
                });
                // The avatar is the first child of the horizontal header, so it sits at the card's
                // left edge and the info column fills the rest.
                headerLayout.Children.Add(avatarImage);

                // FillAndExpand lets this column take all the width left beside the 40 unit
                // avatar. The left margin of 6 keeps the text clear of the picture.
                var infoLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Margin = new Thickness(6, 0, 0, 0)
                };

                // This row holds the nickname followed by the title badge, laid out left to right.
                var nameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16
                };
                // The nickname text binds to nick_name on the row item.
                nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
                nameLayout.Children.Add(nickNameLabel);

                // A RelativeLayout is used here so the week image can be stacked over the title
                // frame instead of placed beside it. The height of 20 matches that image.
                var titleBadgeLayout = new RelativeLayout
                {
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 20,
                    Margin = new Thickness(8, 0, 0, 0)
                };

                var titleFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7,
                    BackgroundColor = Color.FromHex("#f71a72"),
                    HeightRequest = 14
                };
                // Multiplying parent.Y by zero discards the parent's position. The constraint
                // always yields 3, so the frame sits 3 units down inside the badge area, and its
                // height of 14 plus 3 leaves it inside the 20 unit height.
                RelativeLayout.SetYConstraint(titleFrame, Constraint.RelativeToParent(parent => parent.Y * 0 + 3));
                // The X constraint also always yields 0, pinning the frame to the badge area's
                // left edge.
                RelativeLayout.SetXConstraint(titleFrame, Constraint.RelativeToParent(parent => parent.X * 0));

                // The 12 unit left margin inside the frame's 6 unit padding moves the text 18
                // units right of the frame's left edge. That leaves room for the icon drawn over
                // that end.
                var titleLabel = new Label
                {
                    Text = "高高兴兴啊啊啊啊啊a",
                    Margin = new Thickness(12, 0, 0, 0),
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Casting to ICollection<View> calls the plain Add without constraint arguments,
                // so the X and Y constraints already attached to titleFrame are the ones used.
                titleFrame.Content = titleLabel;
                ((ICollection<View>)titleBadgeLayout.Children).Add(titleFrame);

                // The week image gets no constraints, so the RelativeLayout places it at the
                // layout's origin. Because it is added after the frame, it is drawn on top of the
                // frame's left end.
                var weekImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "Naming_Week02.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit
                };
                ((ICollection<View>)titleBadgeLayout.Children).Add(weekImage);

                // The badge follows the nickname in the horizontal row, and its 8 unit left margin
                // separates the two.
                nameLayout.Children.Add(titleBadgeLayout);
                infoLayout.Children.Add(nameLayout);

                // EndAndExpand takes the spare height in the info column and places this row at
                // the bottom, level with the foot of the avatar.
                var tagsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                var badgesLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                // Gender and age badge
                var genderFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7,
                    BackgroundColor = Color.FromHex("#f93cb0"),
                    HeightRequest = 14
                };
                // Two data triggers compare sexuality with "0" and "1", and each sets its own
                // background colour. For any other value the frame keeps the colour set in its
                // initializer, which matches the "0" case.
                genderFrame.Triggers.Add(new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("sexuality"),
                    Value = "0",
                    Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#f93cb0") } }
                });
                genderFrame.Triggers.Add(new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("sexuality"),
                    Value = "1",
                    Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#35a5f9") } }
                });

                var genderLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };

                var genderImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "sexWIcon.png",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit
                };
                // The icon follows the same sexuality values as the frame's colour. For a value
                // that matches neither trigger, the file set in the initializer is shown.
                genderImage.Triggers.Add(new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("sexuality"),
                    Value = "0",
                    Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexWIcon.png") } }
                });
                genderImage.Triggers.Add(new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("sexuality"),
                    Value = "1",
                    Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexMIcon.png") } }
                });
                genderLayout.Children.Add(genderImage);

                var ageLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The age text is bound directly, with no format string, so the item's age value
                // is shown as it is.
                ageLabel.SetBinding(Label.TextProperty, "age");
                genderLayout.Children.Add(ageLabel);

                genderFrame.Content = genderLayout;
                badgesLayout.Children.Add(genderFrame);

                // VIP level badge
                var vipFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7,
                    BackgroundColor = Color.FromHex("#ff2e2e"),
                    HeightRequest = 14
                };
                // When vip_level equals "0", the whole VIP badge is hidden. When the trigger no
                // longer matches, IsVisible returns to true.
                vipFrame.Triggers.Add(new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("vip_level"),
                    Value = "0",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
                });

                var vipLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The format string puts a V before the level. For example, a vip_level of 3 is
                // shown as "V3".
                vipLabel.SetBinding(Label.TextProperty, new Binding("vip_level", stringFormat: "V{0}"));
                vipFrame.Content = vipLabel;
                badgesLayout.Children.Add(vipFrame);

                // Gender and VIP badges share one inner row so they stay together on the left,
                // while the game frame below is pushed right.
                tagsLayout.Children.Add(badgesLayout);

                // Game and price
                var gameFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(10, 0),
                    HeightRequest = 20,
                    CornerRadius = 10,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex("#e7eaf0")
                };

                var gameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0
                };

                // The game name is fixed text and not bound to the row item. Its 10 unit right
                // margin separates it from the price.
                var gameLabel = new Label
                {
                    Text = "王者荣耀",
                    FontSize = 14,
                    TextColor = Color.FromHex("#97979f"),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                gameLayout.Children.Add(gameLabel);

                var priceLabel = new Label
                {
                    Text = "25币/时",
                    FontSize = 14,
                    TextColor = Color.FromHex("#e2442b"),
                    VerticalOptions = LayoutOptions.Center
                };
                gameLayout.Children.Add(priceLabel);

                gameFrame.Content = gameLayout;
                tagsLayout.Children.Add(gameFrame);

                // Nesting order matters here. Tags go into the info column, the info column goes
                // into the header beside the avatar, and the header goes into the card as its
                // first row.
                infoLayout.Children.Add(tagsLayout);
                headerLayout.Children.Add(infoLayout);
                cardLayout.Children.Add(headerLayout);

                // Post text
                var dynamicTextLabel = new Label
                {
                    Margin = new Thickness(0, 8),
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The post text binds to dynamic_txt on the row item.
                dynamicTextLabel.SetBinding(Label.TextProperty, "dynamic_txt");
                cardLayout.Children.Add(dynamicTextLabel);

                // Post images
                var imagesLayout = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    IsClippedToBounds = true,
                    JustifyContent = FlexJustify.Start,
                    AlignItems = FlexAlignItems.Start
                };
                // BindableLayout makes one child for each entry in img_url_list. Each child's view
                // comes from the template selector found below.
                imagesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "img_url_list");

                // The lookup uses a resource key, so the selector can be defined by any enclosing
                // element or by the application.
                object imageTemplateSelector = null;
                if (parentValues != null)
                {
                    // Entries in parentValues are searched in order, and the first VisualElement
                    // whose resources hold the key wins. Entries that are not VisualElements, or
                    // that have no resources, are passed over.
                    foreach (var parent in parentValues)
                    {
                        var element = parent as VisualElement;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue("imageTemplateSelector", out imageTemplateSelector))
                            break;
                    }
                }
                // The application's resources are tried only when no entry in parentValues
                // supplied the selector.
                if (imageTemplateSelector == null && Application.Current != null && Application.Current.Resources != null)
                    Application.Current.Resources.TryGetValue("imageTemplateSelector", out imageTemplateSelector);
                // If neither search finds the key, the value set here stays null.
                imagesLayout.SetValue(BindableLayout.ItemTemplateSelectorProperty, imageTemplateSelector);
                cardLayout.Children.Add(imagesLayout);

                // Location and time
                var placeLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                // The place pill repeats the height of 20 and corner radius of 10 used by the game
                // pill, so both render as fully rounded capsules.
                var siteFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(4, 0),
                    HeightRequest = 20,
                    Margin = new Thickness(0, 0, 6, 0),
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.FromHex("#e7eaf0"),
                    CornerRadius = 10
                };

                var siteLayout = new StackLayout
                {
                    Padding = new Thickness(4, 0),
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };

                var siteImage = new Image
                {
                    Source = "siteIcon.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 10,
                    WidthRequest = 7,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 6, 0)
                };
                siteLayout.Children.Add(siteImage);

                // The place name is fixed text and not bound to the row item.
                var siteLabel = new Label
                {
                    Text = "星河广场",
                    TextColor = Color.FromHex("#97979f"),
                    FontSize = 10,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                siteLayout.Children.Add(siteLabel);

                siteFrame.Content = siteLayout;
                placeLayout.Children.Add(siteFrame);

                // The time text is fixed and not bound to the row item. Its height of 20 matches
                // the place pill beside it, so the two line up on one baseline row.
                var timeLabel = new Label
                {
                    Text = "1小时以前",
                    TextColor = Color.FromHex("#97979f"),
                    FontSize = 12,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                placeLayout.Children.Add(timeLabel);

                cardLayout.Children.Add(placeLayout);

                // The 1 unit BoxView draws a thin rule across the card, 6 units below the place
                // line.
                var separator = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex("#e7eaf0"),
                    Margin = new Thickness(0, 6, 0, 0)
                };
                cardLayout.Children.Add(separator);

                // Actions: reward, comment, praise
                var actionsLayout = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.NoWrap,
                    JustifyContent = FlexJustify.SpaceBetween,
                    Margin = new Thickness(0, 6, 0, 6)
                };

                var rewardLayout = new StackLayout { Spacing = 0 };
                // A relative basis of 0.33 gives each of the three actions a third of the bar's
                // width. For example, on a 300 unit bar each gets 99 units, and SpaceBetween
                // shares the remaining 3 units between them.
                FlexLayout.SetBasis(rewardLayout, new FlexBasis(0.33f, true));
                var rewardTap = new TapGestureRecognizer();
                // The handler is attached to root and not to this row, so every row's reward tap
                // reaches the same method. The handler tells rows apart only through the command
                // parameter.
                rewardTap.Tapped += root.RewardPop;
                // The path "." binds CommandParameter to the row item itself. Its tapped event
                // arguments can therefore carry the item that was tapped.
                rewardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // The recognizer sits on the whole third-width column and not just on the icon, so
                // a tap anywhere in that column counts.
                rewardLayout.GestureRecognizers.Add(rewardTap);

                // Centring this inner row places the icon and label in the middle of its third of
                // the bar. The height of 26 matches the icon.
                var rewardContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 26
                };
                rewardContent.Children.Add(new Image
                {
                    Source = "RewardIcon.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 26,
                    WidthRequest = 26,
                    BackgroundColor = Color.Transparent
                });
                rewardContent.Children.Add(new Label
                {
                    Text = "打赏",
                    TextColor = Color.FromHex("#97979f"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                });
                rewardLayout.Children.Add(rewardContent);
                actionsLayout.Children.Add(rewardLayout);

                var commentLayout = new StackLayout { Spacing = 0 };
                FlexLayout.SetBasis(commentLayout, new FlexBasis(0.33f, true));
                var commentTap = new TapGestureRecognizer();
                // Comment taps follow the same pattern as reward taps. They share a handler on
                // root and carry the row item as the parameter.
                commentTap.Tapped += root.CommentPop;
                commentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                commentLayout.GestureRecognizers.Add(commentTap);

                var commentContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 26
                };
                commentContent.Children.Add(new Image
                {
                    Source = "CommentIcon.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 26,
                    WidthRequest = 26,
                    BackgroundColor = Color.Transparent
                });
                commentContent.Children.Add(new Label
                {
                    Text = "评论",
                    TextColor = Color.FromHex("#97979f"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                });
                commentLayout.Children.Add(commentContent);
                actionsLayout.Children.Add(commentLayout);

                var praiseLayout = new StackLayout { Spacing = 0 };
                FlexLayout.SetBasis(praiseLayout, new FlexBasis(0.33f, true));
                var praiseTap = new TapGestureRecognizer();
                // Praise taps also go to one handler on root and carry the row item. The icon here
                // is a fixed file, and no binding changes it.
                praiseTap.Tapped += root.PraisePop;
                praiseTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                praiseLayout.GestureRecognizers.Add(praiseTap);

                var praiseContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 26
                };
                praiseContent.Children.Add(new Image
                {
                    Source = "NLikeIcon.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 26,
                    WidthRequest = 26,
                    BackgroundColor = Color.Transparent
                });
                praiseContent.Children.Add(new Label
                {
                    Text = "点赞",
                    TextColor = Color.FromHex("#97979f"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                });
                praiseLayout.Children.Add(praiseContent);
                actionsLayout.Children.Add(praiseLayout);

                // The action bar is the card's last child, so its bottom margin of 6 forms the
                // card's bottom spacing.
                cardLayout.Children.Add(actionsLayout);

                // Setting View last hands the cell a finished tree. The row's bindings resolve
                // once the list assigns the cell its BindingContext.
                viewCell.View = cardLayout;
                return viewCell;
            }
        }
    }
}

#pragma warning restore 1591
