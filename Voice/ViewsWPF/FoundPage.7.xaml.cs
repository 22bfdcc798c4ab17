/*
 * Builds the visual tree for one row of a post feed and returns it as a ViewCell whose controls
 * bind to the fields of the row's item. LoadDataTemplate assembles the row from top to bottom: a
 * header with avatar, name badges, ID and location, then the post text, a wrapping image grid, a
 * time label, a divider and three action buttons. CreateTrigger and CreateAction are helpers that
 * keep the many badge triggers and the identical action buttons to one call each. Tap handlers and
 * resource lookups come from root, so root must be set before the first row is built.
 */
using System;
using Xamarin.Forms;
using PanCardView.EventArgs;
using Voice.ViewsWPF;
using Acr.UserDialogs;
using Voice.Models;
using Voice.Common;
using Newtonsoft.Json;
using Plugin.Calendars;
using Xamarin.Essentials;
using Voice.Helpers;
using PanCardView;
using Plugin.Settings;
using Plugin.Geolocator;
using Voice.Networks;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace Voice.ViewsWPF
{
    public partial class FoundPage : ContentPage
    {
        private sealed partial class aip
        {
            /// <summary>
            /// Each call creates a new set of controls, triggers and gesture recognizers, so rows
            /// never share view instances. Only the colors declared below and the handlers taken
            /// from root are reused within a call. Every binding is relative to the row's item,
            /// which reaches these controls through the ViewCell's binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // These three colors are used across several rows of the card, so changing one
                // recolors every place that uses the variable.
                var darkText = Color.FromHex("#141418");
                var idText = Color.FromHex("#5F5F6B");
                var greyText = Color.FromHex("#97979F");

                // Avatar
                var avatarTap = new TapGestureRecognizer();
                // The avatar tap goes to the page's handler. Its CommandParameter is bound to
                // user_id, so the handler can read the user's ID from the tap event's parameter
                // rather than from the whole item.
                avatarTap.Tapped += root.Avatar_Tapped;
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");

                // DownsampleToViewSize makes the image load at about the 60x60 request instead of
                // the source size, which keeps memory low for long lists. AspectFit keeps
                // non-square avatars whole inside that box.
                var avatar = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
                avatar.GestureRecognizers.Add(avatarTap);
                // The corner transformation is applied to the loaded bitmap, rounding every corner
                // by 8, so the clipping happens in the image pipeline and not in the layout.
                avatar.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 8,
                    BottomRightCornerSize = 8,
                    TopLeftCornerSize = 8,
                    TopRightCornerSize = 8
                });

                // Name row
                var nickName = new Label
                {
                    TextColor = darkText,
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(6, 0, 4, 0)
                };
                nickName.SetBinding(Label.TextProperty, "nick_name");

                // The female icon is set as the starting source, so the icon is shown even when
                // sexuality matches neither trigger value.
                var sexIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "Assets/sexWIcon.png",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 11,
                    HeightRequest = 11,
                    Aspect = Aspect.AspectFit
                };
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
                // When the trigger stops matching, the source goes back to the initial
                // "Assets/sexWIcon.png", which is the same path as the one set by
                // the "0" trigger.
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));

                // The age sits next to the sex icon inside the colored pill, which is why its text
                // is white and small.
                var ageLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ageLabel.SetBinding(Label.TextProperty, "age");

                var sexContent = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                sexContent.Children.Add(sexIcon);
                sexContent.Children.Add(ageLabel);

                // A CornerRadius of 7.5 on a 15-high frame is exactly half the height, so the
                // badge draws as a pill with round ends. The pink background is the default
                // whenever neither trigger below matches.
                var sexFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7.5f,
                    BackgroundColor = Color.FromHex("#f93cb0"),
                    HeightRequest = 15
                };
                // The "0" trigger sets the same pink as the default, so only the "1" case changes
                // how the badge looks, switching it to blue.
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "0", VisualElement.BackgroundColorProperty, Color.FromHex("#f93cb0")));
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "1", VisualElement.BackgroundColorProperty, Color.FromHex("#35a5f9")));
                sexFrame.Content = sexContent;

                var vipLabel = new Label
                {
                    FontSize = 11,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The string format puts a V before the level, so a vip_level of 3 shows as "V3".
                vipLabel.SetBinding(Label.TextProperty, new Binding("vip_level", stringFormat: "V{0}"));

                var vipFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7.5f,
                    BackgroundColor = Color.FromHex("#FF2E2E"),
                    HeightRequest = 15
                };
                // The VIP badge is hidden only while vip_level matches "0". For any other value
                // the trigger is inactive and IsVisible goes back to its default of true.
                vipFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("vip_level"), "0", VisualElement.IsVisibleProperty, false));
                vipFrame.Content = vipLabel;

                // Title badge
                var namingLabel = new Label
                {
                    Margin = new Thickness(12, 0, 0, 0),
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The 12-unit left margin leaves room for the naming icon, which is drawn over the
                // left end of this frame.
                namingLabel.SetBinding(Label.TextProperty, "naming");

                // No BackgroundColor is set here, so for a naming_type outside 1 to 4 the frame
                // keeps the Frame default and only the four triggers below give it a color. The
                // radius of 8 on a height of 16 again yields a pill shape.
                var namingFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8f,
                    HeightRequest = 16
                };
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835")));
                namingFrame.Content = namingLabel;

                // The icon has no default source, so it shows nothing unless naming_type matches
                // one of the four values whose triggers set an image.
                var namingIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit
                };
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png")));

                // A RelativeLayout is used so the frame and icon can overlap. The frame is pinned
                // at the origin, and the icon, added afterwards without constraints, also lands at
                // the origin and draws on top because it is the later child.
                var namingLayout = new RelativeLayout
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20
                };
                // When naming is an empty string the whole title badge, both frame and icon, is
                // hidden, so users without a title show no empty pill.
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), new Binding("naming", BindingMode.TwoWay), "", VisualElement.IsVisibleProperty, false));
                namingLayout.Children.Add(namingFrame,
                    Constraint.RelativeToParent(parent => 0),
                    Constraint.RelativeToParent(parent => 0));
                namingLayout.Children.Add(namingIcon);

                // Children sit at zero spacing, and each badge adds its own 4-unit margin to keep
                // the gaps between them.
                var nameRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                nameRow.Children.Add(nickName);
                nameRow.Children.Add(sexFrame);
                nameRow.Children.Add(vipFrame);
                nameRow.Children.Add(namingLayout);

                // ID row
                var idRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6, 0, 4, 0)
                };
                // The "ID:" prefix is fixed text and the bound number follows as a separate label,
                // so the prefix does not depend on any string format.
                idRow.Children.Add(new Label
                {
                    Text = "ID:",
                    TextColor = idText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                });
                var userId = new Label
                {
                    TextColor = idText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                userId.SetBinding(Label.TextProperty, "user_id");
                idRow.Children.Add(userId);

                // Location and status row
                var locationRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6, -2, 4, 0)
                };
                var localName = new Label { TextColor = greyText, FontSize = 12 };
                localName.SetBinding(Label.TextProperty, "local_name");
                locationRow.Children.Add(localName);
                // The 1-wide, 12-high BoxView draws a thin vertical separator between the location
                // and the status text.
                locationRow.Children.Add(new BoxView
                {
                    WidthRequest = 1,
                    BackgroundColor = greyText,
                    HeightRequest = 12
                });
                locationRow.Children.Add(new Label
                {
                    Text = "在线",
                    TextColor = Color.FromHex("#2C9EFF"),
                    FontSize = 12
                });

                // FillAndExpand lets the text column take all the width the 60-wide avatar leaves
                // in the header.
                var infoColumn = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                infoColumn.Children.Add(nameRow);
                infoColumn.Children.Add(idRow);
                infoColumn.Children.Add(locationRow);

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 6, 0, 4),
                    Spacing = 0
                };
                header.Children.Add(avatar);
                header.Children.Add(infoColumn);

                // Post body
                var dynamicText = new Label
                {
                    Margin = new Thickness(0, 8),
                    TextColor = darkText,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center
                };
                dynamicText.SetBinding(Label.TextProperty, "dynamic_txt");

                // Row direction with wrapping makes the images flow left to right and break onto
                // new lines. Clipping keeps any oversized item inside the card.
                var images = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    IsClippedToBounds = true,
                    JustifyContent = FlexJustify.Start,
                    AlignItems = FlexAlignItems.Start
                };
                // img_url_list is the items source, and each entry is turned into a view by the
                // selector looked up below.
                images.SetBinding(BindableLayout.ItemsSourceProperty, "img_url_list");
                object imageTemplateSelector;
                // The selector is looked up first in root's own resources. Application resources
                // are searched only if that lookup fails and an Application exists. If neither
                // lookup finds it, the out variable is null and the layout gets a null selector.
                if (!root.Resources.TryGetValue("imageTemplateSelector", out imageTemplateSelector) && Application.Current != null)
                    Application.Current.Resources.TryGetValue("imageTemplateSelector", out imageTemplateSelector);
                images.SetValue(BindableLayout.ItemTemplateSelectorProperty, imageTemplateSelector);

                var timeLabel = new Label
                {
                    Text = "1小时以前",
                    TextColor = greyText,
                    FontSize = 12,
                    HeightRequest = 30,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var divider = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex("#E7EAF0"),
                    Margin = new Thickness(0, 10)
                };

                // Actions
                var actions = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.NoWrap,
                    JustifyContent = FlexJustify.SpaceBetween
                };
                // The three actions share one helper. Each passes one of root's handlers, which
                // gets the whole row item as its tap parameter.
                actions.Children.Add(CreateAction("Assets/RewardIcon.png", "打赏", greyText, root.RewardPop));
                actions.Children.Add(CreateAction("Assets/CommentIcon.png", "评论", greyText, root.CommentPop));
                actions.Children.Add(CreateAction("Assets/NLikeIcon.png", "点赞", greyText, root.PraisePop));

                // The order of children below sets the card's vertical order: header, text,
                // images, time, divider, actions.
                var card = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10),
                    Spacing = 0
                };
                card.Children.Add(header);
                card.Children.Add(dynamicText);
                card.Children.Add(images);
                card.Children.Add(timeLabel);
                card.Children.Add(divider);
                card.Children.Add(actions);

                // The card is wrapped in a ViewCell, which is the cell type a list expects its
                // template to produce.
                return new ViewCell { View = card };
            }

            /// <summary>
            /// Builds a DataTrigger with a single Setter. While the bound value equals value,
            /// property takes setterValue, and once they stop matching the property goes back to
            /// its earlier value. Several triggers on one property work as a value-to-setting
            /// table, as with naming_type 1 to 4.
            /// </summary>
            private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, object value, BindableProperty property, object setterValue)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = binding,
                    Value = value
                };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }

            /// <summary>
            /// Returns a tappable action button made of an icon and a caption, sized to take about
            /// a third of a flex row.
            /// </summary>
            private static StackLayout CreateAction(string icon, string text, Color textColor, EventHandler tapped)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                // Binding "." makes the CommandParameter the row's item itself, so every handler
                // gets the whole post and not a single field.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // The content row is centered within the action's area, so the icon and caption
                // sit in the middle of their third of the row.
                var content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 26
                };
                content.Children.Add(new Image
                {
                    Source = icon,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                });
                content.Children.Add(new Label
                {
                    Text = text,
                    TextColor = textColor,
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                });

                var action = new StackLayout { Spacing = 0 };
                // A relative basis of 0.33 makes each action start at 33% of the row width. With
                // three actions and SpaceBetween, the leftover 1% is spread between them.
                FlexLayout.SetBasis(action, new FlexBasis(0.33f, true));
                // The tap is attached to the outer layout, not to the icon or label, so a tap
                // anywhere in the action's area fires the handler.
                action.GestureRecognizers.Add(tap);
                action.Children.Add(content);
                return action;
            }
        }
    }
}
