/*
 * Binds a new view model to this page, and on a dress-up image tap sends the tapped id plus the
 * user's province, family number and city to the ResetAvatarFrame endpoint, replacing UseFrameList
 * with the returned preview. A loading dialog covers the request; any failure hides it, closes the
 * top popup if one is open and shows a timeout toast.
 */
using Acr.UserDialogs;
using System;
using System.Net.Http;
using Voice.BLL;
using Voice.ServiceRef.BusinessState;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        private MyDressUpPageViewModel _myDressUpPageViewModel;

        public MyDressUpPage()
        {
            InitializeComponent();
            //如果是直接跳转过来的话,显示顶部标题
            NavigationPage.SetHasNavigationBar(this, Utils.IsSkipCenter);
            _myDressUpPageViewModel = new MyDressUpPageViewModel();
            // The handler below reads User and Config from this same instance, so it must stay the
            // binding context.
            this.BindingContext = _myDressUpPageViewModel;
        }


        /// <summary>
        /// 装扮图片列表点击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CardIconList_Tapped(object sender, EventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading(Strings.LoadingOperation);
                // A parameter that is not numeric throws here and is reported as a connection
                // timeout.
                int id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
                var result = new Record.ServiceRef.UserState.ResetAvatarFrame()
                {
                    Province = _myDressUpPageViewModel.User.Province,
                    No = _myDressUpPageViewModel.User.FamilyNo,
                    City = _myDressUpPageViewModel.User.City,
                    FilterId = id
                };
                string url = _myDressUpPageViewModel.Config.ApiDomainName + "ResetAvatarFrame";
                _myDressUpPageViewModel.UseFrameList = await _myDressUpPageViewModel.GetUserFramePreview(url, result);
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // Only the topmost popup is closed.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                Utils.ToastError(Strings.ConnectionTimeout);
            }
        }

    }
}
