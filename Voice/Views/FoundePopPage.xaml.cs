/*
 * Shows a popup page for one dynamic (the `dynamic_id` field), with tabs of comments, gifts and
 * praise that are loaded through the view model's commands. Before every command, the page copies
 * `dynamic_id` into the view model, because the commands read it from there. The comment list
 * loads on each appearance. A tab switch or scrolling to the last row loads that list's data
 * again. While the page is shown, it listens for "setresult" follow messages and turns them into
 * toasts, and it reports page start and end to the analytics helper.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundePopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The view model is also the binding context, so the lists and commands bound in XAML use
        /// this same instance.
        /// </summary>
        FoundePopViewModel _viewModel;
        public long dynamic_id;
        public Models.UserDynamicData userDynamic { get; set; }
        public int tabIndex;
        public FoundePopPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new FoundePopViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.dynamic_id = this.dynamic_id;
            _viewModel.GetCommentCommand.Execute(null);

            // Removing the handler first keeps one registration for this page, even when
            // `OnAppearing` runs many times.
            MessagingCenter.Unsubscribe<FoundePopPage, string> (this, "setresult");
            MessagingCenter.Subscribe<FoundePopPage, string>(this, "setresult", (sender, arg) => {
                // Only "success" and "cancelsuccess" choose their own toasts; any other argument,
                // null included, shows the failure toast.
                if (arg == "success")
                {
                    CrossToastPopUp.Current.ShowToastMessage("加关注成功");

                }
                else if (arg == "cancelsuccess")
                {
                    CrossToastPopUp.Current.ShowToastMessage("取消关注成功");

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("关注失败");

                }


            });

            // This call is paired with `UmengOnPageEnd` in `OnDisappearing`, under the same full
            // type name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());

        }
        private void lwComment_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging: when the row now appearing is the same object as the last item in
            // `ItemsSource`, the next comment load runs.
            var lastRow = ((ListView)sender).ItemsSource as System.Collections.IList;

            if (lastRow != null && e.Item == lastRow[lastRow.Count - 1])
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetCommentCommand.Execute(null);

            }
        }
        private void BtnSend_Clicked(object sender, EventArgs e)
        {

            // Only non-empty text is posted, and the entry is cleared after the command is
            // executed.
            if (lb_Idname.Text != null && lb_Idname.Text.Length >= 1)
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.content = lb_Idname.Text;
                _viewModel.SaveCommentCommand.Execute(null);
                lb_Idname.Text = "";
            }
        }
        private void lwPraise_ItemAppearing(System.Object sender, ItemVisibilityEventArgs e)
        {
            var lastRow = ((ListView)sender).ItemsSource as System.Collections.IList;

            if (lastRow != null && e.Item == lastRow[lastRow.Count - 1])
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetPraiseCommand.Execute(null);

            }
        }

        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.MyTabView.PositionChangedEventArgs e)
        {
            // Position 0 is comments and position 2 is praise; any other position, such as 1,
            // loads gifts.
            if (e.NewPosition == 2)
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetPraiseCommand.Execute(null);
            }
            else if (e.NewPosition == 0)
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetCommentCommand.Execute(null);
            }
            else
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetGiftCommand.Execute(null);
            }

        }

        private void lwGift_ItemAppearing(System.Object sender, ItemVisibilityEventArgs e)
        {
            // The gift list uses the same last-row check as the comment and praise lists.
            var lastRow = ((ListView)sender).ItemsSource as System.Collections.IList;

            if (lastRow != null && e.Item == lastRow[lastRow.Count - 1])
            {
                _viewModel.dynamic_id = this.dynamic_id;
                _viewModel.GetGiftCommand.Execute(null);

            }
        }
    }
}
