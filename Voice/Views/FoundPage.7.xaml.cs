/*
 * Builds, entirely in code, the list cell for one entry of this page's list: a white card with an
 * avatar, a name row of badges, ID and status lines, a text body, a wrapping image strip and a row
 * of three tappable actions. Each visible value comes from a binding path resolved against the
 * cell's BindingContext, so one cell works for any item exposing those property names. Badge
 * colours, icons and visibility are switched by data triggers made by CreateDataTrigger rather
 * than by code-behind logic. Shared styling objects are looked up through FindTemplateResource,
 * which tries the page's resources before the application's.
 */
using System;
using System.Dynamic;
using System.Net.Http;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.Settings;
using Voice.Models;
using Voice.Service;
using Voice.Views.Chat;
using Voice.Views.Level;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Voice.Models.Button;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        /// <summary>
        /// Builds a new cell on each call, with no state shared between cells, so it fits as a
        /// template factory. Every binding path here must exist on the bound item; a missing path
        /// leaves that view at its default look rather than failing.
        /// </summary>
        private ViewCell CreateDynamicCell()
        {
            var cell = new ViewCell();

            // Zero spacing means all vertical gaps inside the card come from the explicit margins
            // and paddings below.
            var card = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Spacing = 0
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                Spacing = 0
            };

            var avatar = new CachedImage
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The image source is bound straight to the item's avatar_url, and CachedImage handles
            // loading and caching it.
            avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            // The tap handler receives the item's user_id as the gesture's CommandParameter, which
            // arrives in TappedEventArgs.Parameter, not the whole item.
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
            avatar.GestureRecognizers.Add(avatarTap);
            // Rounds all four corners of the loaded avatar bitmap by 8 each, so the rounding is in
            // the image itself rather than a clipping container.
            avatar.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.AllRounded,
                BottomLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                TopLeftCornerSize = 8,
                TopRightCornerSize = 8
            });
            header.Children.Add(avatar);

            var info = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var nickName = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(6, 0, 4, 0)
            };
            nickName.SetBinding(Label.TextProperty, "nick_name");
            nameRow.Children.Add(nickName);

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
            // Only the values "0" and "1" set a background; any other sexuality value leaves the
            // frame at its default colour.
            sexFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            // The source set here is the fallback shown when sexuality matches neither trigger;
            // when it is "0" the trigger sets the same file again.
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "sexWIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                Aspect = Aspect.AspectFit
            };
            sexIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            sexIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            sexContent.Children.Add(sexIcon);

            var age = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            age.SetBinding(Label.TextProperty, "age");
            sexContent.Children.Add(age);

            sexFrame.Content = sexContent;
            nameRow.Children.Add(sexFrame);

            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // A vip_level of 0 hides the badge entirely and frees its space in the row.
            vipIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "vip_level", "0", VisualElement.IsVisibleProperty, false));
            // Adds one trigger per level from 1 to 19, each pointing at "V" plus the level, for
            // example level 7 loads "V7.png". A level above 19 matches no trigger, so the image
            // stays visible with no source.
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "vip_level", level.ToString(), Image.SourceProperty, ImageSource.FromFile("V" + level + ".png")));
            }
            nameRow.Children.Add(vipIcon);

            var namingLayout = new RelativeLayout
            {
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20
            };
            // The badge group is hidden only when naming equals the empty string; any other value,
            // including a missing one, keeps it visible.
            namingLayout.Triggers.Add(CreateDataTrigger(typeof(RelativeLayout), "naming", "", VisualElement.IsVisibleProperty, false, BindingMode.TwoWay));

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
            // Each naming_type from "1" to "4" gets its own background; other values leave the
            // frame uncoloured.
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));

            // The 12-unit left margin leaves room for the icon added later, which sits at the
            // layout's origin and overlaps the frame's left edge.
            var naming = new Label
            {
                Margin = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            naming.SetBinding(Label.TextProperty, "naming");
            namingFrame.Content = naming;
            // Places the frame at x 0 and y 2; with a 16-high frame in a 20-high layout, that
            // leaves 2 units above and below, centring it on the 20-high icon.
            namingLayout.Children.Add(namingFrame,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 2));

            // Added without constraints, so RelativeLayout puts it at the top-left corner, on top
            // of the frame drawn before it.
            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // Uses the same naming_type values "1" to "4" as the frame triggers, so colour and
            // icon change together.
            namingIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png"), BindingMode.TwoWay));
            namingIcon.Triggers.Add(CreateDataTrigger(typeof(Image), "naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png"), BindingMode.TwoWay));
            namingLayout.Children.Add(namingIcon);

            nameRow.Children.Add(namingLayout);
            info.Children.Add(nameRow);

            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0, 4, 0)
            };
            idRow.Children.Add(new Label
            {
                Text = "ID:",
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            });
            var userId = new Label
            {
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            userId.SetBinding(Label.TextProperty, "user_id");
            idRow.Children.Add(userId);
            info.Children.Add(idRow);

            // The -2 top margin pulls this row slightly up toward the ID row.
            var statusRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, -2, 4, 0)
            };
            var localName = new Label
            {
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            localName.SetBinding(Label.TextProperty, "local_name");
            statusRow.Children.Add(localName);
            statusRow.Children.Add(new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = Color.FromHex("#97979F"),
                HeightRequest = 12
            });
            var online = new Label
            {
                Text = "在线",
                FontSize = 12
            };
            // MainColor must resolve to a Color, because a missing key returns null and unboxing
            // null into Color throws while the cell is built.
            online.TextColor = (Color)FindTemplateResource("MainColor");
            statusRow.Children.Add(online);
            info.Children.Add(statusRow);

            header.Children.Add(info);
            card.Children.Add(header);

            var dynamicText = new Label
            {
                Margin = new Thickness(0, 8),
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            dynamicText.SetBinding(Label.TextProperty, "dynamic_txt");
            card.Children.Add(dynamicText);

            // Wrapping flex row, so pictures flow onto new lines instead of widening the card.
            var images = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                IsClippedToBounds = true,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start
            };
            // BindableLayout creates one child per entry of img_url_list and rebuilds the children
            // when that source changes.
            images.SetBinding(BindableLayout.ItemsSourceProperty, "img_url_list");
            // The selector chooses a template per image entry; it must be registered under
            // imageTemplateSelector in the page or application resources, or the cast is given
            // null.
            BindableLayout.SetItemTemplateSelector(images, (DataTemplateSelector)FindTemplateResource("imageTemplateSelector"));
            card.Children.Add(images);

            // This text is fixed and is not bound to the item.
            card.Children.Add(new Label
            {
                Text = "1小时以前",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12,
                HeightRequest = 30,
                VerticalTextAlignment = TextAlignment.Center
            });

            card.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E7EAF0"),
                Margin = new Thickness(0, 10)
            });

            // NoWrap with SpaceBetween keeps the three actions on one line and spreads whatever
            // width their bases leave over across the gaps.
            var actions = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                JustifyContent = FlexJustify.SpaceBetween
            };
            actions.Children.Add(CreateActionItem("RewardIcon.png", "打赏", RewardPop));
            actions.Children.Add(CreateActionItem("CommentIcon.png", "评论", CommentPop));
            actions.Children.Add(CreateActionItem("NLikeIcon.png", "点赞", PraisePop));
            card.Children.Add(actions);

            cell.View = card;
            return cell;
        }

        /// <summary>
        /// Builds one action button; the icon and label are static and only the tap handler differs
        /// between the three uses.
        /// </summary>
        private StackLayout CreateActionItem(string icon, string text, EventHandler tapped)
        {
            var item = new StackLayout { Spacing = 0 };
            // A relative basis of 0.33 gives each of the three items about a third of the row, for
            // example 330 of 1000 units, with the remaining 10 split into the gaps by
            // SpaceBetween.
            FlexLayout.SetBasis(item, new FlexBasis(0.33f, true));

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            // The path "." binds the whole item as CommandParameter, so the handler knows which
            // entry was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            item.GestureRecognizers.Add(tap);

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
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            });
            item.Children.Add(content);

            return item;
        }

        /// <summary>
        /// Wraps a single-setter DataTrigger: while the binding at path matches value, property on
        /// the target takes setterValue, and it reverts when the match ends.
        /// </summary>
        private static DataTrigger CreateDataTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            // One setter per trigger keeps each condition tied to exactly one property change, so
            // several triggers can target different properties on the same view.
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        /// <summary>
        /// Looks a key up in the page's own resource dictionary first, so a page entry hides an
        /// application entry with the same key.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to application-wide resources; the null-conditional check covers the case
            // where no Application instance exists yet.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Returns null when neither dictionary holds the key, so callers casting to a value
            // type such as Color need the key present.
            return null;
        }
    }
}
