/*
 * Builds the emoji tile template and two seat template selectors for the boss orders page. The
 * template's factory lambda runs once for each rendered item. It wires a touch effect to
 * TouchEffect1_TouchAction and an icon tap to Emoji_Custom_Tapped, and the bound item supplies
 * icon, path and name. Each selector picks one of its two templates by whether a Seat has a user,
 * so both templates need to be assigned before the list renders.
 */
using Acr.UserDialogs;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.Controls;
using Voice.Controls.Touch;
using DLToolkit.Forms.Controls;
using PanCardView;
using Plugins.Toast;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Voice.ViewsWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// ReSharper disable InconsistentNaming

namespace Voice.ViewsWPF
{
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// Returns a template rather than a view, so every tile gets its own touch effect, gesture
        /// recognizer and bindings instead of sharing one instance.
        /// </summary>
        private DataTemplate CreateEmojiItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var touchEffect = new TouchEffect
                {
                    Capture = true
                };
                touchEffect.TouchAction += TouchEffect1_TouchAction;

                var layout = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 72,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0, 0, 0, 6)
                };
                // The effect sits on the whole 72-wide tile, so touches anywhere on it, including
                // the 6-unit bottom padding, reach TouchEffect1_TouchAction.
                layout.Effects.Add(touchEffect);

                var icon = new CachedImage
                {
                    WidthRequest = 60,
                    HeightRequest = 60,
                    BackgroundColor = Color.Gold,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                icon.SetBinding(CachedImage.SourceProperty, "icon");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Emoji_Custom_Tapped;
                // Puts the item's path on the recognizer, so the one shared Tapped handler can
                // tell tiles apart through its sender.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
                icon.GestureRecognizers.Add(tapGesture);
                layout.Children.Add(icon);

                // At 70 wide inside the 72-wide tile, the label leaves 1 unit on each side, and
                // EndAndExpand pushes the name to the bottom, below the 60x60 icon.
                var nameLabel = new Label
                {
                    HeightRequest = 14,
                    FontSize = 12,
                    TextColor = Color.FromRgb(231, 234, 240),
                    WidthRequest = 70,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "name");
                layout.Children.Add(nameLabel);

                return layout;
            });
        }
    }

    public class GodUserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GodUserEmptyTemplate { get; set; }
        public DataTemplate GodUserOnTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Each item has to be a Seat for this cast. A null user selects the empty template and
            // any other value selects the occupied one. A template property left unset yields
            // null.
            if (((Seat) item).user == null)
            {
                return GodUserEmptyTemplate;
            }
            else
            {
                return GodUserOnTemplate;
            }
        }
    }
    public class GodSelectedUserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GodSelectedUserEmptyTemplate { get; set; }
        public DataTemplate GodSelectedUserOnTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Applies the same null-user rule as GodUserTemplateSelector but with a separate pair
            // of templates, so the two can be styled independently.
            if (((Seat) item).user == null)
            {
                return GodSelectedUserEmptyTemplate;
            }
            else
            {
                return GodSelectedUserOnTemplate;
            }
        }
    }
}
