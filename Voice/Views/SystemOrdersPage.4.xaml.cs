/*
 * Builds in code the visual tree for one data-bound list item and returns the outer container as
 * an object. The tree is a clipped 84x106 tappable box. It holds an 84x84 avatar stack: a hidden
 * animation, a round avatar, a round frame image on top, and a small round badge. A 34-high name
 * strip is pinned to the bottom. Every binding resolves against the item's BindingContext through
 * the paths user.nick_name, user.avatar_url, user.head_frame, index, user.sexuality and
 * user.user_id. Many properties are set twice, once in an object initializer and again by
 * SetValue, so an edit must touch both or the later SetValue value wins.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {
        private object LoadDataTemplate()
        {
            var grid = new Grid()
            {
                ColumnSpacing = 0.0,
                RowSpacing = 0.0,
                Margin = new Thickness(3.0, 0.0, 0.0, 0.0),
                VerticalOptions = LayoutOptions.End
            };
            // PositionProportional makes X and Y of the bounds proportional while width and height
            // stay absolute. With the bounds below (0, 1, 84, 34) inside the 106-high outer box,
            // the strip sits at x = 0 and y = 1 × (106 − 34) = 72, flush with the bottom.
            grid.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
            grid.SetValue(Grid.RowSpacingProperty, 0d);
            grid.SetValue(Grid.ColumnSpacingProperty, 0.0);
            grid.SetValue(View.MarginProperty, new Thickness(3.0, 0.0, 0.0, 0.0));
            grid.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            grid.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            grid.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.0, 1.0, 84.0, 34.0));
            grid.SetValue(Layout.PaddingProperty, new Thickness(0.0));

            grid.RowDefinitions.Add(new RowDefinition()
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("34")
            });

            // The two columns total 12 + 60 = 72 units. Column 0 stays empty, so together with the
            // 3-unit left margin it pushes the label right.
            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("12")
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60")
            });

            var label1 = new Label()
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("12"),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            // The label sits in the 60-wide column 1, with a matching WidthRequest so centered
            // text lines up with that column.
            label1.SetValue(Grid.ColumnProperty, (object)1);
            label1.SetValue(Grid.RowProperty, (object)0);
            label1.SetValue(VisualElement.WidthRequestProperty, (object)60.0);
            label1.SetValue(Label.HorizontalTextAlignmentProperty, (object)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            label1.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            label1.SetValue(Label.FontSizeProperty, (double)new FontSizeConverter().ConvertFromInvariantString("12"));
            label1.SetValue(Label.TextColorProperty, Color.White);
            label1.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            // A string path binds to the item's BindingContext, not to a fixed source.
            label1.SetBinding(Label.TextProperty, "user.nick_name");

            grid.Children.Add(label1);
            var absoluteLayout1 = new AbsoluteLayout()
            {
                WidthRequest = 84.0,
                HeightRequest = 84.0,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0.0),
                HorizontalOptions = LayoutOptions.Center
            };
            // Placed in the 84-wide outer box, bounds (0.5, 0, 84, 84) give x = 0.5 × (84 − 84) =
            // 0 and y = 0, so the avatar stack fills the top 84 units.
            absoluteLayout1.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
            absoluteLayout1.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.5, 0.0, 84.0, 84.0));
            var animationView1 = new AnimationView()
            {
                IsPlaying = false,
                Loop = false
            };
            // The animation starts invisible, stopped and non-looping. It is added first, so the
            // images later in the children list draw over it.
            animationView1.SetValue(VisualElement.IsVisibleProperty, (object)new Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            animationView1.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object)new Rectangle(0.5, 0.0, 80.0, 80.0));
            // Only X is proportional here, so x = 0.5 × (84 − 80) = 2 centers the 80-wide
            // animation, while y = 0 is an absolute offset from the top.
            animationView1.SetValue(AbsoluteLayout.LayoutFlagsProperty, (object)AbsoluteLayoutFlags.XProportional);
            animationView1.SetValue(AnimationView.AnimationProperty, (object)"https://res.app-assets.example/gift/soundNew2.json");
            animationView1.SetValue(VisualElement.WidthRequestProperty, (object)80.0);
            animationView1.SetValue(VisualElement.HeightRequestProperty, (object)80.0);

            absoluteLayout1.Children.Add(animationView1);

            var cachedImage = new CachedImage()
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                BackgroundColor = Color.Transparent
            };
            // Centered by proportional position: x = y = 0.5 × (84 − 50) = 17, giving a 50x50
            // avatar in the middle of the 84x84 stack.
            cachedImage.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.5, 0.5, 50.0, 50.0));
            cachedImage.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
            cachedImage.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            cachedImage.SetValue(CachedImage.DownsampleToViewSizeProperty, (object)true);
            cachedImage.SetValue(CachedImage.AspectProperty, (object)Aspect.AspectFill);
            cachedImage.SetValue(VisualElement.HeightRequestProperty, (object)50.0);
            cachedImage.SetValue(VisualElement.WidthRequestProperty, (object)50.0);
            cachedImage.SetBinding(CachedImage.SourceProperty, new Binding()
            {
                Path = "user.avatar_url"
            });
            cachedImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            cachedImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            // The circle transformation crops the downsampled avatar into a round image.
            cachedImage.SetValue(CachedImage.TransformationsProperty, (new List<FFImageLoading.Work.ITransformation>()
            {
              (FFImageLoading.Work.ITransformation) new CircleTransformation()
            }));

            absoluteLayout1.Children.Add(cachedImage);
            // The frame image is 64x64, also centered (0.5 × (84 − 64) = 10 on each axis). It is
            // added after the avatar, so it draws over it and surrounds the 50-unit avatar with a
            // 7-unit ring.
            var cachedImage2 = new CachedImage()
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill
            };
            cachedImage2.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.5, 0.5, 64.0, 64.0));
            cachedImage2.SetValue(VisualElement.HeightRequestProperty, (object)64d);
            cachedImage2.SetValue(VisualElement.WidthRequestProperty, (object)64.0);
            cachedImage2.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
            cachedImage2.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            cachedImage2.SetValue(CachedImage.DownsampleToViewSizeProperty, (object)true);
            cachedImage2.SetValue(CachedImage.AspectProperty, (object)Aspect.AspectFill);

            cachedImage2.SetBinding(CachedImage.SourceProperty, new Binding()
            {
                Path = "user.head_frame",
                Mode = BindingMode.TwoWay
            });
            // The trigger binds to the image itself through a Self relative source and compares
            // its Source.Length path against the string "0". When they match it hides the frame;
            // when the trigger stops matching, the base visibility returns.
            cachedImage2.Triggers.Add((TriggerBase)new DataTrigger(typeof(CachedImage))
            {
                Binding = (BindingBase)new Binding()
                {
                    Source = (object)new RelativeBindingSource(RelativeBindingSourceMode.Self),
                    Path = "Source.Length"
                },
                Value = "0",
                Setters = {
        new Setter() {
          Property = VisualElement.IsVisibleProperty,
          Value = new Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False")
        }
      }
            });

            // Unlike the avatar, the transformation is appended to the existing Transformations
            // collection instead of replacing it with a new list.
            cachedImage2.Transformations.Add((FFImageLoading.Work.ITransformation)new CircleTransformation());
            absoluteLayout1.Children.Add(cachedImage2);
            var button1 = new Xamarin.Forms.Button()
            {
                TextColor = Color.White,
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("12"),
                Padding = new Thickness(0.0),
                BackgroundColor = Color.FromRgb(104, 207, 255),
                CornerRadius = 8,
                WidthRequest = 17d,
                HeightRequest = 17d,
                VerticalOptions = LayoutOptions.Center
            };
            // X is proportional and Y absolute: x = 0.75 × (84 − 16) = 51 and y = 50, which puts
            // the badge in the lower right of the avatar. The bounds give an explicit 16x16 size,
            // which is used for layout instead of the 17 requests.
            button1.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object)new Rectangle(0.75, 50.0, 16.0, 16.0));
            button1.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional);
            button1.SetValue(Xamarin.Forms.Button.TextColorProperty, Color.White);
            button1.SetValue(Xamarin.Forms.Button.PaddingProperty, (object)new Thickness(0.0));
            button1.SetValue(VisualElement.BackgroundColorProperty, Color.FromRgb(104, 207, 255));
            button1.SetValue(Xamarin.Forms.Button.CornerRadiusProperty, 8);
            button1.SetValue(VisualElement.WidthRequestProperty, 17.0);
            button1.SetValue(VisualElement.HeightRequestProperty, 17.0);
            button1.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            // The badge text comes from the item's index property; CornerRadius 8 on a 16-unit box
            // makes it round.
            button1.SetBinding(Xamarin.Forms.Button.TextProperty, "index");
            button1.SetValue(Xamarin.Forms.Button.FontSizeProperty, (double)new FontSizeConverter().ConvertFromInvariantString("12"));
            button1.SetValue(Xamarin.Forms.Button.TextColorProperty, Color.White);

            // When user.sexuality equals "1", the background is set to the same color as the base,
            // so the badge looks unchanged. Only "0" below gives a different color, and any other
            // value keeps the base color.
            var dataTrigger3 = new DataTrigger(typeof(Xamarin.Forms.Button))
            {
                Binding = (BindingBase)new Binding()
                {
                    Path = "user.sexuality"
                },
                Value = "1"
            };
            dataTrigger3.Setters.Add(new Setter()
            {
                Property = Xamarin.Forms.Button.BackgroundColorProperty,
                Value = Color.FromRgb(104, 207, 255)

            });
            button1.Triggers.Add((TriggerBase)dataTrigger3);
            // A value of "0" switches the badge background to the second color. When the value
            // changes away from "0", the trigger's setter is undone and the base color comes back.
            var dataTrigger4 = new DataTrigger(typeof(Xamarin.Forms.Button))
            {
                Binding = (BindingBase)new Binding()
                {
                    Path = "user.sexuality"
                },
                Value = "0"
            };
            dataTrigger4.Setters.Add(new Setter()
            {
                Property = Xamarin.Forms.Button.BackgroundColorProperty,
                Value = Color.FromRgb(255, 111, 172)
            });
            button1.Triggers.Add((TriggerBase)dataTrigger4);
            absoluteLayout1.Children.Add(button1);
            // The outer 84x106 box clips its children to its bounds, so anything placed past 106
            // units, such as a long name strip, is cut off.
            var absoluteLayout2 = new AbsoluteLayout()
            {
                WidthRequest = 84.0,
                HeightRequest = 106.0,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0.0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start
            };
            var tapGestureRecognizer = new TapGestureRecognizer();
            // Taps run TapGestureRecognizer_Tapped through the Tapped event, not a Command, so the
            // bound CommandParameter below only reaches the handler through the recognizer passed
            // as sender.
            tapGestureRecognizer.Tapped += new EventHandler(this.TapGestureRecognizer_Tapped);
            // CommandParameter is bound to user.user_id, so each item's recognizer carries the id
            // of its own user.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding()
            {
                Path = "user.user_id"
            });
            absoluteLayout2.GestureRecognizers.Add((IGestureRecognizer)tapGestureRecognizer);
            // Children order sets drawing order: the avatar stack goes first and the name strip
            // second, so the strip overlaps the stack's lower part (y 72 to 84) and draws above
            // it.
            absoluteLayout2.Children.Add(absoluteLayout1);
            absoluteLayout2.Children.Add(grid);
            // The outer box is returned typed as object; its BindingContext is never set here, so
            // every binding above stays unresolved until the caller assigns one.
            return (object)absoluteLayout2;
        }
    }
}
