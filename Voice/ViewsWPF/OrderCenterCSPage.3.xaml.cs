/*
 * Builds, in code, the cell used as the order list's item template: a bordered card with two
 * overlapping round avatars, a title and round count, pay time, price, status, and a footer with
 * time, order number and action buttons, plus a hidden comment box beneath it. Every shown value
 * comes from bindings against the row's binding context, such as "status_name" or "order_id".
 * Action controls start hidden, and data triggers keyed on status strings reveal them. Taps go to
 * handlers reached through `root`, with the row's order_id bound as the recognizer's command
 * parameter. Each cell gets its own name scope, which registers the delete image and the comment
 * frame by name.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterCSPage : ContentPage
    {
        private sealed partial class OrderItemTemplate
        {
            /// <summary>
            /// Each call builds a new, independent tree of controls and returns the ViewCell typed
            /// as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Opaque palette (alpha 255) reused by the controls below; ActionButton takes its
                // color as an argument instead of reading these.
                var darkText = Color.FromRgba(20, 20, 24, 255);
                var greyText = Color.FromRgba(151, 151, 159, 255);
                var lightGrey = Color.FromRgba(201, 201, 206, 255);
                var borderGrey = Color.FromRgba(231, 234, 240, 255);
                var blue = Color.FromRgba(44, 158, 255, 255);
                var red = Color.FromRgba(226, 68, 43, 255);

                // Every action control starts hidden and only
                // this trigger turns it on; leaving the bound value never sets IsVisible back, the
                // trigger just stops applying and the control's own IsVisible returns.
                DataTrigger ShowWhen(Type targetType, string path, string value)
                {
                    // The binding has no Source, so it resolves against the target element's
                    // binding context, which is the order item the cell is showing.
                    var trigger = new DataTrigger(targetType)
                    {
                        Binding = new Binding(path, BindingMode.TwoWay),
                        Value = value
                    };
                    // This is the only setter, so a trigger can show a control but never hide it.
                    // Several triggers on one control act as an OR; for example, the cancel button
                    // shows for either PayNoPay or PayWaitConfirm.
                    trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                    return trigger;
                }

                // Puts the tap handler on a recognizer rather than on the view. The recognizer
                // carries the row's order_id as its command parameter, so one shared handler can
                // tell which order was tapped.
                void AddTap(View view, EventHandler handler)
                {
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += handler;
                    // This binding resolves because the recognizer takes its binding context from
                    // the view it is attached to, and so from the row's item.
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                    view.GestureRecognizers.Add(tap);
                }

                // Pill-shaped outlined button: an 80x24 frame with CornerRadius 12, half the
                // height, so the ends come out round. Text and border share one color, and the
                // 12-unit right margin spaces buttons apart in the actions row.
                Frame ActionButton(string text, Color color, bool isVisible)
                {
                    var label = new Label
                    {
                        Text = text,
                        TextColor = color,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    return new Frame
                    {
                        HasShadow = false,
                        IsVisible = isVisible,
                        Padding = new Thickness(0),
                        HeightRequest = 24,
                        WidthRequest = 80,
                        CornerRadius = 12,
                        VerticalOptions = LayoutOptions.Center,
                        BorderColor = color,
                        Margin = new Thickness(0, 0, 12, 0),
                        Content = label
                    };
                }

                // Avatars
                var productIcon = new CachedImage
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                // The product icon is a caching image bound to product_icon; the Frame below clips
                // it.
                productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");
                // A clipped frame whose CornerRadius of 30 is half its 60x60 size turns the square
                // image into a circle.
                var productFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Content = productIcon
                };
                // The product circle sits at x 30 and the user circle at x 0, so the two 60-wide
                // circles overlap by 30 inside the 90-wide layout.
                AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
                // With AbsoluteLayoutFlags.None the bounds are absolute units, not proportions of
                // the layout.
                AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);

                var userAvatar = new Image
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                userAvatar.SetBinding(Image.SourceProperty, "to_user_avatar_url");
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Content = userAvatar
                };
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);

                // A width of 90 is the product circle's 30 offset plus its 60 width, so both
                // circles fit exactly.
                var avatarLayout = new AbsoluteLayout
                {
                    WidthRequest = 90,
                    HeightRequest = 60,
                    Margin = new Thickness(14, 16, 10, 12)
                };
                // AbsoluteLayout draws later children on top, so adding the user avatar second
                // places it over the product icon.
                avatarLayout.Children.Add(productFrame);
                avatarLayout.Children.Add(avatarFrame);

                // Nickname, product and rounds
                var nickNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                // The three title labels sit with zero spacing, so they read as nickname, dash,
                // product name with no gaps.
                nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
                var dashLabel = new Label { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                var productNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                productNameLabel.SetBinding(Label.TextProperty, "product_name");
                var titleRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                titleRow.Children.Add(nickNameLabel);
                titleRow.Children.Add(dashLabel);
                titleRow.Children.Add(productNameLabel);

                var countLabel = new Label
                {
                    Margin = new Thickness(0, 12, 0, 0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // product_count is followed directly by the fixed suffix label, with no spacing
                // between them.
                countLabel.SetBinding(Label.TextProperty, "product_count");
                var roundLabel = new Label
                {
                    Text = "局",
                    Margin = new Thickness(0, 12, 0, 0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                countRow.Children.Add(countLabel);
                countRow.Children.Add(roundLabel);

                // Header widths add up to the card: avatar 90 plus margins 14 and 10 gives 114,
                // then 114 + 200 + 130 + 80 + 90 = 614, within the 616-wide card.
                var infoColumn = new StackLayout { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };
                infoColumn.Children.Add(titleRow);
                infoColumn.Children.Add(countRow);

                // Pay time
                var payTimeLabel = new Label
                {
                    TextColor = darkText,
                    FontSize = 14,
                    WidthRequest = 130,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                // The header shows pay_time here, and the footer binds the same field again.
                payTimeLabel.SetBinding(Label.TextProperty, "pay_time");

                // Price
                var amountLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                // The format string appends the coin suffix to whatever amount holds; an amount of
                // 25 displays as "25币".
                amountLabel.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0}币"));
                // This struck-through price is literal text, not a binding, so every row shows the
                // same value.
                var originalPriceLabel = new Label
                {
                    Text = "30币",
                    TextDecorations = TextDecorations.Strikethrough,
                    Margin = new Thickness(0, 12, 0, 0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                var priceColumn = new StackLayout { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
                priceColumn.Children.Add(amountLabel);
                priceColumn.Children.Add(originalPriceLabel);

                // Status
                var statusLabel = new Label
                {
                    Margin = new Thickness(0, 24, 0, 0),
                    TextColor = greyText,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The label displays status_name, the same field most of the visibility triggers
                // below compare against.
                statusLabel.SetBinding(Label.TextProperty, "status_name");
                var statusColumn = new StackLayout { Spacing = 0, WidthRequest = 90 };
                statusColumn.Children.Add(statusLabel);

                // Row heights stack to the card height: header 88 + separator 1 + footer 40 = 129,
                // within the 130 the content and frame request.
                var headerRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 88 };
                headerRow.Children.Add(avatarLayout);
                headerRow.Children.Add(infoColumn);
                headerRow.Children.Add(payTimeLabel);
                headerRow.Children.Add(priceColumn);
                headerRow.Children.Add(statusColumn);

                // The separator is as wide as the 616-wide card, so it spans edge to edge.
                var separator = new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = borderGrey };

                // Footer: time, order number and actions
                var footerTimeLabel = new Label
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                footerTimeLabel.SetBinding(Label.TextProperty, "pay_time");
                var orderNoCaption = new Label
                {
                    Text = "订单号:",
                    Margin = new Thickness(0, 0, 6, 0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                var orderNoLabel = new Label
                {
                    Margin = new Thickness(0),
                    TextColor = greyText,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The footer displays order_id_show, while tap recognizers pass order_id.
                orderNoLabel.SetBinding(Label.TextProperty, "order_id_show");

                // By default this button shows the grey "rated" look. It becomes visible only when
                // status_name equals "PayComplete".
                var appraiseButton = ActionButton("已评价", lightGrey, false);
                AddTap(appraiseButton, root.BtnBossAppraise_Clicked);
                appraiseButton.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayComplete"));
                // A trigger's setters only change its own target, so the blue border goes on the
                // Frame and the text change needs a second trigger on the inner Label. Both fire
                // when status_comment is "0".
                var commentBorderTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("status_comment", BindingMode.TwoWay),
                    Value = "0"
                };
                commentBorderTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = blue });
                appraiseButton.Triggers.Add(commentBorderTrigger);
                // The cast holds because ActionButton always sets a Label as the frame's Content.
                var appraiseLabel = (Label)appraiseButton.Content;
                var commentTextTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("status_comment", BindingMode.TwoWay),
                    Value = "0"
                };
                // While status_comment is "0" the label switches to the "to rate" text in blue;
                // once that value changes, the trigger stops and the grey defaults from
                // ActionButton return.
                commentTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "待评价" });
                commentTextTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = blue });
                appraiseLabel.Triggers.Add(commentTextTrigger);

                // The status decides which of complete and enter-channel the user sees.
                var completeButton = ActionButton("立即完成", lightGrey, false);
                // Tapping this button calls the completion handler with the row's order_id as the
                // command parameter.
                AddTap(completeButton, root.BtnComplete_Clicked);
                completeButton.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayConfirm"));

                // Like the others this button starts hidden, so it shows only for PayOngoing.
                var enterChannelButton = ActionButton("进入频道", blue, false);
                AddTap(enterChannelButton, root.BtnRoom_Clicked);
                enterChannelButton.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayOngoing"));

                var payButton = ActionButton("立即支付", red, false);
                payButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                // Unlike the other buttons, this trigger keys on the raw "status" field equal to
                // "0". It is independent of status_name, so it can show alongside a button that
                // status_name reveals.
                payButton.Triggers.Add(ShowWhen(typeof(Frame), "status", "0"));

                var cancelButton = ActionButton("取消订单", lightGrey, false);
                // Two triggers on one control: the cancel button shows when status_name is either
                // PayNoPay or PayWaitConfirm.
                cancelButton.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayNoPay"));
                cancelButton.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayWaitConfirm"));

                // The delete image also starts hidden, so it shows only for PayComplete and
                // PayCancle.
                var btnBossDelete = new Image
                {
                    StyleId = "btnBossDelete",
                    Source = "Assets/order_del.png",
                    IsVisible = false,
                    HeightRequest = 24,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24,
                    Margin = new Thickness(0, 0, 12, 0),
                    Aspect = Aspect.AspectFill
                };
                // The StyleId and the name registered in the cell's scope both identify this image
                // as "btnBossDelete"; taps carry the row's order_id.
                AddTap(btnBossDelete, root.BtnBossDelete_Clicked);
                btnBossDelete.Triggers.Add(ShowWhen(typeof(Image), "status_name", "PayComplete"));
                btnBossDelete.Triggers.Add(ShowWhen(typeof(Image), "status_name", "PayCancle"));

                // EndAndExpand pushes this group to the right end of the footer, after the time
                // and order number. A StackLayout leaves hidden children out of layout, so the
                // visible buttons pack together in child order.
                var actionsRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                actionsRow.Children.Add(appraiseButton);
                actionsRow.Children.Add(completeButton);
                actionsRow.Children.Add(enterChannelButton);
                actionsRow.Children.Add(payButton);
                actionsRow.Children.Add(cancelButton);
                actionsRow.Children.Add(btnBossDelete);

                // The footer's 40 height fits the 24-high buttons with their VerticalOptions
                // centering.
                var footerRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White
                };
                footerRow.Children.Add(footerTimeLabel);
                footerRow.Children.Add(orderNoCaption);
                footerRow.Children.Add(orderNoLabel);
                footerRow.Children.Add(actionsRow);

                // The content requests the same 616x130 size as the frame that wraps it.
                var orderContent = new StackLayout { Spacing = 0, WidthRequest = 616, HeightRequest = 130 };
                orderContent.Children.Add(headerRow);
                orderContent.Children.Add(separator);
                orderContent.Children.Add(footerRow);

                // The 16 top margin is the gap between consecutive order cards in the list.
                var orderFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 16, 0, 0),
                    HeightRequest = 130,
                    CornerRadius = 4,
                    BorderColor = borderGrey,
                    BackgroundColor = Color.White,
                    WidthRequest = 616,
                    Content = orderContent
                };

                // Comment box
                var commentEntry = new Entry
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 90,
                    WidthRequest = 568,
                    Placeholder = "请输入文字",
                    FontSize = 14,
                    TextColor = greyText,
                    PlaceholderColor = greyText,
                    MaxLength = 30
                };
                // The entry fills the comment area from its origin at 568x90. MaxLength 30 caps
                // the typed text at the same number the counter shows.
                AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

                var counterRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 20
                };
                AbsoluteLayout.SetLayoutFlags(counterRow, AbsoluteLayoutFlags.None);
                // The counter sits at x 526, y 58, over the entry's lower-right area; 58 + 20 = 78
                // keeps it inside the 90 height.
                AbsoluteLayout.SetLayoutBounds(counterRow, new Rectangle(526, 58, 80, 20));
                // The counter labels hold fixed text "0", "/", "30" and are not bound to the
                // entry's text; the 30 matches MaxLength.
                counterRow.Children.Add(new Label { Text = "0", TextColor = greyText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });
                counterRow.Children.Add(new Label { Text = "/", TextColor = greyText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });
                counterRow.Children.Add(new Label { Text = "30", TextColor = greyText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });

                var commentInput = new AbsoluteLayout
                {
                    HeightRequest = 90,
                    WidthRequest = 568,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(24, 24, 24, 0)
                };
                // Adding the counter after the entry draws it above the entry in the
                // AbsoluteLayout.
                commentInput.Children.Add(commentEntry);
                commentInput.Children.Add(counterRow);

                var submitLabel = new Label
                {
                    Text = "提交",
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The submit recognizer sits on the label, which gets the row's binding context
                // through its parent frame, so the tap still carries order_id.
                AddTap(submitLabel, root.BtnSubmit_Clicked);
                var submitButton = new Frame
                {
                    HeightRequest = 30,
                    WidthRequest = 80,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 14, 28, 24),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 4,
                    BackgroundColor = blue,
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Content = submitLabel
                };

                // Heights fit the 184 request: the input's 24 top margin + 90 = 114, plus the
                // submit button's 14 + 30 + 24 = 68, gives 182.
                var commentContent = new StackLayout { Spacing = 0, HeightRequest = 184 };
                commentContent.Children.Add(commentInput);
                commentContent.Children.Add(submitButton);

                // No trigger in this template shows the comment frame. Starting hidden, it becomes
                // visible only when something finds it through the name "frameComment" registered
                // below.
                var frameComment = new Frame
                {
                    StyleId = "frameComment",
                    HasShadow = false,
                    IsVisible = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    CornerRadius = 4,
                    HeightRequest = 184,
                    WidthRequest = 616,
                    BackgroundColor = Color.White,
                    BorderColor = borderGrey,
                    Content = commentContent
                };

                // MinimumHeightRequest 320 sits between the card alone (16 margin + 130 = 146) and
                // the card plus the comment box (146 + 184 = 330).
                var cellLayout = new StackLayout
                {
                    Spacing = 0,
                    MinimumHeightRequest = 320,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cellLayout.Children.Add(orderFrame);
                cellLayout.Children.Add(frameComment);

                var cell = new ViewCell { View = cellLayout };
                // Each cell gets its own NameScope, so the names "btnBossDelete" and
                // "frameComment" exist once per row and name lookup from inside a cell finds that
                // row's controls. Registering the same name twice in one scope throws, which a
                // fresh scope per call avoids.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("btnBossDelete", btnBossDelete);
                ((INameScope)nameScope).RegisterName("frameComment", frameComment);
                // The cell is returned fully built; its bindings resolve once the list assigns the
                // row's item as its binding context.
                return cell;
            }
        }
    }
}
