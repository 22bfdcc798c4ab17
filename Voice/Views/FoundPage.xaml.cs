/*
 * Shows a feed of user posts with two switchable areas (follower and fans) and loads data by
 * executing commands on a FoundViewModel that is also the page's BindingContext. Tap handlers read
 * the tapped UserDynamicData or an id from the gesture parameter and open detail pages or popups.
 * The current_page string is set to "found" at construction and to "focus" when the fans area is
 * chosen, and both scroll handlers read it. OnAppearing reloads data and subscribes to "praiseres"
 * messages, which show a toast.
 */
using FFImageLoading.Forms;
using PanCardView.EventArgs;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        FoundViewModel viewModel;
        /// <summary>
        /// Holds "found" or "focus"; only the constructor and Fans_Tapped write it.
        /// </summary>
        public string current_page;

        public FoundPage()
        {
            current_page = "found";
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            // One instance serves as both the binding source and the command target, so commands
            // run here update the bound views.
            BindingContext = viewModel = new FoundViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.FoundCommand.Execute(null);
            // Unsubscribing first keeps a single handler when the page appears repeatedly;
            // otherwise each appearance would add another handler and one message would show
            // several toasts.
            MessagingCenter.Unsubscribe<FoundPage, string>(this, "praiseres");
            MessagingCenter.Subscribe<FoundPage, string>(this, "praiseres", (sender, arg) =>
            {
                // "delsuccess" shows the delete toast, and any other string shows the praise
                // toast.
                if (arg == "delsuccess") {
                    CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS");
                }
                else {
                    CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS");
                }
                
            });
            viewModel.RecomCommand.Execute(null);
            // Page tracking is keyed by the runtime type name and paired with the end call in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        /// <summary>
        /// Highlights the follower tab and shows its indicator (Children[1], so the layout needs at
        /// least two children) and its scroll area, then greys and hides the fans counterparts.
        /// </summary>
        private void Follower_Tapped(object sender, EventArgs e)
        {
            this.followerDel.IsVisible = true;
            this.followerText.TextColor = Color.FromHex("#141418");
            this.follower.Children[1].IsVisible = true;
            this.FansText.TextColor = Color.FromHex("#97979f");
            this.fans.Children[1].IsVisible= false;
            this.fansDel.IsVisible = false;
            this.pullfollower.IsVisible = true;
            this.pullfans.IsVisible = false;
        }

        /// <summary>
        /// Mirrors Follower_Tapped for the fans area, then switches current_page and loads that
        /// area's data through SubFoundCommand.
        /// </summary>
        private void Fans_Tapped(object sender, EventArgs e)
        {
            this.fansDel.IsVisible = true;
            this.FansText.TextColor = Color.FromHex("#141418");
            this.fans.Children[1].IsVisible = true;
            this.followerText.TextColor = Color.FromHex("#97979f");
            this.follower.Children[1].IsVisible = false;
            this.followerDel.IsVisible = false;
            this.pullfollower.IsVisible = false;
            this.pullfans.IsVisible = true;
            current_page = "focus";
            viewModel.SubFoundCommand.Execute(null);
        }

        void Publish(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PublishPage());
        }

        void avtive(object sender, EventArgs e)
        {
        }
        void RewardPop(object sender, EventArgs e)
        {
            // The gesture's parameter must be a UserDynamicData, or the cast throws
            // InvalidCastException.
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            var popreward = new RewardPopPage();
            popreward.userDynamic = item;
            Navigation.PushPopupAsync(popreward);
        }

        void CommentPop(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            var foundpop = new FoundePopPage();
            foundpop.dynamic_id = item.dynamic_id;
            foundpop.userDynamic = item;
            // Sets TabIndex to 1 on the popup before it is pushed.
            foundpop.TabIndex = 1;
            Navigation.PushPopupAsync(foundpop);
        }

        void PraisePop(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            // The id is assigned first so that the view model holds the tapped post's id when the
            // save command executes.
            viewModel.praiseDynamicId = item.dynamic_id;
            viewModel.SavePraiseCommand.Execute(null);
        }

        void FoundVideo_Tapped(object sender, EventArgs e)
        {
            var item = (UserDynamicData)((TappedEventArgs)e).Parameter;
            var foundVideosNew = new FoundVideosNewPage();
            foundVideosNew.userDynamic = item;
            Navigation.PushAsync(foundVideosNew);
        }



        private void Page_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView scrollView = (ScrollView)sender;
            // Loads more within 600 units of the content's end. For example, with content height
            // 3000, every scroll event with ScrollY above 2400 executes the command again.
            if (scrollView.ScrollY > scrollView.ContentSize.Height - 600)
            {
                if (this.current_page == "found")
                {
                    viewModel.FoundCommand.Execute(null);
                }
                else {
                    viewModel.FoundCommand.Execute(null);
                }

            }
        }

        void LwFounds_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (UserDynamicData)e.Item;

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Detaching the source empties the flow layout's displayed items.
            this.flowLayout.ItemsSource = null;
        }

        void followerDel_Scrolled(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            ScrollView scrollView = (ScrollView)sender;
            if (scrollView.ScrollY > scrollView.ContentSize.Height - 600)
            {
                if (this.current_page == "found")
                {
                    viewModel.FoundCommand.Execute(null);
                }
                else
                {
                    viewModel.FoundCommand.Execute(null);
                }

            }
        }

        void Image_Tapped(System.Object sender, System.EventArgs e)
        {
            ImageSource i = ((Image)sender).Source;
            var browsePhotosPage = new BrowsePhotosPage();
            // The tapped image's Source carries the DynamicImage as its BindingContext.
            browsePhotosPage.dyImage = (DynamicImage)i.BindingContext;
            Navigation.PushAsync(browsePhotosPage);
        }



        void Video_Tapped(System.Object sender, System.EventArgs e)
        {
            // Convert.ToInt64 turns a null parameter into 0 and throws on text that is not
            // numeric.
            long id = Convert.ToInt64(((TappedEventArgs)e).Parameter);
            var foundVideosNew = new FoundVideoPage();
            foundVideosNew.dynamic_id = id;
            Navigation.PushAsync(foundVideosNew);
        }

        void Avatar_Tapped(System.Object sender, System.EventArgs e)
        {
            // Convert.ToInt32 throws OverflowException for values outside the int range and gives
            // 0 for null.
            int id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(id));
        }

        void Recom_Tapped(System.Object sender, System.EventArgs e)
        {
        }
    }
}
