/*
 * Builds, in code, the card view that a list of chip cards uses as its item template. Each card
 * binds to its item for the image, title, explain and VIP text. It also binds to the page's own
 * BindingContext for the reward count shared by all cards. A tap on a card goes to
 * ChipCard_Tapped, with the item as the parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using FFImageLoading.Forms;

namespace Voice.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        public MyDressUpPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateChipCardTemplate()
        {
            // The template gets a factory delegate rather than a single view, so each item gets
            // its own new card tree.
            return new DataTemplate(CreateChipCardView);
        }

        private View CreateChipCardView()
        {
            var card = new AbsoluteLayout
            {
                HeightRequest = 148d,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(6d),
                BackgroundColor = Color.Transparent
            };
            // A relative basis of 0.5 asks a parent FlexLayout for half of its main axis, so two
            // cards fit side by side.
            FlexLayout.SetBasis(card, new FlexBasis(0.5f, true));

            var tap = new TapGestureRecognizer();
            tap.Tapped += ChipCard_Tapped;
            // Binding "." passes the card's whole BindingContext, the item itself, as the tap's
            // CommandParameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            card.GestureRecognizers.Add(tap);

            var background = new BoxView
            {
                CornerRadius = new CornerRadius(16),
                BackgroundColor = Color.FromHex("#F4F6FA")
            };
            // X 0.5 with XProportional centres the box, and width 0.9 is 90% of the card. Y 0 and
            // a height of 136 stay absolute, inside the 148-high card.
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0d, 0.9, 136d));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            card.Children.Add(background);

            var image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
            // Only position is proportional here, so the image is always 100 by 70, centred across
            // and a little below the top.
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100d, 70d));
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
            card.Children.Add(image);

            var footer = new BoxView
            {
                HeightRequest = 80d,
                WidthRequest = 100d,
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(0, 0, 15, 15)
            };
            // Y 0.99 with PositionProportional pins the white strip near the bottom. Its bounds of
            // 89% width and 46 high set the size it is laid out at.
            AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46d));
            AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            card.Children.Add(footer);

            var texts = new StackLayout
            {
                Padding = new Thickness(0d, 2d, 0d, 0d),
                Spacing = 0d
            };
            // Same size as the footer and placed almost the same, so the texts sit over the white
            // strip. It goes in after the footer, so it is drawn above it.
            AbsoluteLayout.SetLayoutBounds(texts, new Rectangle(0.5, 0.98, 0.89, 46d));
            AbsoluteLayout.SetLayoutFlags(texts, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            var titleLabel = new Label
            {
                FontSize = 14d,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            texts.Children.Add(titleLabel);

            var progressLabel = new Label
            {
                Text = "",
                FontSize = 10d,
                TextColor = Color.FromHex("#97979F"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var progressText = new FormattedString();
            progressText.Spans.Add(new Span { Text = "(" });
            var rewardSpan = new Span();
            // source: this reads the count from the page, not from the item, so every card shows
            // the same reward number. With reward_num 3 and Explain "10", the label reads
            // "(3/10)".
            rewardSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.MyChipCardNum.reward_num", source: this));
            progressText.Spans.Add(rewardSpan);
            progressText.Spans.Add(new Span { Text = "/" });
            var explainSpan = new Span();
            explainSpan.SetBinding(Span.TextProperty, new Binding("Explain"));
            progressText.Spans.Add(explainSpan);
            progressText.Spans.Add(new Span { Text = ")" });
            progressLabel.FormattedText = progressText;
            texts.Children.Add(progressLabel);

            var vipLabel = new Label
            {
                FontSize = 10d,
                TextColor = Color.FromHex("#97979F"),
                IsVisible = false,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Starts hidden, so the bound Vip text is laid out but not shown until IsVisible
            // changes.
            vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
            texts.Children.Add(vipLabel);

            card.Children.Add(texts);

            var border = new Button
            {
                Padding = new Thickness(0d),
                IsVisible = false,
                CornerRadius = 16,
                BackgroundColor = Color.Transparent,
                BorderWidth = 1d,
                BorderColor = Color.FromHex("#2C9EFF")
            };
            // Same bounds and flags as the background, so this hidden button is a 1-unit blue
            // outline around it. Added last, it is drawn on top of all other children.
            AbsoluteLayout.SetLayoutBounds(border, new Rectangle(0.5, 0d, 0.9, 136d));
            AbsoluteLayout.SetLayoutFlags(border, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            card.Children.Add(border);

            return card;
        }
    }
}
