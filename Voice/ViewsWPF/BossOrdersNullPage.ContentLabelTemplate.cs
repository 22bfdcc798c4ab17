/*
 * Builds the item template for this page's list views: each bound item is shown as a grey,
 * single-line, vertically centred label of its Content value.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugins.Toast;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;
using Voice.Helpers;
using FFImageLoading;
using SQLite;
using FFImageLoading.Transformations;
using DLToolkit.Forms.Controls;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 木得需求的老板单
    /// </summary>
    public partial class BossOrdersNullPage : ContentPage
    {
        private DataTemplate CreateContentLabelTemplate()
        {
            // The factory lambda runs each time a view is needed, so every item gets its own Label
            // rather than a shared one.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromRgb(150, 151, 153),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(2),
                    FontSize = 14
                };
                // The path "Content" is resolved at runtime against whichever item becomes this
                // label's BindingContext.
                label.SetBinding(Label.TextProperty, "Content");
                return label;
            });
        }
    }

    
}
