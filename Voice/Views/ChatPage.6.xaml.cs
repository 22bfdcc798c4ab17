/*
 * Builds the item cells for the chat page's emoji pickers. Each LoadDataTemplate call creates a
 * new 40x40 StackLayout holding either a Label that shows the bound item as text or an Image bound
 * to the item's icon. A tap recognizer on that view forwards the tap to the owning ChatPage
 * through root, passing the item itself or its path as CommandParameter. root must be set before
 * LoadDataTemplate runs, because the handler is subscribed from it.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using Plugin.AudioRecorder;
using Voice.Controls;
using Plugins.Toast;
using Plugin.Permissions;
using Plugin.Settings;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace Voice.Views
{
	public partial class ChatPage : ContentPage
    {
        private sealed partial class ia
        {
            /// <summary>
            /// Returns a cell for a standard emoji, where the bound item itself is the text to
            /// display.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // A fixed 40x40 box with 4-unit side and top margins and no bottom margin;
                // clipping keeps a large glyph from drawing over neighbouring cells.
                var stackLayout = new StackLayout
                {
                    Spacing = 0d,
                    HeightRequest = 40d,
                    WidthRequest = 40d,
                    Margin = new Thickness(4d, 4d, 4d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40d,
                    HeightRequest = 40d,
                    TextColor = Color.FromRgb(0x14, 0x14, 0x18),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 18d
                };
                // The "." path binds to the binding context itself rather than to one of its
                // properties.
                label.SetBinding(Label.TextProperty, ".");
                var tapGestureRecognizer = new TapGestureRecognizer();
                // If root is null here, the member access throws a NullReferenceException while
                // the cell is being built.
                tapGestureRecognizer.Tapped += root.Emoji_Tapped;
                // Emoji_Tapped receives the same item the label displays, through the recognizer's
                // CommandParameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                label.GestureRecognizers.Add(tapGestureRecognizer);
                label.FontFamily = new OnPlatform<string>();
                stackLayout.Children.Add(label);
                return stackLayout;
            }
        }

        /// <summary>
        /// Builds a cell for a custom emoji item that exposes "icon" and "path" properties.
        /// </summary>
        private sealed class ib
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose Emoji_Custom_Tapped handler each cell is wired to; it must be
            /// assigned before LoadDataTemplate is called.
            /// </summary>
            internal ChatPage root;
            public ib() {}

            internal object LoadDataTemplate()
            {
                var stackLayout = new StackLayout
                {
                    Spacing = 0d,
                    HeightRequest = 40d,
                    WidthRequest = 40d,
                    Margin = new Thickness(4d, 4d, 4d, 0d),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    IsClippedToBounds = true
                };
                var image = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40d,
                    HeightRequest = 40d,
                    HorizontalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, "icon");
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += root.Emoji_Custom_Tapped;
                // The tap passes the item's path rather than the whole item, so
                // Emoji_Custom_Tapped gets a different parameter from Emoji_Tapped.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
                image.GestureRecognizers.Add(tapGestureRecognizer);
                stackLayout.Children.Add(image);
                return stackLayout;
            }
        }

        /// <summary>
        /// Produces the same cell as ib, with the same layout, the same bindings and the same
        /// handler.
        /// </summary>
        private sealed class ic
        {
            internal object[] parentValues;
            internal ChatPage root;

            public ic() {}

            internal object LoadDataTemplate()
            {
                var stackLayout = new StackLayout
                {
                    Spacing = 0d,
                    HeightRequest = 40d,
                    WidthRequest = 40d,
                    Margin = new Thickness(4d, 4d, 4d, 0d),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    IsClippedToBounds = true
                };
                var image = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40d,
                    HeightRequest = 40d,
                    HorizontalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, "icon");
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += root.Emoji_Custom_Tapped;
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
                image.GestureRecognizers.Add(tapGestureRecognizer);
                stackLayout.Children.Add(image);
                return stackLayout;
            }
        }
    }
}
