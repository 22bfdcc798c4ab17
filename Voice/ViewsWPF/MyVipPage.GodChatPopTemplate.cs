/*
 * Builds the view for one item as a white rounded card. The card holds an image and stacked labels
 * whose text comes from bindings on the item, plus a tap recognizer that passes the item to
 * ChatPopIconList2_Tapped. The card is returned with its billcount label registered by name in a
 * scope that the card owns.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        
        /// <summary>
        /// All controls are created inside the method, so each call yields a separate card that
        /// shares no controls with other calls.
        /// </summary>
        object LoadDataTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += ChatPopIconList2_Tapped;
            // Binding CommandParameter to "." passes the card's whole binding context, the item
            // itself, so the tap handler can tell which item was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var image = new CachedImage
            {
                WidthRequest=93,
                HeightRequest=60,
                Aspect=Aspect.AspectFit,
                BackgroundColor=Color.Transparent
            };
            // UImage, Title, Explain and Vip are property paths resolved on the item at runtime; a
            // misspelled path does not throw but leaves the control empty.
            image.SetBinding(CachedImage.SourceProperty, "UImage");

            var title = new Label {
                FontSize=16,
                TextColor=Color.FromHex("#5F5F6B"),
                VerticalTextAlignment=TextAlignment.Center,
                HorizontalTextAlignment=TextAlignment.Center,
            };
            title.SetBinding(Label.TextProperty, "Title");

            var explain = new Label {
                FontSize=14,
                TextColor=Color.FromHex("#97979F"),
                VerticalTextAlignment=TextAlignment.Center,
                HorizontalTextAlignment=TextAlignment.Center,
            };
            explain.SetBinding(Label.TextProperty, "Explain");

            var billcount = new Label {
                FontSize=10,
                TextColor=Color.FromHex("#97979F"),
                IsVisible=false,
                VerticalTextAlignment=TextAlignment.Center,
                HorizontalTextAlignment=TextAlignment.Center,
                StyleId="billcount"
            };
            // The label starts hidden, so the bound Vip value is not displayed unless IsVisible is
            // changed later.
            billcount.SetBinding(Label.TextProperty, "Vip");

            // With 130 by 140 requested and margins of 8 on each side and 16 below, each card
            // takes about 146 by 156 of layout space.
            var frame = new Frame
            {
                HasShadow = false,
                Padding = 0,
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
                HeightRequest=140,
                Margin = new Thickness(8, 0, 8, 16),
                BorderColor = Color.White,
                WidthRequest=130,
                CornerRadius=10,
                GestureRecognizers =
                {
                    tapGesture
                },
                Content = new StackLayout
                {
                    Spacing=0,
                    HorizontalOptions=LayoutOptions.FillAndExpand,
                    Children = {
                        image,
                        new StackLayout
                        {
                            Margin=new Thickness(0,10,0,10),
                            HorizontalOptions=LayoutOptions.Center,
                            Spacing=0,
                            WidthRequest=130,
                            Children={
                            title,
                            explain,
                            new Label {
                                Text = "点击预览",
                                FontSize=14,
                                TextColor=Color.FromHex("#2C9EFF"),
                                IsVisible=false,
                                VerticalTextAlignment=TextAlignment.Center,
                                HorizontalTextAlignment=TextAlignment.Center,
                            },
                            billcount,
                            }
                        },
                    }
                }
            };

            // Giving each card its own NameScope lets the billcount label be looked up by name
            // within that card without clashing with other cards.
            var nameScope = new NameScope();
            NameScope.SetNameScope(frame, nameScope);
            ((INameScope)nameScope).RegisterName("billcount", billcount);

            return frame;
        }
    }
}
