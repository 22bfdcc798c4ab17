/*
 * Builds the template used for each video entry: a clipped absolute layout showing the item's
 * bound thumbnail with a play icon centred over it, where tapping passes the item's dynamic_id to
 * Video_Tapped.
 */
using PanCardView;
using PanCardView.Controls;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using ImageCircle.Forms.Plugin;
using Microsoft.AspNetCore.SignalR.Client;

namespace Voice.ViewsWPF
{
    [QueryProperty(nameof(User_id), "user_id")]


    public partial class AboutMePage : ContentPage
    {
        private DataTemplate CreateVideoItemTemplate()
        {
            // The factory runs once per item, so each item gets its own layout, tap recognizer and
            // images.
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                // A relative basis of 0.6 gives each item 60% of the main axis when it sits in a
                // FlexLayout.
                FlexLayout.SetBasis(layout, new FlexBasis(0.6f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += Video_Tapped;
                // Binding the command parameter to dynamic_id lets Video_Tapped read which video
                // was tapped from the event arguments.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("dynamic_id"));
                layout.GestureRecognizers.Add(tap);

                var thumbnail = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 130,
                    Aspect = Aspect.AspectFill
                };
                thumbnail.SetBinding(Image.SourceProperty, new Binding("thumbnail_img"));
                // Added before the icon so the icon draws on top of it.
                layout.Children.Add(thumbnail);

                var playIcon = new Image
                {
                    Source = ImageSource.FromFile("Assets/playIcon.png"),
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                // With proportional position, 0.5/0.5 centres the fixed 30×30 icon within the
                // layout.
                AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30, 30));
                AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(playIcon);

                return layout;
            });
        }
    }
}
