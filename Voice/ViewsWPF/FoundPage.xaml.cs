/*
 * A Xamarin.Forms feed page with two tabs of user posts. It forwards taps and scrolling to
 * FoundViewModel commands, and it opens popups or pushes pages for single posts, images, videos
 * and avatars. The public current_page field is set by the two tab handlers and read by the scroll
 * handlers to pick which command loads more items. OnAppearing loads data and listens for
 * "praiseres" messages, which it shows as toasts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        FoundViewModel viewModel;

        /// <summary>
        /// Holds "found" while the first tab is active and "focus" while the second is.
        /// Page_Scrolled branches on it, so each tab handler must set it.
        /// </summary>
        public string current_page;
        public FoundPage()
        {
            current_page = "found";
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // One instance serves as both the field and the BindingContext, so XAML bindings and
            // the code-behind command calls share the same state.
            this.BindingContext = viewModel = new FoundViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Requests the first page of posts on every appearance, before the subscription below
            // is in place; the scroll handlers issue it, or SubFoundCommand on the second tab, for
            // later pages.
            viewModel.FoundCommand.Execute(null);
            // OnAppearing runs each time the page reappears. Removing the old subscription first
            // keeps a single handler, so one message gives one toast.
            MessagingCenter.Unsubscribe<FoundPage, string>(this, "praiseres");
            MessagingCenter.Subscribe<FoundPage, string>(this, "praiseres", (sender, arg) =>
            {
                // Any other argument, null included, shows the praise toast.
                if (arg == "delsuccess")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS");
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS");
                }
            });
            viewModel.RecomCommand.Execute(null);
        }

        /// <summary>
        /// Mirrors Fans_Tapped. It swaps the highlight colour and the second child (index 1) of
        /// each tab header, and it switches which scroll container is visible. Unlike Fans_Tapped,
        /// it issues no load command.
        /// </summary>
        private void Follower_Tapped(object sender, EventArgs e)
        {
            followerDel.IsVisible = true;
            followerText.TextColor = Color.FromHex("#141418");
            follower.Children[1].IsVisible = true;
            FansText.TextColor = Color.FromHex("#97979f");
            fans.Children[1].IsVisible = false;
            fansDel.IsVisible = false;
            pullfollower.IsVisible = true;
            pullfans.IsVisible = false;
            current_page = "found";
        }

        private void Fans_Tapped(object sender, EventArgs e)
        {
            fansDel.IsVisible = true;
            FansText.TextColor = Color.FromHex("#141418");
            fans.Children[1].IsVisible = true;
            followerText.TextColor = Color.FromHex("#97979f");
            follower.Children[1].IsVisible = false;
            followerDel.IsVisible = false;
            pullfollower.IsVisible = false;
            pullfans.IsVisible = true;
            current_page = "focus";
            viewModel.SubFoundCommand.Execute(null);
        }

        //发布
        void Publish(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PublishPage());
        }

        void avtive(object sender, EventArgs e)
        {
        }

        void RewardPop(object sender, EventArgs e)
        {
            // The XAML must bind a UserDynamicData as the tap parameter; any other type throws
            // InvalidCastException.
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            RewardPopPage pop = new RewardPopPage
            {
                userDynamic = item
            };
            Navigation.PushPopupAsync(pop);
        }
        void CommentPop(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            FoundePopPage pop = new FoundePopPage
            {
                dynamic_id = item.dynamic_id,
                userDynamic = item,
                TabIndex = 1
            };

            Navigation.PushPopupAsync(pop);
        }

        //点赞
        void PraisePop(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            // The command is executed with a null parameter, so the id has to be stored on the
            // view model first.
            viewModel.praiseDynamicId = item.dynamic_id;
            viewModel.SavePraiseCommand.Execute(null);
        }

        void FoundVideo_Tapped(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
        }

        void Page_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scroll = (ScrollView)sender;
            // Loads more once the view is within 600 units of the content's end. For example, with
            // a content height of 2000, this fires when ScrollY exceeds 1400. It fires on every
            // Scrolled event past that point, not only once.
            if (scroll.ScrollY > (scroll.ContentSize.Height - 600))
            {
                if (current_page == "found")
                {
                    viewModel.FoundCommand.Execute(null);
                }
                else
                {
                    viewModel.SubFoundCommand.Execute(null);
                }
            }
        }

        void LwFounds_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (UserDynamicData)e.Item;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Setting the source to null empties what flowLayout displays.
            flowLayout.ItemsSource = null;
        }

        void followerDel_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scroll = (ScrollView)sender;
            // Uses the same 600-unit threshold as Page_Scrolled.
            if (scroll.ScrollY > (scroll.ContentSize.Height - 600))
            {
                if (current_page == "found")
                {
                    viewModel.FoundCommand.Execute(null);
                }
                else
                {
                    viewModel.FoundCommand.Execute(null);
                }
            }
        }

        void Image_Tapped(object sender, EventArgs e)
        {
            // The DynamicImage is read from the image source's BindingContext. The sender must be
            // an Image, or the cast throws.
            var source = (ImageSource)((Image)sender).Source;
            BrowsePhotosPage bpp = new BrowsePhotosPage();
            bpp.dyImage = (DynamicImage)source.BindingContext;
            Navigation.PushAsync(bpp);
        }

        void Video_Tapped(object sender, EventArgs e)
        {
            // Convert.ToInt64 accepts a numeric or string parameter, and a null parameter becomes
            // 0.
            var item = Convert.ToInt64(((TappedEventArgs)e).Parameter);


            FoundVideoPage pop = new FoundVideoPage
            {
                dynamic_id = item,
            };
            Navigation.PushAsync(pop);
        }

        void Avatar_Tapped(object sender, EventArgs e)
        {
            // Values outside the Int32 range throw OverflowException, and non-numeric strings
            // throw FormatException.
            int user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(user_id));
        }

        void Recom_Tapped(object sender, EventArgs e)
        {

        }
    }
}
