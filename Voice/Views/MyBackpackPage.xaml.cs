/*
 * Code-behind for the backpack page. It binds a BackpacklViewModel, loads the backpack on the
 * page's first appearance, and reports page start and end through the ICommonTools dependency
 * service. Five tap handlers act as tabs: each shows one detail view and the second child of its
 * own header, and hides the other four of each. Two click handlers ignore repeated taps via
 * Helper.IsFastClick, then either open another page or pass a reward item to the view model's use
 * command after checking its type and counts.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;
using Voice.ViewModels;
using Voice.Helpers;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBackpackPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and also set as BindingContext, so the handlers and the XAML
        /// bindings act on the same instance.
        /// </summary>
        BackpacklViewModel viewModel;
        /// <summary>
        /// Set true on construction and cleared on the first OnAppearing, so returning to this page
        /// from a pushed page does not fetch the backpack again.
        /// </summary>
        public bool FirstLoad;

        public MyBackpackPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            this.On<iOS>().SetUseSafeArea(true);

            BindingContext = viewModel = new BackpacklViewModel();

            FirstLoad = true;
        }

        protected override void OnAppearing()
        {
            
            if (FirstLoad)
            {
                FirstLoad = false;
                // The command is run with -1 as its parameter.
                viewModel.GetMyBackpackCommand.Execute(-1);

            }

            base.OnAppearing();

            // The runtime type name is the page key here and in OnDisappearing, so each start call
            // is paired with an end call under the same key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// In every header layout, Children[1] marks the selected tab. Each handler sets exactly
        /// one detail view and one marker visible, so a new tab must be added to all five handlers.
        /// </summary>
        public void All_Tapped(object sender, EventArgs e)
        {
            allDetail.IsVisible = true;
            fragmentDetail.IsVisible = false;
            giftsDetail.IsVisible = false;
            moneyDetail.IsVisible = false;
            assetsDetail.IsVisible = false;


            all.Children[1].IsVisible = true;
            fragment.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = false;
            money.Children[1].IsVisible = false;
            assets.Children[1].IsVisible = false;

        }

        public void Fragment_Tapped(object sender, EventArgs e)
        {
            allDetail.IsVisible = false;
            fragmentDetail.IsVisible = true;
            giftsDetail.IsVisible = false;
            moneyDetail.IsVisible = false;
            assetsDetail.IsVisible = false;



            all.Children[1].IsVisible = false;
            fragment.Children[1].IsVisible = true;
            gifts.Children[1].IsVisible = false;
            money.Children[1].IsVisible = false;
            assets.Children[1].IsVisible = false;

        }

        public void Gifts_Tapped(object sender, EventArgs e)
        {
            allDetail.IsVisible = false;
            fragmentDetail.IsVisible = false;
            giftsDetail.IsVisible = true;
            moneyDetail.IsVisible = false;
            assetsDetail.IsVisible = false;


            all.Children[1].IsVisible = false;
            fragment.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = true;
            money.Children[1].IsVisible = false;
            assets.Children[1].IsVisible = false;
        }

        public void Money_Tapped(object sender, EventArgs e)
        {
            allDetail.IsVisible = false;
            fragmentDetail.IsVisible = false;
            giftsDetail.IsVisible = false;
            moneyDetail.IsVisible = true;
            assetsDetail.IsVisible = false;


            all.Children[1].IsVisible = false;
            fragment.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = false;
            money.Children[1].IsVisible = true;
            assets.Children[1].IsVisible = false;
        }

        public void Assets_Tapped(object sender, EventArgs e)
        {
            allDetail.IsVisible = false;
            fragmentDetail.IsVisible = false;
            giftsDetail.IsVisible = false;
            moneyDetail.IsVisible = false;
            assetsDetail.IsVisible = true;


            all.Children[1].IsVisible = false;
            fragment.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = false;
            money.Children[1].IsVisible = false;
            assets.Children[1].IsVisible = true;
        }
        void ChatSetting_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(800))
            {
                return;
            }
            // Opens WinningRecordsPage on top of this page.
            Navigation.PushAsync(new WinningRecordsPage());
        }

        void BtnUseReward_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(800))
            {
                return;
            }
            // The tapped item comes from the tap gesture's command parameter.
            RewardPackageItem item = (RewardPackageItem)((TappedEventArgs)e).Parameter;
            if (item != null)
            {
                // Items with usetype 6 or 7 open MyDressUpPage and skip the count check and the
                // use command.
                if(item.product_usetype==6 || item.product_usetype == 7)
                {
                    Navigation.PushAsync(new MyDressUpPage());
                    return;
                }

                // Example: reward_num 3 and fragment_total 5 shows the alert and stops. With 5 and
                // 5 the item goes on to UseRewardCommand.
                if(item.reward_num< item.fragment_total)
                {
                    DisplayAlert("", "所需合成数量不足\n", "确定");
                    return;
                }

                viewModel.UseRewardCommand.Execute(item);
            }
        }
    }
}
