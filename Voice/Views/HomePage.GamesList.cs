/*
 * Builds the item template for a grid of users on the home page. Each item is a tappable vertical
 * stack with a round icon, a one-line name and a small blue bar that shows only when the item's
 * index equals "0". The template selector returns the same stored template for every item, so the
 * selector's HomeUserOnTemplate must be set before the list renders.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// The factory runs once per rendered item, so every item gets its own views and its own
        /// tap handler.
        /// </summary>
        private DataTemplate CreateHomeUserDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Spacing = 4 };
                // A relative basis of 0.1666 asks the parent FlexLayout for about one sixth of the
                // line per item.
                FlexLayout.SetBasis(layout, new FlexBasis(0.1666f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped_Float;
                // The "." path binds the whole item, so the tap handler receives the tapped item
                // as its parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                var icon = new CachedImage();
                AbsoluteLayout.SetLayoutFlags(icon, AbsoluteLayoutFlags.XProportional);
                icon.BackgroundColor = Color.Transparent;
                icon.DownsampleToViewSize = true;
                icon.Aspect = Aspect.AspectFit;
                icon.SetBinding(CachedImage.SourceProperty, "hb_icon");
                icon.HeightRequest = 46;
                icon.WidthRequest = 46;
                // The icon is a 46 by 46 square, so the circle transformation shows as a full
                // round avatar.
                icon.Transformations.Add(new CircleTransformation());
                layout.Children.Add(icon);

                var name = new Label
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    TextColor = Color.FromHex("#141418"),
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 12
                };
                name.SetBinding(Label.TextProperty, "hb_name");
                layout.Children.Add(name);

                var marker = new BoxView
                {
                    IsVisible = false,
                    HeightRequest = 4,
                    WidthRequest = 20,
                    CornerRadius = 2,
                    Margin = new Thickness(0, 4, 0, 0),
                    BackgroundColor = Color.FromHex("#2C9EFF"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The bar starts hidden, and this setter applies only while the bound index
                // matches "0".
                var selectedTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("index"),
                    Value = "0"
                };
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                marker.Triggers.Add(selectedTrigger);
                layout.Children.Add(marker);

                return layout;
            });
        }
    }



    /// <summary>
    /// The item and container are ignored, and a null property yields a null template.
    /// </summary>
    public class HomeUserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HomeUserOnTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return HomeUserOnTemplate;
        }
    }
}
