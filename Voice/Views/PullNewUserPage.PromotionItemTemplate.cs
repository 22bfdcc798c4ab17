/*
 * Builds the row view for the promotion list on the page, one avatar, name, status line and action
 * button per item, all bound to the item's to_user_avatar, to_user_name, pay_num, is_get_promotion
 * and is_get_pay values. LoadDataTemplate builds the view tree, and data triggers switch the
 * status text and the button's text, colour and enabled state as the bound values change. The root
 * field links the template to its page, which supplies both the click handler and the first place
 * to look up a converter, so it must be set before any row is built.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace Voice.Views
{
    public partial class PullNewUserPage : ContentPage
    {
        private sealed partial class PromotionItemTemplate
        {
            /// <summary>
            /// Owning page; LoadDataTemplate subscribes its Button_Clicked handler to each row's
            /// button and FindConverter searches its resources first.
            /// </summary>
            internal PullNewUserPage root;
            /// <summary>
            /// Creates a new set of controls and triggers on each call, so rows never share views;
            /// the item reaches them only through the inherited binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 44,
                    Margin = new Thickness(16)
                };

                // AspectFill fills the 44-unit square and crops the overflow.
                var avatar = new CachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("to_user_avatar"));

                // A corner radius of 22, half the 44-unit side, together with IsClippedToBounds
                // turns the avatar into a circle.
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    HeightRequest = 44,
                    WidthRequest = 44,
                    CornerRadius = 22,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Content = avatar
                };
                content.Children.Add(avatarFrame);

                var infoLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(10, 0, 0, 0)
                };

                var nameLabel = new Label
                {
                    TextColor = Color.FromHex("#333333"),
                    FontSize = 13,
                    VerticalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("to_user_name"));
                infoLayout.Children.Add(nameLabel);

                // The empty default is what shows when no trigger below matches, such as
                // is_get_promotion "0" with a pay_num that is not "0" and that the converter does
                // not map to "True".
                var statusLabel = new Label
                {
                    Text = "",
                    TextColor = Color.FromHex("#999999"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                // Every condition in a MultiTrigger must hold for its setters to apply; conditions
                // compare the bound value with a string such as "0" or "1".
                var joinedTrigger = new MultiTrigger(typeof(Label));
                joinedTrigger.Conditions.Add(Condition(new Binding("pay_num"), "0"));
                joinedTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "0"));
                joinedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "加入小鲸歌" });
                statusLabel.Triggers.Add(joinedTrigger);

                var paidTrigger = new MultiTrigger(typeof(Label));
                // This condition checks the converted pay_num instead of the raw value, so it
                // matches only when NumConverter yields a value equal to "True".
                paidTrigger.Conditions.Add(Condition(new Binding("pay_num", converter: FindConverter("NumConverter")), "True"));
                paidTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "0"));
                paidTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "完成首单" });
                statusLabel.Triggers.Add(paidTrigger);

                var promotedTrigger = new MultiTrigger(typeof(Label));
                promotedTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "1"));
                promotedTrigger.Conditions.Add(Condition(new Binding("pay_num"), "0"));
                promotedTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "0"));
                promotedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "完成首单" });
                statusLabel.Triggers.Add(promotedTrigger);

                // With both flags at "1" the status line is cleared, whatever pay_num holds.
                var finishedTrigger = new MultiTrigger(typeof(Label));
                finishedTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "1"));
                finishedTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "1"));
                finishedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "" });
                statusLabel.Triggers.Add(finishedTrigger);

                infoLayout.Children.Add(statusLabel);
                content.Children.Add(infoLayout);

                // The defaults are the finished look: grey, disabled and showing the ended text;
                // triggers only move the button away from that state.
                var button = new Button
                {
                    HeightRequest = 26,
                    WidthRequest = 60,
                    Text = "已结束",
                    IsEnabled = false,
                    Padding = new Thickness(0),
                    FontSize = 12,
                    CornerRadius = 13,
                    BackgroundColor = Color.FromHex("#999999"),
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binding "." passes the whole bound item as the command parameter, so the click
                // handler can tell which row was tapped.
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // Reads root here, so root must already be assigned when the template is built.
                button.Clicked += root.Button_Clicked;

                var claimJoinTrigger = new MultiTrigger(typeof(Button));
                claimJoinTrigger.Conditions.Add(Condition(new Binding("pay_num"), "0"));
                claimJoinTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "0"));
                claimJoinTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "领取" });
                claimJoinTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
                claimJoinTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F9463E") });
                button.Triggers.Add(claimJoinTrigger);

                // This trigger sets no IsEnabled, so the button keeps its default disabled state.
                // Example: is_get_promotion "1", pay_num "0" and is_get_pay "0" give the grey
                // button with the no-order text, which cannot be clicked.
                var noOrderTrigger = new MultiTrigger(typeof(Button));
                noOrderTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "1"));
                noOrderTrigger.Conditions.Add(Condition(new Binding("pay_num"), "0"));
                noOrderTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "0"));
                noOrderTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "未下单" });
                noOrderTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#999999") });
                button.Triggers.Add(noOrderTrigger);

                var claimPayTrigger = new MultiTrigger(typeof(Button));
                claimPayTrigger.Conditions.Add(Condition(new Binding("pay_num", converter: FindConverter("NumConverter")), "True"));
                claimPayTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "0"));
                claimPayTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "领取" });
                claimPayTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
                claimPayTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F9463E") });
                button.Triggers.Add(claimPayTrigger);

                // These setters repeat the default values, so a row whose flags become "1" and "1"
                // shows the finished look plainly while this trigger is active.
                var endedTrigger = new MultiTrigger(typeof(Button));
                endedTrigger.Conditions.Add(Condition(new Binding("is_get_promotion"), "1"));
                endedTrigger.Conditions.Add(Condition(new Binding("is_get_pay"), "1"));
                endedTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "已结束" });
                endedTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
                endedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#999999") });
                button.Triggers.Add(endedTrigger);

                content.Children.Add(button);
                return content;
            }

            /// <summary>
            /// Wraps a binding and the string it must equal into one MultiTrigger condition,
            /// keeping each trigger above to one line per condition.
            /// </summary>
            private static BindingCondition Condition(BindingBase binding, string value)
            {
                return new BindingCondition { Binding = binding, Value = value };
            }

            /// <summary>
            /// Looks in the page's resources first, then in the application's resources. The
            /// application lookup uses the indexer, so a key missing from both places throws, and a
            /// resource that is not an IValueConverter fails the cast.
            /// </summary>
            private IValueConverter FindConverter(string key)
            {
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return (IValueConverter)value;
                return (IValueConverter)Application.Current.Resources[key];
            }
        }
    }
}
