/*
 * Loads a list of entries from a remote call when the page is built, binds them to a list view,
 * and shows an empty-state element when none come back. A data template builds each card as a
 * frame holding an image above a stack of labels, including a hidden label bound to Vip that is
 * registered under a name. Tapping a card reads that hidden label's text. When the text matches a
 * fixed value, the handler builds a person from the tapped item and pushes a personal page for it.
 * The tap handler depends on the child order the template sets up.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Voice.Models.User.Reust;
using Voice.Pages;
using Voice;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyVipPage : ContentPage
    {
        public MyVipPage ()
		{
            // The request asks for page 1 with up to 999 entries, so one call fills the list and
            // no further paging is done.
            InitializeComponent();             PushRequest push = new PushRequest()
            {
                PageIndex=1,
                PageSize=999,
                SendClient="2",
            };
            getAddivellApi(push);
		}

		void getAddivellApi(PushRequest e)
		{
			// The first callback handles success and the second handles failure; the failure path
			// only shows an alert and leaves the list and the empty marker as they were.
			addivellApi.appAdivellList(e,(s) =>
			{
				UserItemList.ItemsSource = null;
				// The response is read dynamically, so its data member must convert to
				// List<dynamic> or the conversion throws at run time inside the callback.
				List<dynamic> dy = (s as dynamic).data;
				UserItemList.ItemsSource = dy;

				// One or more entries hide billempty; an empty list shows it.
				if (dy.Count>0)
				{
					billempty.IsVisible = false;

				}
				else {
					billempty.IsVisible = true;

				}
            },async (message) =>
            {
                await DisplayAlert("请求错误", "错误信息" + message, "取消");
            });
        }

        DataTemplate CreateVipItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var title = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, "Title");

                var explain = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explain.SetBinding(Label.TextProperty, "Explain");

                var billcount = new Label
                {
                    StyleId = "billcount",
                    FontSize = 10,
                    IsVisible = false,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // This hidden label carries the item's Vip value; the tap handler reads it both by
                // position (index 2 in the label stack) and by its registered name.
                billcount.SetBinding(Label.TextProperty, "Vip");

                var preview = new Label
                {
                    Text = "点击预览",
                    IsVisible = false,
                    FontSize = 14,
                    TextColor = Color.FromHex("#2C9EFF"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                var image = new CachedImage
                {
                    WidthRequest = 122,
                    HeightRequest = 122,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(CachedImage.SourceProperty, "UImage");

                var texts = new StackLayout
                {
                    Margin = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    Children = { title, explain, billcount, preview }
                };

                var content = new StackLayout
                {
                    Spacing = 0,
                    Children = { image, texts }
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += User2IconList_Tapped;
                // Binding "." passes the whole item as the command parameter; the handler itself
                // reads the frame's BindingContext instead.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    HeightRequest = 192,
                    Margin = new Thickness(8, 0, 8, 16),
                    BorderColor = Color.White,
                    WidthRequest = 130,
                    CornerRadius = 10,
                    Content = content
                };
                frame.GestureRecognizers.Add(tap);

                // A name scope on each frame lets FindByName("billcount") resolve within that
                // card, because each templated card is built outside the page's own named
                // elements.
                var scope = new NameScope();
                NameScope.SetNameScope(frame, scope);
                ((INameScope)scope).RegisterName("billcount", billcount);

                return frame;
            });
        }

        /// <summary>
        /// The tap handler finds labels by walking the card's child indexes, so reordering
        /// children in CreateVipItemTemplate changes which label it reads.
        /// </summary>
        async void User2IconList_Tapped(object sender, EventArgs e)
        {
            // The sender is the frame the recognizer is attached to; the second child of its
            // content is the label stack.
            var texts = ((sender as Xamarin.Forms.Frame).Content as Xamarin.Forms.StackLayout).Children[1] as Xamarin.Forms.StackLayout;
            // Index 2 in the label stack is billcount, so bill holds the item's Vip text.
            var bill = (texts.Children[2] as Xamarin.Forms.Label).Text;
            var data = (sender as Xamarin.Forms.Frame).BindingContext;

            var countbill = (sender as Xamarin.Forms.Frame)
            .FindByName<Label>("billcount").Text;

            // The template adds four labels, so a reputation label exists only if a fifth child is
            // present; otherwise reputation is null and the person below gets 0.
            var reputation = texts.Children.Count > 4 ? texts.Children[4] as Xamarin.Forms.Label : null;
            // Only a matching Vip text opens the personal page; any other tap does nothing.
            if (bill=="会员")
            {
                // PhoneNo, UName and UImage are read dynamically from the item, so a member it
                // lacks throws at run time.
                person p = new person()
                {
                    billboardId = countbill,
                    phone = (data as dynamic).PhoneNo,
                    nickName = (data as dynamic).UName,
                    portrait = (data as dynamic).UImage,
                    reputation = reputation != null ? int.Parse(reputation.Text) : default(int)
                };
                await Navigation.PushAsync(new Voice.Services.PersonalPages(p));
            }
        }
    }
}
