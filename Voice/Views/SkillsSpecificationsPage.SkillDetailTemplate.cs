/*
 * Builds, in code, the detail view for one skill item, with each part bound to the item's own
 * fields (image, hours, price, voice clip, description, comments). CreateSkillDetailTemplate
 * assembles the tree top to bottom and calls the small static factories for labels, triggers,
 * separators and animations. It gives every built view its own NameScope, so the animations and
 * length labels it registers by name can be found per instance. Two sections show only when the
 * page's VerStatus matches "True", and the voice controls hide when the item's voice length is
 * "0". Taps on the cover and on the voice players go to page handlers, carrying the bound image or
 * voice value as the parameter.
 */
using System;
using FFImageLoading.Forms;
using Voice.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        private const string VoiceAnimationUrl = "https://assets.example/voice/json/yuyin-bai-r.json";

        /// <summary>
        /// Each call returns a fresh tree, so it can serve as a per-item template. All bindings
        /// except the VerStatus triggers use the item set as BindingContext, which the new view
        /// inherits.
        /// </summary>
        private View CreateSkillDetailTemplate()
        {
            var detail = new StackLayout { Spacing = 0 };
            // A new scope per built view keeps the names registered below apart from the page's
            // names and from other items. A second RegisterName of the same name in one scope
            // would throw.
            var nameScope = new NameScope();
            NameScope.SetNameScope(detail, nameScope);
            detail.BindingContextChanged += SlDetail_BindingContextChanged;

            // This label stays hidden. It only carries the bound rownum value inside the visual
            // tree.
            var rowNumLabel = new Label { IsVisible = false };
            rowNumLabel.SetBinding(Label.TextProperty, "rownum");
            detail.Children.Add(rowNumLabel);

            var coverFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                CornerRadius = 15f,
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Gray
            };
            var coverTap = new TapGestureRecognizer();
            coverTap.Tapped += TapGestureRecognizer_Tapped_1;
            // The bound CommandParameter reaches the Tapped handler as TappedEventArgs.Parameter,
            // so the handler gets this item's hobby_img value.
            coverTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "hobby_img");
            coverFrame.GestureRecognizers.Add(coverTap);
            var coverImage = new CachedImage
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true
            };
            coverImage.SetBinding(CachedImage.SourceProperty, "hobby_img");
            coverFrame.Content = coverImage;
            detail.Children.Add(coverFrame);

            // Hidden by default. The VerStatus trigger turns it on, and when the condition stops
            // holding the setter is undone and the row returns to hidden.
            var orderCountRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0, 10, 0, 0),
                IsVisible = false
            };
            orderCountRow.Triggers.Add(CreateVerStatusTrigger());
            orderCountRow.Children.Add(new Label
            {
                Text = "接单量：",
                MaxLines = 1,
                FontSize = 16,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center
            });
            var orderCountLabel = new Label
            {
                MaxLines = 1,
                FontSize = 16,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center
            };
            orderCountLabel.SetBinding(Label.TextProperty, "bill_count");
            orderCountRow.Children.Add(orderCountLabel);
            detail.Children.Add(orderCountRow);

            var serviceSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 6, 0, 0),
                IsVisible = false
            };
            serviceSection.Triggers.Add(CreateVerStatusTrigger());
            var serviceRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Three labels with zero spacing read as one range. For example, start_hour 9 and
            // stop_hour 18 show as "9 -- 18".
            var hoursRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            hoursRow.Children.Add(CreateHourLabel("start_hour", null));
            hoursRow.Children.Add(CreateHourLabel(null, " -- "));
            hoursRow.Children.Add(CreateHourLabel("stop_hour", null));
            serviceRow.Children.Add(hoursRow);
            // EndAndExpand pushes the price group to the far end of the row, away from the hours.
            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };
            var priceLabel = new Label
            {
                FontSize = 20,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("#E2442B")
            };
            priceLabel.SetBinding(Label.TextProperty, "hobby_price");
            priceRow.Children.Add(priceLabel);
            var unitLabel = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("#E2442B")
            };
            // The format puts a fixed prefix before the unit. A hobby_unit of "x" shows as 币x,
            // right after the price label.
            unitLabel.SetBinding(Label.TextProperty, new Binding("hobby_unit", stringFormat: "币{0}"));
            priceRow.Children.Add(unitLabel);
            serviceRow.Children.Add(priceRow);
            serviceSection.Children.Add(serviceRow);
            detail.Children.Add(serviceSection);

            detail.Children.Add(CreateSeparator());

            var voiceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0
            };
            // When hobby_voice_length matches "0", the whole voice row hides, with both player
            // variants in it.
            voiceRow.Triggers.Add(CreateNoVoiceTrigger(typeof(StackLayout)));

            var hiddenPlayer = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 3, 0, 0),
                IsVisible = false
            };
            hiddenPlayer.Children.Add(new Button
            {
                Margin = new Thickness(0, 6, 0, 10),
                HeightRequest = 30,
                Padding = new Thickness(0),
                CornerRadius = 15,
                WidthRequest = 90,
                BackgroundColor = Color.FromHex("#9980FA")
            });
            var hiddenPlayerContent = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            // PositionProportional makes only X and Y proportional. The content sits at 40% across
            // and down the layout, while 80 by 30 stay absolute sizes laid over the 90 by 30
            // button.
            AbsoluteLayout.SetLayoutBounds(hiddenPlayerContent, new Rectangle(0.4, 0.4, 80, 30));
            AbsoluteLayout.SetLayoutFlags(hiddenPlayerContent, AbsoluteLayoutFlags.PositionProportional);
            var hiddenPlayerTap = new TapGestureRecognizer();
            hiddenPlayerTap.Tapped += TapPlayer_Tapped;
            hiddenPlayerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "hobby_voice");
            hiddenPlayerContent.GestureRecognizers.Add(hiddenPlayerTap);
            var animationView = CreateVoiceAnimation();
            // Registered so this animation can be found by name within this item's scope.
            RegisterTemplateName(nameScope, "animationView", animationView);
            hiddenPlayerContent.Children.Add(animationView);
            var voiceLengthLabel = CreateVoiceLabel(true);
            RegisterTemplateName(nameScope, "voice_url_length", voiceLengthLabel);
            hiddenPlayerContent.Children.Add(voiceLengthLabel);
            // Passing false gives the label with a literal double quote after the length label. A
            // length of 5 then reads as 5".
            hiddenPlayerContent.Children.Add(CreateVoiceLabel(false));
            hiddenPlayer.Children.Add(hiddenPlayerContent);
            voiceRow.Children.Add(hiddenPlayer);

            var playerRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var playerFrame = new Frame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0, 3, 0, 0),
                WidthRequest = 90,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                CornerRadius = 15f,
                BackgroundColor = Color.FromHex("#9980FA")
            };
            var playerTap = new TapGestureRecognizer();
            // Both players use the same handler and the same hobby_voice parameter, so a tap on
            // either one behaves the same.
            playerTap.Tapped += TapPlayer_Tapped;
            playerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "hobby_voice");
            playerFrame.GestureRecognizers.Add(playerTap);
            playerFrame.Triggers.Add(CreateNoVoiceTrigger(typeof(Frame)));
            var playerContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(4, 0, 0, 0)
            };
            var animationViewTwo = CreateVoiceAnimation();
            animationViewTwo.Margin = new Thickness(4, 0);
            // This animation and the frame around it each carry their own "0" length trigger. The
            // whole voice row also hides on the same condition.
            animationViewTwo.Triggers.Add(CreateNoVoiceTrigger(typeof(AnimationView)));
            RegisterTemplateName(nameScope, "animationViewTwo", animationViewTwo);
            playerContent.Children.Add(animationViewTwo);
            var voiceLengthLabelTwo = CreateVoiceLabel(true);
            // The suffix Two keeps these names apart from the first player's names within the one
            // scope.
            RegisterTemplateName(nameScope, "voice_url_lengthTwo", voiceLengthLabelTwo);
            playerContent.Children.Add(voiceLengthLabelTwo);
            playerContent.Children.Add(CreateVoiceLabel(false));
            playerFrame.Content = playerContent;
            playerRow.Children.Add(playerFrame);
            voiceRow.Children.Add(playerRow);
            detail.Children.Add(voiceRow);

            var descriptionLabel = new Label
            {
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12,
                Margin = new Thickness(0, 10, 0, 0)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "hobby_desc");
            detail.Children.Add(descriptionLabel);

            // A new separator instance is built here because a view can have only one parent. The
            // earlier separator cannot be reused.
            detail.Children.Add(CreateSeparator());

            var commentHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0
            };
            // Three adjacent labels with no spacing build the header from a fixed opening text,
            // the bound comment_count and a closing parenthesis.
            commentHeader.Children.Add(CreateCommentHeaderLabel(null, "评论("));
            commentHeader.Children.Add(CreateCommentHeaderLabel("comment_count", null));
            commentHeader.Children.Add(CreateCommentHeaderLabel(null, ")"));
            detail.Children.Add(commentHeader);

            var commentList = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            // BindableLayout creates one child from the template for each hobby_comment item and
            // rebuilds the children when the source changes.
            commentList.SetBinding(BindableLayout.ItemsSourceProperty, "hobby_comment");
            BindableLayout.SetItemTemplate(commentList, new DataTemplate(LoadCommentItemTemplate));
            detail.Children.Add(commentList);

            return detail;
        }

        /// <summary>
        /// Adds the element to the given scope and also uses the name as its StyleId. An existing
        /// StyleId is left as it is.
        /// </summary>
        private static void RegisterTemplateName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// The binding's source is the page itself, not the item, so the condition follows the
        /// page's BindingContext.VerStatus. Each call makes a new trigger, so every section it is
        /// added to gets its own instance. Its target type is StackLayout, which matches both
        /// sections that use it.
        /// </summary>
        private DataTrigger CreateVerStatusTrigger()
        {
            var trigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("BindingContext.VerStatus", source: this),
                Value = "True"
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        /// <summary>
        /// Binds to the item's hobby_voice_length and hides the element while that value matches
        /// "0". The target type comes from the caller, and each call passes the type of the element
        /// it is added to: StackLayout, Frame or AnimationView.
        /// </summary>
        private static DataTrigger CreateNoVoiceTrigger(Type targetType)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding("hobby_voice_length"),
                Value = "0"
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            return trigger;
        }

        /// <summary>
        /// A non-null path wins and binds Text, and then text is ignored. With a null path, the
        /// label shows the fixed text instead.
        /// </summary>
        private static Label CreateHourLabel(string path, string text)
        {
            var label = new Label
            {
                MaxLines = 1,
                FontSize = 14,
                TextColor = Color.FromHex("#97979F"),
                VerticalTextAlignment = TextAlignment.Center
            };
            if (path != null)
            {
                label.SetBinding(Label.TextProperty, path);
            }
            else
            {
                label.Text = text;
            }
            return label;
        }

        /// <summary>
        /// Same path-or-text rule as CreateHourLabel, but with the larger, darker header style.
        /// </summary>
        private static Label CreateCommentHeaderLabel(string path, string text)
        {
            var label = new Label
            {
                MaxLines = 1,
                FontSize = 16,
                TextColor = Color.FromHex("#141418"),
                VerticalTextAlignment = TextAlignment.Center
            };
            if (path != null)
            {
                label.SetBinding(Label.TextProperty, path);
            }
            else
            {
                label.Text = text;
            }
            return label;
        }

        /// <summary>
        /// True binds the label to the voice length. False shows a fixed double quote that serves
        /// as the unit after the number.
        /// </summary>
        private static Label CreateVoiceLabel(bool showsLength)
        {
            var label = new Label
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            if (showsLength)
            {
                label.SetBinding(Label.TextProperty, "hobby_voice_length");
            }
            else
            {
                label.Text = "\"";
            }
            return label;
        }

        /// <summary>
        /// The animation starts stopped and is set to loop, so it stays still until code elsewhere
        /// sets it playing. Its animation source is the shared VoiceAnimationUrl constant.
        /// </summary>
        private static AnimationView CreateVoiceAnimation()
        {
            var animation = new AnimationView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 16,
                HeightRequest = 16
            };
            animation.SetValue(AnimationView.IsPlayingProperty, false);
            animation.SetValue(AnimationView.LoopProperty, true);
            animation.SetValue(AnimationView.AnimationProperty, VoiceAnimationUrl);
            return animation;
        }

        /// <summary>
        /// Returns a 1-unit-high horizontal rule with 10 units above and below it.
        /// </summary>
        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E7EAF1"),
                Margin = new Thickness(0, 10, 0, 10)
            };
        }
    }
}
