/*
 * Builds the row template for a list of users. Each time the list needs a row, the factory below
 * creates a fresh ViewCell and its whole control tree, and every bound value is read from the item
 * the cell gets as its binding context. The row shows an avatar and a text column with three
 * lines: a name with a badge, a sex-and-age pill with a level image, and an ID with a fan count.
 * Three context actions and a tap on the row pass item values to the page's handlers. Per-item
 * appearance changes come from data triggers rather than from code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Returns a new DataTemplate on each call, and the lambda runs once per realized cell, so
        /// no control is shared between rows. No item data is held here; the bindings resolve
        /// against whichever item the list assigns. A recycled cell can therefore show a different
        /// item, and its triggers are re-evaluated when the binding context changes.
        /// </summary>
        public DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            var cell = new ViewCell();

            // The three context actions are appended in this order, which is the order
            // ContextActions lists them. Only this first one is marked IsDestructive, the flag
            // Xamarin.Forms uses to give an action the platform's destructive styling.
            var ChatMenuItem = new MenuItem
            {
                Text = "发送消息",
                IsDestructive = true,
                IconImageSource = "message_more.png"
            };
            ChatMenuItem.Clicked += MenuItemChatPage_Clicked;
            // CommandParameter is bound rather than set, so it follows the row's current item. The
            // Clicked handler receives the MenuItem as sender and can read the item's user_id from
            // it. All three actions bind the same user_id key, while the row tap and the ID label
            // below use to_user_id.
            ChatMenuItem.SetBinding(MenuItem.CommandParameterProperty, "user_id");
            cell.ContextActions.Add(ChatMenuItem);

            var AboutMenuItem = new MenuItem
            {
                Text = "查看资料"
            };
            AboutMenuItem.Clicked += MenuItemAboutMe_Clicked;
            AboutMenuItem.SetBinding(MenuItem.CommandParameterProperty, "user_id");
            cell.ContextActions.Add(AboutMenuItem);

            var SkillsMenuItem = new MenuItem
            {
                Text = "查看大神技能"
            };
            SkillsMenuItem.Clicked += MenuItemSkillsSpecifications_Clicked;
            SkillsMenuItem.SetBinding(MenuItem.CommandParameterProperty, "user_id");
            cell.ContextActions.Add(SkillsMenuItem);

            // Root of the row: the avatar on the left, then the text column. The padding is 0
            // left, 6 top, 14 right and 4 bottom; the avatar frame's own 10 left margin supplies
            // the left inset. Counting the vertical padding, the 60-unit avatar alone asks for 60
            // + 6 + 4 = 70 units of row height.
            var LayoutRoot = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 14, 4),
                Spacing = 0,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };

            // Although the recognizer is named for the avatar, it is attached to the whole
            // LayoutRoot, so a tap anywhere on the row fires FocusAvatar_Tapped. Its
            // CommandParameter is bound to to_user_id, and Tapped delivers that value in
            // TappedEventArgs.Parameter.
            var FocusAvatar = new TapGestureRecognizer();
            FocusAvatar.Tapped += FocusAvatar_Tapped;
            FocusAvatar.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
            LayoutRoot.GestureRecognizers.Add(FocusAvatar);
            // The image requests 80×80 but sits inside a 60×60 frame that has no padding and clips
            // to its rounded bounds, so the frame decides what is visible. AspectFill fills that
            // area and crops the overflow instead of letterboxing, so a non-square picture still
            // appears as a full square.
            var AvatarImage = new Image
            {
                HeightRequest = 80,
                WidthRequest = 80,
                Aspect = Aspect.AspectFill
            };
            AvatarImage.SetBinding(Image.SourceProperty, "avatar_url");
            // The Frame serves as a rounded clip: CornerRadius 8 with IsClippedToBounds cuts the
            // image's corners, and HasShadow false keeps it flat.
            var AvatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = new Thickness(10, 0, 6, 0),
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 8,
                Content = AvatarImage
            };
            LayoutRoot.Children.Add(AvatarFrame);

            // FillAndExpand makes the text column take all the width left after the avatar, so the
            // EndAndExpand children further down can push to its right edge. Its three lines use
            // StartAndExpand, CenterAndExpand and EndAndExpand, which spread them to top, middle
            // and bottom when the column is taller than their content.
            var VStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            var NameStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Color takes red, green and blue as fractions from 0 to 1, with alpha 1 for fully
            // opaque.
            var NickNameLabel = new Label
            {
                TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            NickNameLabel.SetBinding(Label.TextProperty, "nick_name");
            NameStack.Children.Add(NickNameLabel);

            // Holds the badge: a colored pill with text, with an icon layered over it. The fixed
            // height of 20 matches the icon's height, and the trigger below hides the whole badge
            // for some items.
            var VIPStackView = new RelativeLayout
            {
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20
            };

            // Hides the badge only when naming equals the empty string. A null naming does not
            // equal the trigger value, so the badge stays visible with an empty label, and its
            // look then depends on naming_type alone. When the cell moves to an item with text,
            // the trigger stops matching and IsVisible returns to its default true.
            VIPStackView.Triggers.Add(new DataTrigger(typeof(RelativeLayout))
            {
                Binding = new Binding("naming", BindingMode.OneWay),
                Value = "",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.IsVisibleProperty,
                        Value = false
                    }
                }
            });

            var NamingFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Both constraints multiply by 0, so they return 0 whatever the parent's position,
            // pinning the frame to the layout's top-left corner. NamingImage below gets no
            // constraints, so it also starts at the origin, which is why the two overlap.
            RelativeLayout.SetYConstraint(NamingFrame, Constraint.RelativeToParent((parent) =>
            {
                return parent.Y * 0;
            }));
            RelativeLayout.SetXConstraint(NamingFrame, Constraint.RelativeToParent((parent) =>
            {
                return parent.X * 0;
            }));

            // Picks the pill color from naming_type, with one trigger for each value "1" to "4".
            // The values are distinct, so at most one trigger matches at a time. Any other value,
            // including null, leaves the frame with its default background. The same four values
            // choose the icon below, so color and icon change together.
            NamingFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "1",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#5BAAFA")
                    }
                }
            });
            NamingFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "2",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#F98FD9")
                    }
                }
            });
            NamingFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "3",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#A791F9")
                    }
                }
            });
            NamingFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "4",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#F8C835")
                    }
                }
            });


            // The 12 left padding adds to the frame's 6, so the text starts about 18 units in,
            // clear of most of the 20-wide icon drawn at the layout's left edge. The label's
            // transparent background lets the frame's color show through.
            var NamingLabel = new Label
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
            NamingLabel.SetBinding(Label.TextProperty, "naming");
            // Children of a layout are drawn in the order they are added, so adding the pill
            // before NamingImage puts the icon on top of it.
            NamingFrame.Content = NamingLabel;
            ((Layout<View>)VIPStackView).Children.Add(NamingFrame);

            // No base Source is set, so for a naming_type outside "1" to "4" the image shows
            // nothing. When a recycled cell moves to such an item, the matching trigger's setter
            // is removed and Source falls back to that empty base value instead of keeping the
            // previous icon.
            var NamingImage = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFill
            };
            NamingImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "1",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/Naming_Day02.png"
                    }
                }
            });
            NamingImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "2",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/Naming_Week02.png"
                    }
                }
            });
            NamingImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "3",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/Naming_Month02.png"
                    }
                }
            });
            NamingImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("naming_type", BindingMode.OneWay),
                Value = "4",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/Naming_Year02.png"
                    }
                }
            });
            ((Layout<View>)VIPStackView).Children.Add(NamingImage);
            // The badge has no expand option, so it keeps its own width and sits right beside the
            // nickname.
            NameStack.Children.Add(VIPStackView);

            // vipView gets no children in this method. EndAndExpand lets it take the rest of the
            // name line's width, anchored at the right end.
            var vipView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            NameStack.Children.Add(vipView);
            VStack.Children.Add(NameStack);

            var BaseInfoStack1 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            // A rounded pill whose color comes from sexuality: "0" and "1" each set a color, and
            // any other value leaves the default background. Padding of 6 on the sides and none
            // vertically, with a height of 16, leaves room for the 11-unit icon and the size-11
            // age text.
            var SexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };

            SexFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("sexuality"),
                Value = "0",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#FF78CB")
                    }
                }
            });
            SexFrame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("sexuality"),
                Value = "1",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.FromHex("#68CFFF")
                    }
                }
            });

            var SexStackLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            // Unlike the badge icon, this image has a base Source equal to the "0" case. So for
            // sexuality "0", or for any value other than "1" including null, it shows that icon,
            // and only "1" switches it. The pill color has no such base value, so for other values
            // this icon appears on the frame's default background.
            var SexImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "Assets/sexWIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 11,
                HeightRequest = 11,
                Aspect = Aspect.AspectFill
            };

            SexImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("sexuality"),
                Value = "0",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/sexWIcon.png"
                    }
                }
            });
            SexImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("sexuality"),
                Value = "1",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/sexMIcon.png"
                    }
                }
            });

            SexStackLayout.Children.Add(SexImage);

            var AgeLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The label applies no format to age, so the bound value's string form appears as-is
            // next to the icon.
            AgeLabel.SetBinding(Label.TextProperty, "age");

            SexStackLayout.Children.Add(AgeLabel);
            SexFrame.Content = SexStackLayout;
            BaseInfoStack1.Children.Add(SexFrame);
            // AspectFit keeps the whole picture within 33×17 without cropping. The triggers map
            // vip_level "1" through "19" to one asset each, and "0" hides the image. There is no
            // base Source, so a level outside 0 to 19 leaves an empty but still visible 33×17
            // space.
            var VIPImageView = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center
            };

            // Only this trigger touches IsVisible. For example, when a recycled cell goes from
            // level "0" to "3", the hide setter is removed, IsVisible returns to true, and the V3
            // setter supplies the picture.
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "0",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.IsVisibleProperty,
                        Value = false
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "1",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V1.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "2",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V2.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "3",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V3.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "4",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V4.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "5",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V5.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "6",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V6.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "7",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V7.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "8",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V8.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "9",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V9.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "10",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V10.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "11",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V11.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "12",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V12.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "13",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V13.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "14",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V14.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "15",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V15.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "16",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V16.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "17",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V17.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "18",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V18.png"
                    }
                }
            });
            VIPImageView.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("vip_level"),
                Value = "19",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = "Assets/V19.png"
                    }
                }
            });
            // The stack's spacing is 0, so the gap between the sex pill and the level image comes
            // only from the pill's 4 right margin.
            BaseInfoStack1.Children.Add(VIPImageView);
            VStack.Children.Add(BaseInfoStack1);
            // With EndAndExpand this line sits at the foot of the column when there is spare
            // height. The ID is on the left, and the fan count is pushed to the right.
            var BaseInfoStack2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };

            var IDBaseInfoStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            // The fixed prefix and the bound value are separate labels in a zero-spacing stack, so
            // they read as one string; for example, a to_user_id of 1024 shows as "ID:1024".
            var IDLabel = new Label
            {
                Text = "ID:",
                TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center
            };
            IDBaseInfoStack.Children.Add(IDLabel);

            var IDLabel1 = new Label
            {
                TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Bound to to_user_id, the same key the row tap passes to its handler, whereas the
            // context actions pass user_id.
            IDLabel1.SetBinding(Label.TextProperty, "to_user_id");
            IDBaseInfoStack.Children.Add(IDLabel1);
            BaseInfoStack2.Children.Add(IDBaseInfoStack);

            // EndAndExpand takes the spare width after the ID block and keeps the fan count at the
            // right end of the line. This stack keeps the default spacing of 6, so unlike the ID
            // pair there is a gap between the prefix label and the number.
            var FansStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var FansLabel = new Label
            {
                Text = "粉丝数：",
                TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                FontSize = 10
            };
            FansStack.Children.Add(FansLabel);

            var FansCountLabel = new Label
            {
                TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                FontSize = 10
            };
            FansCountLabel.SetBinding(Label.TextProperty, "fans_count");
            FansStack.Children.Add(FansCountLabel);
            BaseInfoStack2.Children.Add(FansStack);
            VStack.Children.Add(BaseInfoStack2);
            LayoutRoot.Children.Add(VStack);

            // The finished tree becomes the cell's content. Its bindings take values once the list
            // sets the cell's binding context to an item, which happens after this factory returns
            // the cell.
            cell.View = LayoutRoot;
            return cell;
        });
    }
}
