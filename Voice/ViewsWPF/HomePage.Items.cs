/*
 * Builds views for the home page: a nested item model, a shared static user record, a fixed set of
 * message names, and two factories that return DataTemplates. The hint template yields a grey,
 * single-line truncated label. The game-item template yields a tappable tile with a circular icon,
 * a name and an underline that shows only for the item whose "index" is "0". Each factory returns
 * a template whose lambda runs once per rendered item, so every item gets its own views and tap
 * recognizer.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.Badge.Abstractions;
using System;
using System.Net.Http;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice.Controls.Touch;
using Voice.CustomCellsWPF;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [QueryProperty("User_id", "user_id")]
    public partial class HomePage : ContentPage
    {

        /// <summary>
        /// Plain string-property model; the "PW" properties hold every value, numbers included, as
        /// text.
        /// </summary>
        public class HomeItemModel
        {
            public string Image { get; set; }
            public string Title { get; set; }

            public string PWImage { get; set; }
            public string PWNam { get; set; }
            public string PWSex { get; set; }
            public string PWVip { get; set; }
            public string PWAge { get; set; }
            public string PWMoney { get; set; }
            public string PWOMoney { get; set; }
            public string PWNum { get; set; }
            public string PWSort { get; set; }
        }
        /// <summary>
        /// Static, so the value is shared by every HomePage instance rather than held per page.
        /// </summary>
        private static UserInfoDB userinfo = null;

        /// <summary>
        /// Fixed array of four MessageService message names.
        /// </summary>
        static readonly string[] HiddenSubscribes = {
                    MessageService.MESSAGE_UPDATE_SYSTEM_LATEST,
                    MessageService.MESSAGE_UPDATE_INTERACTION_LATEST,
                    MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST,
                    MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST
                };

        /// <summary>
        /// Hint text is truncated at the tail instead of wrapping, so it keeps a single line
        /// height.
        /// </summary>
        DataTemplate CreateHintLabelTemplate()
        {
            return new DataTemplate(() => new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#8E8E93"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(2),
                FontSize = 14
            });
        }

        DataTemplate CreateGameItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Spacing = 4 };
                // A relative basis of 0.25 gives each tile a quarter of the FlexLayout's main-axis
                // size.
                FlexLayout.SetBasis(layout, new FlexBasis(0.25f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding "." passes the whole bound item, not one property, as the
                // CommandParameter, so the shared Tapped handler can read which tile was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                // Icons are cached for ten days, so repeat visits avoid downloading them again.
                var iconSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(10),
                    CachingEnabled = true
                };
                iconSource.SetBinding(UriImageSource.UriProperty, "hb_icon");
                layout.Children.Add(new CircleImage
                {
                    HeightRequest = 46,
                    WidthRequest = 46,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = iconSource
                });

                var nameLabel = new Label
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    TextColor = Color.FromHex("#141418"),
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 12
                };
                nameLabel.SetBinding(Label.TextProperty, "hb_name");
                layout.Children.Add(nameLabel);

                var indicator = new BoxView
                {
                    IsVisible = false,
                    HeightRequest = 4,
                    WidthRequest = 20,
                    CornerRadius = new CornerRadius(2),
                    Margin = new Thickness(0, 4, 0, 0),
                    BackgroundColor = Color.FromHex("#2C9EFF"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The underline starts hidden and is shown only while the item's "index" binding
                // matches "0"; when the binding no longer matches, the trigger restores the hidden
                // state.
                var selectedTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("index", BindingMode.OneWay),
                    Value = "0"
                };
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                indicator.Triggers.Add(selectedTrigger);
                layout.Children.Add(indicator);

                return layout;
            });
        }
    }
}
