/*
 * Builds, in code, the view for one row of a naming-history list. LoadDataTemplate assembles a
 * horizontal row with a rounded avatar, a column of nickname, badges and end time, and a
 * naming-type column on the right. The row's look depends on the bound item through data triggers
 * rather than converters. CreateTrigger and CreateSetter only package a binding, a match value and
 * property setters into those triggers. Every call returns a fresh view tree, so cells share no
 * state.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class NamingRightPage : ContentPage
    {
        private sealed partial class BeNamingHistoryTemplate
        {
            internal NamingRightPage root;
            /// <summary>
            /// Each call builds a complete, independent ViewCell whose bindings resolve against the
            /// cell's BindingContext, the list item it shows. It reads avatar_url, user_nick_name,
            /// sexuality, age, vip_level, end_time_string and naming_type. It is returned as object
            /// rather than as ViewCell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // DownsampleToViewSize makes FFImageLoading decode the picture at the 60x60
                // request rather than at full size, which keeps memory low when many rows scroll.
                var avatar = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("avatar_url"));
                // AllCut with 8 on every corner cuts all four corners of the avatar, not just some
                // of them.
                avatar.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.AllCut,
                    BottomLeftCornerSize = 8,
                    BottomRightCornerSize = 8,
                    TopLeftCornerSize = 8,
                    TopRightCornerSize = 8
                });

                var nickName = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                nickName.SetBinding(Label.TextProperty, new Binding("user_nick_name"));

                // The source set here is the fallback. When no trigger below matches, for example
                // a sexuality other than "0" or "1", the icon stays sexWIcon.png. So the "0"
                // trigger reproduces the default and only "1" changes the picture.
                var genderIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("sexWIcon.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit
                };
                genderIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "0",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("sexWIcon.png"))));
                genderIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "1",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("sexMIcon.png"))));

                var age = new Label
                {
                    TextColor = Color.White,
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                age.SetBinding(Label.TextProperty, new Binding("age"));

                var genderLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                genderLayout.Children.Add(genderIcon);
                genderLayout.Children.Add(age);

                // The frame has no base background, so a sexuality matching neither trigger leaves
                // the pill uncoloured. With CornerRadius 8, HeightRequest 16 and clipping on, it
                // renders as a pill around the icon and age, with 6 units of horizontal padding.
                var genderFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16
                };
                genderFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "0",
                    CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB"))));
                genderFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "1",
                    CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF"))));
                genderFrame.Content = genderLayout;

                // The badge has no base source, so a vip_level outside 0 to 19, or null, leaves it
                // visible with no picture.
                var vipBadge = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                // Level "0" hides the badge entirely instead of picking an image. Because the
                // trigger stops applying when the value changes, IsVisible returns to true for
                // other levels.
                vipBadge.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), "0",
                    CreateSetter(VisualElement.IsVisibleProperty, false)));
                // Adds one trigger per level, 19 in all, mapping the level to a file name. For
                // example, level 7 matches "7" and loads "V7.png". Together with the level-0
                // trigger, the badge carries 20 triggers.
                for (int level = 1; level <= 19; level++)
                {
                    vipBadge.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), level.ToString(),
                        CreateSetter(Image.SourceProperty, ImageSource.FromFile("V" + level + ".png"))));
                }

                var badges = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    Spacing = 0
                };
                badges.Children.Add(genderFrame);
                badges.Children.Add(vipBadge);

                var endTime = new Label
                {
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The end time arrives as an already formatted string. The binding's stringFormat
                // only wraps it in a fixed prefix, so no date formatting happens here.
                endTime.SetBinding(Label.TextProperty, new Binding("end_time_string", stringFormat: "冠名结束时间:{0}"));

                var info = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(6, 0, 0, 0)
                };
                info.Children.Add(nickName);
                info.Children.Add(badges);
                info.Children.Add(endTime);

                // Like the badge, the icon has no base source. Only naming_type values "1" to "4"
                // show a picture.
                var namingIcon = new Image
                {
                    WidthRequest = 30,
                    Aspect = Aspect.AspectFit
                };
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "1",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png"))));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "2",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png"))));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "3",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png"))));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "4",
                    CreateSetter(Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png"))));

                var namingLabel = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(0, 4, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Each naming type sets both caption and colour at once through the params setters
                // of CreateTrigger. Any other value leaves the label with no text.
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "1",
                    CreateSetter(Label.TextProperty, "日冠"),
                    CreateSetter(Label.TextColorProperty, Color.FromHex("#5BAAFA"))));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "2",
                    CreateSetter(Label.TextProperty, "周冠"),
                    CreateSetter(Label.TextColorProperty, Color.FromHex("#F98FD9"))));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "3",
                    CreateSetter(Label.TextProperty, "月冠"),
                    CreateSetter(Label.TextColorProperty, Color.FromHex("#A791F9"))));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "4",
                    CreateSetter(Label.TextProperty, "年冠"),
                    CreateSetter(Label.TextColorProperty, Color.FromHex("#F8C835"))));

                // EndAndExpand takes the leftover width of the row and pushes this column to the
                // right edge. The 20-unit right margin keeps it off that edge.
                var namingColumn = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 20, 0)
                };
                namingColumn.Children.Add(namingIcon);
                namingColumn.Children.Add(namingLabel);

                // This local is the row's outer layout. Thickness(0, 10) adds 10 units above and
                // below each row and none at the sides.
                var root = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Margin = new Thickness(0, 10)
                };
                root.Children.Add(avatar);
                root.Children.Add(info);
                root.Children.Add(namingColumn);

                return new ViewCell { View = root };
            }

            /// <summary>
            /// Wraps a binding, the value it must match and any number of setters into one
            /// DataTrigger for elements of targetType. Setters are added in the order given. With
            /// no setters the trigger matches but changes nothing.
            /// </summary>
            private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, string value, params Setter[] setters)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = binding,
                    Value = value
                };
                foreach (var setter in setters)
                {
                    trigger.Setters.Add(setter);
                }
                return trigger;
            }

            /// <summary>
            /// Pairs a bindable property with the value a trigger applies while its condition
            /// holds. The value object is stored as passed.
            /// </summary>
            private static Setter CreateSetter(BindableProperty property, object value)
            {
                return new Setter { Property = property, Value = value };
            }
        }
    }
}
