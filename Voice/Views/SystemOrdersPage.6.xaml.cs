/*
 * Builds in code the view for one user tile in a data template, bound to an item that exposes user
 * and index. An 84 by 106 clipped AbsoluteLayout holds an 84-square top box and a 34-high name
 * strip at the bottom. The top box stacks a hidden animation, a round avatar, a round frame image
 * and a small number badge. A tap passes user.user_id as the command parameter to the handler on
 * root. The finished layout is returned as an object.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class SystemOrdersPage : ContentPage
    {
        private sealed partial class UserTileTemplate
        {
            internal object LoadDataTemplate()
            {
                AbsoluteLayout absolutelayout = new AbsoluteLayout { WidthRequest = 84, HeightRequest = 106, BackgroundColor = Color.Transparent, Padding = new Thickness(0), IsClippedToBounds = true, VerticalOptions = LayoutOptions.Start };
                TapGestureRecognizer tapgesturerecognizer = new TapGestureRecognizer();
                // The handler lives on root, so the tile needs root set before this runs.
                tapgesturerecognizer.Tapped += root.TapGestureRecognizer_Tapped;
                // Only the parameter is bound. No command is set, so the Tapped event is what
                // reaches the page.
                tapgesturerecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("user.user_id"));
                absolutelayout.GestureRecognizers.Add(tapgesturerecognizer);
                AbsoluteLayout view2 = new AbsoluteLayout { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
                // PositionProportional makes X and Y fractions of the free space, while width and
                // height stay absolute. An X of 0.5 centres the 84-wide box, and a Y of 0 pins it
                // to the top.
                AbsoluteLayout.SetLayoutFlags(view2, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(view2, new Rectangle(0.5, 0, 84, 84));
                // The animation starts hidden and stopped, so it stays unseen until something else
                // shows and plays it.
                AnimationView animationview = new AnimationView { IsPlaying = false, Loop = false, IsVisible = false, Animation = "https://assets.example/gift/soundNew2.json", WidthRequest = 80, HeightRequest = 80 };
                AbsoluteLayout.SetLayoutBounds(animationview, new Rectangle(0.5, 0, 80, 80));
                // Only X is proportional, so the 80-wide animation is centred at (84 - 80) × 0.5 =
                // 2, and its Y of 0 is an absolute top edge.
                AbsoluteLayout.SetLayoutFlags(animationview, AbsoluteLayoutFlags.XProportional);
                view2.Children.Add(animationview);
                CachedImage cachedimage = new CachedImage { BackgroundColor = Color.Transparent, DownsampleToViewSize = true, Aspect = Aspect.AspectFill, HeightRequest = 50, WidthRequest = 50 };
                // Centred in the 84 box, the 50 avatar sits at (84 - 50) × 0.5 = 17 on both axes.
                AbsoluteLayout.SetLayoutBounds(cachedimage, new Rectangle(0.5, 0.5, 50, 50));
                AbsoluteLayout.SetLayoutFlags(cachedimage, AbsoluteLayoutFlags.PositionProportional);
                cachedimage.SetBinding(CachedImage.SourceProperty, new Binding("user.avatar_url"));
                cachedimage.VerticalOptions = LayoutOptions.Center;
                cachedimage.HorizontalOptions = LayoutOptions.Center;
                // Added after the image is created, so the round crop applies to every source it
                // loads.
                cachedimage.Transformations.Add(new CircleTransformation());
                view2.Children.Add(cachedimage);
                CachedImage cachedimage2 = new CachedImage { BackgroundColor = Color.Transparent, DownsampleToViewSize = true, Aspect = Aspect.AspectFill };
                AbsoluteLayout.SetLayoutBounds(cachedimage2, new Rectangle(0.5, 0.5, 64, 64));
                AbsoluteLayout.SetLayoutFlags(cachedimage2, AbsoluteLayoutFlags.PositionProportional);
                // The frame image is added after the avatar, so it draws on top of it.
                cachedimage2.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame"));
                cachedimage2.VerticalOptions = LayoutOptions.Center;
                cachedimage2.HorizontalOptions = LayoutOptions.Center;
                cachedimage2.HeightRequest = 54;
                cachedimage2.WidthRequest = 54;
                // Binds to the image's own Source.Length and hides the frame when that value
                // matches "0".
                DataTrigger datatrigger = new DataTrigger(typeof(CachedImage)) { Binding = new Binding("Source.Length", BindingMode.Default, null, null, null, new RelativeBindingSource(RelativeBindingSourceMode.Self)), Value = "0", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } } };
                cachedimage2.Triggers.Add(datatrigger);
                cachedimage2.Transformations.Add(new CircleTransformation());
                view2.Children.Add(cachedimage2);
                Button button = new Button { TextColor = Color.White, FontSize = 12, Padding = new Thickness(0), BackgroundColor = new Color(0.40784314274787903, 0.8117647171020508, 1, 1), CornerRadius = 8, WidthRequest = 17, HeightRequest = 17, VerticalOptions = LayoutOptions.Center };
                AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.XProportional);
                // X is proportional: (84 - 16) × 0.75 = 51. Y is an absolute 50, which puts the
                // badge at the avatar's lower right.
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0.75, 50, 16, 16));
                button.SetBinding(Button.TextProperty, new Binding("index"));
                // This colour is the same as the button's default, so a value of "1" keeps the
                // starting look. Only "0" changes it.
                DataTrigger datatrigger2 = new DataTrigger(typeof(Button)) { Binding = new Binding("user.sexuality"), Value = "1", Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Color(0.40784314274787903, 0.8117647171020508, 1, 1) } } };
                button.Triggers.Add(datatrigger2);
                DataTrigger datatrigger3 = new DataTrigger(typeof(Button)) { Binding = new Binding("user.sexuality"), Value = "0", Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Color(1, 0.43529412150382996, 0.6745098233222961, 1) } } };
                button.Triggers.Add(datatrigger3);
                view2.Children.Add(button);
                absolutelayout.Children.Add(view2);
                Grid grid = new Grid { RowSpacing = 0, ColumnSpacing = 0, Margin = new Thickness(3, 0, 0, 0), VerticalOptions = LayoutOptions.End, BackgroundColor = Color.Transparent, Padding = new Thickness(0), RowDefinitions = { new RowDefinition { Height = new GridLength(34) } }, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(12) }, new ColumnDefinition { Width = new GridLength(60) } } };
                AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.PositionProportional);
                // A Y fraction of 1 pins the strip to the bottom: 106 - 34 = 72. It overlaps the
                // 84 box by 12.
                AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 1, 84, 34));
                Label label = new Label { TextColor = Color.White, FontSize = 12, BackgroundColor = Color.Transparent, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start, WidthRequest = 60 };
                label.SetBinding(Label.TextProperty, new Binding("user.nick_name"));
                // The 12-wide first column is left empty. Together with the 3 left margin, it
                // pushes the name into the 60-wide second column.
                label.SetValue(Grid.RowProperty, 0);
                label.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(label);
                absolutelayout.Children.Add(grid);
                // Only this outer layout is returned. The tap and the bindings stay attached to
                // the views inside it.
                return absolutelayout;
            }
        }
    }
}
