/*
 * A Xamarin.Forms page bound to an ApplyBigGodViewModel that opens a results page for a tapped
 * item. Each time it appears, it removes earlier pages with matching titles from the navigation
 * stack, reloads the view model and reports a page start to an analytics service. On disappearing,
 * it reports the page end.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPlanPage : ContentPage
    {
        ApplyBigGodViewModel _viewModel;

        public ApplyPlanPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new ApplyBigGodViewModel();
        }

        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void Apply_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter must be a UserAuditData, or the cast throws.
            var command = (UserAuditData)((TappedEventArgs)e).Parameter;

            Navigation.PushAsync(new ApplyResultsPage(command));
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Matching pages are gathered first and removed in a second loop, so the stack is not
            // changed while it is being enumerated.
            List<Page> pages = new List<Page> { };

            foreach (var page in Navigation.NavigationStack)
            {
                if (page != null)
                {
                    if (page.Title == "提交成功" || page.Title == "设置语音" || page.Title == "上传截图" || page.Title == "填写资料" || page.Title == "申请大神" || page.Title == "选择游戏")
                    {
                        pages.Add(page);
                    }
                }
            }
            foreach (var page in pages)
            {
                Navigation.RemovePage(page);
            }

            // Reloads the items on every appearance, including a return from a pushed page.
            _viewModel.LoadItemsCommand.Execute(null);

            // Paired with UmengOnPageEnd, which uses the same full type name as the page key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());

        }
    }
}
