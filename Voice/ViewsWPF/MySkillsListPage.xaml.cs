/*
 * Binds the page to a new ApplyBigGodViewModel, runs its load command at construction, and passes
 * close and minimize clicks to the IWPF service from DependencyService.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySkillsListPage : ContentPage
    {
        private ApplyBigGodViewModel _viewModel;

        public MySkillsListPage()
        {
            InitializeComponent ();
            // The chained assignment makes the bindings and the load command below share one view
            // model instance.
            BindingContext = _viewModel = new ApplyBigGodViewModel();
            _viewModel.LoadItemsCommand.Execute(null);
        }

        void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }
        void BtnMin(object sender, EventArgs e)
        {
            // Passes the same title string, page and flags as BtnClose, so both calls name this
            // window alike.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
    }
}
