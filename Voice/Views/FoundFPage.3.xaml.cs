/*
 * Builds the rows of a feed of user posts in code rather than XAML: each row is a header with
 * avatar, name, gender and age, vip mark, title, id and location, then the post text, a picture
 * area, a time line and three action buttons. The constructor stores the incoming props on root
 * before anything else runs. FoundItemTemplate hands CreateFoundCell to a DataTemplate, so a fresh
 * view tree is built for every row, and each row's labels and triggers read their values from that
 * row's binding context by property name. MainColor and CreateAction are helpers that
 * CreateFoundCell calls while it assembles the row.
 */
using FFImageLoading.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using PanCardView;
using PanCardView.Controls;
using Plugin.AudioRecorder;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Voice.Services;
using Voice.Static;
using Voice.ViewModels;
using Voice.Views.Components;
using Voice.Views.PopupPages;
using Voice.Views.ViewCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundFPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent must run before the assignment below, because root is created by the
        /// loaded XAML.
        /// </summary>
        public FoundFPage(props data)
        {
            InitializeComponent();
            // The passed props object is kept on root as data, without any copying or checks in
            // this page.
            root.data = data;
        }

        /// <summary>
        /// Each read of this property creates a new DataTemplate, and the template calls
        /// CreateFoundCell once for every row it renders.
        /// </summary>
        private DataTemplate FoundItemTemplate => new DataTemplate(CreateFoundCell);

        /// <summary>
        /// Looks for MainColor in the page's own Resources first and then in the application
        /// resources, so a page-level entry takes priority over the app-wide one.
        /// </summary>
        private Color MainColor()
        {
            if (Resources != null && Resources.TryGetValue("MainColor", out var value))
            {
                return (Color)value;
            }
            // The indexer throws if the application has no MainColor key, and the cast throws if
            // the stored value is not a Color.
            return (Color)Application.Current.Resources["MainColor"];
        }

        /// <summary>
        /// Every call returns a new, unshared ViewCell, so the gesture handlers and triggers added
        /// below belong to that one row only.
        /// </summary>
        private ViewCell CreateFoundCell()
        {
            var cell = new ViewCell();
            var body = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Spacing = 0
            };

            // header: avatar, name line, id line, location line
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4)
            };
            // The avatar is an ImageButton, but no Clicked handler is attached here, so a tap on
            // it does nothing in this code.
            var avatar = new ImageButton
            {
                WidthRequest = 60,
                HeightRequest = 60,
                CornerRadius = 8,
                Aspect = Aspect.AspectFit
            };
            // Binding paths such as avatar_url, nick_name and user_id are resolved against the
            // cell's binding context, so they must match the property names on each item.
            avatar.SetBinding(ImageButton.SourceProperty, "avatar_url");
            header.Children.Add(avatar);

            var info = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var nameLine = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var nickName = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 18
            };
            nickName.SetBinding(Label.TextProperty, "nick_name");
            nameLine.Children.Add(nickName);

            // The fixed text and pink background are what shows when neither trigger below
            // matches. Only the text is ever changed, so the background stays the same for both
            // genders.
            var genderAge = new Button
            {
                Text = "♀21",
                HeightRequest = 16,
                FontSize = 12,
                Margin = new Thickness(6, 0, 6, 0),
                Padding = new Thickness(0),
                WidthRequest = 36,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 8,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF6FAC")
            };
            // When sexuality equals "0" the text becomes the bound age after the female sign. For
            // example, age 25 gives "♀25".
            var femaleTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("sexuality"),
                Value = "0"
            };
            femaleTrigger.Setters.Add(new Setter
            {
                Property = Button.TextProperty,
                Value = new Binding("age", stringFormat: "♀{0}")
            });
            genderAge.Triggers.Add(femaleTrigger);
            // When sexuality equals "1" the same age binding is shown after the male sign instead,
            // so age 25 gives "♂25". Any other sexuality value leaves the fixed text unchanged.
            var maleTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("sexuality"),
                Value = "1"
            };
            maleTrigger.Setters.Add(new Setter
            {
                Property = Button.TextProperty,
                Value = new Binding("age", stringFormat: "♂{0}")
            });
            genderAge.Triggers.Add(maleTrigger);
            nameLine.Children.Add(genderAge);

            // The V1 text is fixed and does not change with the item. The only thing that varies
            // is whether the button is visible.
            var vip = new Button
            {
                Text = "V1",
                HeightRequest = 16,
                FontSize = 12,
                Margin = new Thickness(0, 0, 10, 0),
                Padding = new Thickness(0),
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 8,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF2E2E")
            };
            // The button is hidden only when vip matches "0". Any other value, including a value
            // that is missing, keeps it visible.
            var noVipTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("vip"),
                Value = "0"
            };
            noVipTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.IsVisibleProperty,
                Value = false
            });
            vip.Triggers.Add(noVipTrigger);
            nameLine.Children.Add(vip);

            // The badge image is fixed and is not bound to the item.
            var badge = new Image
            {
                Margin = new Thickness(10, 0, 4, 0),
                Source = "badgeIcon1.png",
                HeightRequest = 16,
                WidthRequest = 14,
                VerticalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };
            nameLine.Children.Add(badge);

            // MainColor is read once, when the cell is built, so changing the resource later does
            // not recolor rows that already exist.
            var naming = new Label
            {
                FontSize = 14,
                TextColor = MainColor(),
                VerticalTextAlignment = TextAlignment.End
            };
            naming.SetBinding(Label.TextProperty, "naming");
            nameLine.Children.Add(naming);
            info.Children.Add(nameLine);

            var idLine = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            idLine.Children.Add(new Label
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
            idLine.Children.Add(userId);
            info.Children.Add(idLine);

            var placeLine = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            var localName = new Label
            {
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            localName.SetBinding(Label.TextProperty, "local_name");
            placeLine.Children.Add(localName);
            // A 1-wide, 12-high BoxView draws a thin vertical divider between the location text
            // and the status text.
            placeLine.Children.Add(new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = Color.FromHex("#97979F"),
                HeightRequest = 12
            });
            // The status text is fixed, so every row shows the same value no matter what the item
            // holds.
            placeLine.Children.Add(new Label
            {
                Text = "在线",
                TextColor = MainColor(),
                FontSize = 12
            });
            info.Children.Add(placeLine);

            header.Children.Add(info);
            body.Children.Add(header);

            // post content
            var dynamicText = new Label
            {
                Margin = new Thickness(0, 8),
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            dynamicText.SetBinding(Label.TextProperty, "dynamic_txt");
            body.Children.Add(dynamicText);

            // With wrapping enabled, pictures flow onto new rows when a row runs out of width.
            var pictures = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start
            };
            var picture = new Image
            {
                HeightRequest = 200,
                WidthRequest = 100,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(6),
                Source = "gif.gif",
                Aspect = Aspect.AspectFill
            };
            // A relative basis of 0.4 asks for 40 percent of the container width. Two pictures
            // plus their 6-unit margins fit on each row before wrapping.
            FlexLayout.SetBasis(picture, new FlexBasis(0.4f, true));
            pictures.Children.Add(picture);
            body.Children.Add(pictures);

            // The time text is fixed and is not bound to the item.
            body.Children.Add(new Label
            {
                Text = "1小时以前",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12,
                HeightRequest = 30,
                VerticalTextAlignment = TextAlignment.Center
            });
            body.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E7EAF0"),
                Margin = new Thickness(0, 10)
            });

            // actions: reward, comment, like
            var actions = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                JustifyContent = FlexJustify.SpaceBetween
            };

            // The tap handler is attached to the whole StackLayout that CreateAction returns, so a
            // tap on either the icon or its label triggers it.
            var reward = CreateAction("RewardIcon.png", "打赏");
            var rewardTap = new TapGestureRecognizer();
            rewardTap.Tapped += RewardPop;
            reward.GestureRecognizers.Add(rewardTap);
            actions.Children.Add(reward);

            var comment = CreateAction("CommentIcon.png", "评论");
            var commentTap = new TapGestureRecognizer();
            commentTap.Tapped += CommentPop;
            comment.GestureRecognizers.Add(commentTap);
            actions.Children.Add(comment);

            // The like action is given no gesture recognizer, so tapping it has no effect in this
            // code.
            var like = CreateAction("NLikeIcon.png", "点赞");
            actions.Children.Add(like);

            body.Children.Add(actions);

            // The ViewCell only shows body after View is set, and this must happen before the cell
            // is returned.
            cell.View = body;
            return cell;
        }

        /// <summary>
        /// Returns an icon and label pair, centered in its own column. The caller adds any tap
        /// behaviour afterwards.
        /// </summary>
        private StackLayout CreateAction(string icon, string text)
        {
            var action = new StackLayout { Spacing = 0 };
            // Three actions with a relative basis of 0.33 each take 99 percent of the row.
            // SpaceBetween spreads the remaining 1 percent between them.
            FlexLayout.SetBasis(action, new FlexBasis(0.33f, true));
            var line = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 26
            };
            line.Children.Add(new Image
            {
                Source = icon,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            line.Children.Add(new Label
            {
                Text = text,
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            });
            action.Children.Add(line);
            return action;
        }
    }
}
