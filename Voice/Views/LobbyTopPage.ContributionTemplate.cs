/*
 * Builds the visual for one row of a contribution ranking list, as a cell whose controls take
 * their values from the row's binding context: index, avatar_url, nick_name, sexuality, age and
 * amount. LoadDataTemplate creates a fresh cell tree on every call, so no controls are shared
 * between rows. Left to right, each row shows a rank box, a round avatar, the nickname over a sex
 * and age tag, and the amount pushed to the right edge. Data triggers on the rank controls and on
 * the tag change their visibility, colour and icon from the bound values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
namespace Voice.Views
{
    public partial class LobbyTopPage : ContentPage
    {
		
        private sealed partial class ContributionItemTemplate
        {
            /// <summary>
            /// Nests every control into one horizontal row and returns it as the cell's view; it is
            /// typed as object, so callers receive the cell without the ViewCell type.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The cell is created disabled, so it does not take selection or taps in the list.
                var cell = new ViewCell { IsEnabled = false };

                var row = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 10)
                };

                // Fixed 40 by 40 slot that holds both the rank image and the rank number; triggers
                // let only one of them show at a time, so rows line up whatever the rank.
                var rankBox = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 6, 0)
                };

                // Created before its properties are set because the rank image's triggers below
                // bind to this label's Text and need the instance to exist first.
                var indexLabel = new Label { StyleId = "indexG" };

                var rankImage = new CachedImage
                {
                    HeightRequest = 30,
                    IsVisible = false,
                    WidthRequest = 30,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The image name is built from the bound index, so index 2 gives "lobbytop2.png";
                // every row gets a source, but the image starts hidden.
                rankImage.SetBinding(CachedImage.SourceProperty, new Binding("index", stringFormat: "lobbytop{0}.png"));
                // Shows the image only when the rank label's text equals "1", "2" or "3". The
                // triggers read the label's Text, not the data, so they depend on the index
                // binding set on that label below. A row with index 4 has text "4", no trigger
                // matches, and the image stays hidden.
                foreach (var rank in new[] { "1", "2", "3" })
                {
                    var trigger = new DataTrigger(typeof(CachedImage))
                    {
                        Binding = new Binding("Text", source: indexLabel),
                        Value = rank
                    };
                    trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                    rankImage.Triggers.Add(trigger);
                }
                rankBox.Children.Add(rankImage);

                indexLabel.SetBinding(Label.TextProperty, "index");
                indexLabel.IsVisible = true;
                indexLabel.FontSize = 18;
                indexLabel.FontAttributes = FontAttributes.Bold;
                indexLabel.TextColor = Color.FromHex("#B2B2B2");
                indexLabel.HeightRequest = 20;
                indexLabel.WidthRequest = 40;
                indexLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                indexLabel.HorizontalOptions = LayoutOptions.Center;
                indexLabel.VerticalTextAlignment = TextAlignment.Center;
                indexLabel.HorizontalTextAlignment = TextAlignment.Center;
                // Mirror of the image triggers: the number hides for ranks 1 to 3 and shows for
                // every other rank. For example, index 3 shows lobbytop3.png, and index 10 shows
                // the grey bold text "10".
                foreach (var rank in new[] { "1", "2", "3" })
                {
                    var trigger = new DataTrigger(typeof(Label))
                    {
                        Binding = new Binding("Text", source: indexLabel),
                        Value = rank
                    };
                    trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                    indexLabel.Triggers.Add(trigger);
                }
                rankBox.Children.Add(indexLabel);
                row.Children.Add(rankBox);

                var avatar = new CachedImage
                {
                    IsVisible = true,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.Center
                };
                // The avatar comes from the bound URL; it is scaled down to its 50 by 50 view size
                // and cropped to a circle by the transformation.
                avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
                avatar.Transformations.Add(new CircleTransformation());
                row.Children.Add(avatar);

                // Fills the rest of the row after the rank box and avatar, and is 40 high to match
                // the rank box.
                var infoRow = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 40
                };

                var nameColumn = new StackLayout { Spacing = 0 };

                var nickLabel = new Label
                {
                    TextColor = Color.FromHex("#333333"),
                    FontSize = 14,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nickLabel.SetBinding(Label.TextProperty, "nick_name");
                nameColumn.Children.Add(nickLabel);

                // Pill tag behind the sex icon and age. The pink set here is the colour used when
                // sexuality matches neither trigger value.
                var tagFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    CornerRadius = 7f,
                    BackgroundColor = Color.FromHex("#F93CB0"),
                    HeightRequest = 14
                };
                // A sexuality of "0" gives a lighter pink, "1" gives light blue; any other value
                // keeps the default colour.
                var femaleColor = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "0" };
                femaleColor.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FF78CB") });
                tagFrame.Triggers.Add(femaleColor);
                var maleColor = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "1" };
                maleColor.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68CFFF") });
                tagFrame.Triggers.Add(maleColor);

                var tagContent = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };

                // The default icon is the same file the "0" trigger sets, so only a sexuality of
                // "1" changes it to the male icon.
                var sexIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "sexWIcon.png",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit
                };
                var femaleIcon = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "0" };
                femaleIcon.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexWIcon.png") });
                sexIcon.Triggers.Add(femaleIcon);
                var maleIcon = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "1" };
                maleIcon.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexMIcon.png") });
                sexIcon.Triggers.Add(maleIcon);
                tagContent.Children.Add(sexIcon);

                var ageLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ageLabel.SetBinding(Label.TextProperty, "age");
                tagContent.Children.Add(ageLabel);

                tagFrame.Content = tagContent;
                nameColumn.Children.Add(tagFrame);
                infoRow.Children.Add(nameColumn);

                // EndAndExpand takes the spare width of the info row and puts the amount at its
                // right edge, after the name column.
                var amountLabel = new Label
                {
                    FontSize = 18,
                    TextColor = Color.FromHex("#2C9EFF"),
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = Color.Transparent
                };
                amountLabel.SetBinding(Label.TextProperty, "amount");
                infoRow.Children.Add(amountLabel);

                row.Children.Add(infoRow);
                // Nothing holds a reference to this tree after the return, and all of its content
                // comes from the bindings once the cell's binding context is set.
                cell.View = row;
                return cell;
            }
        }
    }
}
