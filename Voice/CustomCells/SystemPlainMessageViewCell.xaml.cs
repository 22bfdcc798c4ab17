/*
 * A Xamarin.Forms list cell for one system message that adds a right-side swipe action and relays
 * delete, selection and checkbox changes to the page hosting the list. The cell reaches that page
 * by walking four Parent levels up and casting the result to SystemMsgsPage. The page's ViewModel
 * does the actual deletion and checkbox visibility changes. Setup in OnAppearing runs once per
 * cell, and only after a BindingContext is present.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.ViewModels.SystemMsgsViewModel;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemPlainMessageViewCell : ViewCell
    {
        /// <summary>
        /// Set on the first appearance that has a binding context, so later appearances skip
        /// building swipe items and resetting the checkbox.
        /// </summary>
        bool isAppeared;
        /// <summary>
        /// Net count of checkbox events seen by this cell: each check adds one and each uncheck
        /// subtracts one, so check, check, uncheck leaves 1.
        /// </summary>
        int CheckedReference = 0;
        public SystemPlainMessageViewCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {

            if (BindingContext != null && !isAppeared)
            {
                isAppeared = true;

                if (this.BindingContext is SystemMessageViewModel view)
                {
                    // CommandParameter is the bound message, so MenuItemDeleteCommand receives
                    // this cell's SystemMessageViewModel as its argument.
                    SwipeItem DelMenuItem = new SwipeItem
                    {
                        Text = "\u5220\u9664",
                        BackgroundColor = Color.Red,
                        CommandParameter = BindingContext,
                        Command = this.MenuItemDeleteCommand
                    };
                    System.Collections.Generic.List<SwipeItem> SwipeItemLists = new System.Collections.Generic.List<SwipeItem>() { DelMenuItem };
                    SystemMessageSwipeView.RightItems = new SwipeItems(SwipeItemLists);
                }

                var InfoPage = this.Parent.Parent.Parent.Parent as SystemMsgsPage;
                // When the page is already in selection mode, a cell appearing for the first time
                // shows its checkbox, starting unchecked.
                if (InfoPage.CheckBoxVisibility)
                {
                    (this.BindingContext as SystemMessageViewModel).IsVisible = InfoPage.CheckBoxVisibility;
                    (this.BindingContext as SystemMessageViewModel).IsChecked = false;
                }
            }
            base.OnAppearing();

        }
        void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            if (e.Value == true)
                CheckedReference++;
            else
                CheckedReference--;

            // CanDelete is written only while the count is positive, so it is only ever set to
            // true here.
            if (CheckedReference > 0)
            {
                var InfoPage = (SystemMsgsPage)this.Parent.Parent.Parent.Parent;
                InfoPage.CanDelete = (CheckedReference > 0 ? true : false);
            }

        }

        /// <summary>
        /// Each read of this property builds a new Command around MenuItemDelete.
        /// </summary>
        public Xamarin.Forms.Command MenuItemDeleteCommand => new Command<SystemMessageViewModel>(async (arg) => await MenuItemDelete(arg));

        public async Task MenuItemDelete(object arg)
        {
            try
            {
                var InfoPage = (SystemMsgsPage)this.Parent.Parent.Parent.Parent;
                var Remind = (SystemMessageViewModel)arg;

                if (InfoPage != null)
                {
                    // The cell removes nothing itself; the page's view model command receives the
                    // message.
                    InfoPage.ViewModel.DeleteSwipeViewDeleteCommand.Execute(Remind);
                }
            }
            catch (Exception ex) { }
        }

        public Xamarin.Forms.Command MenuItemSelectValidCommand => new Command<SystemMessageViewModel>(async (arg) => await MenuItemSelectValid(arg));

        public async Task MenuItemSelectValid(object arg)
        {
            try
            {
                var InfoPage = (SystemMsgsPage)this.Parent.Parent.Parent.Parent;
                // The cast only requires the argument to be a SystemMessageViewModel or null; its
                // value is not used.
                var _ = (SystemMessageViewModel)arg;

                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;

                    // Page flags are set first, then the view model is asked to update checkbox
                    // visibility.
                    InfoPage.ViewModel.SetCheckBoxVisibilityCommand.Execute(null);
                }


            }
            catch (Exception ex) { }
        }

        public Xamarin.Forms.Command MenuItemSelectedAllCommand => new Command<SystemMessageViewModel>(async (arg) => await MenuItemSelectedAll(arg));

        public async Task MenuItemSelectedAll(object arg)
        {
            try
            {
                var InfoPage = (SystemMsgsPage)this.Parent.Parent.Parent.Parent;
                var _ = (SystemMessageViewModel)arg;

                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;

                    // The continuation runs after 100 ms and marks every item in every group as
                    // checked. It is not awaited, so this method returns before any item changes.
                    Task.Delay(100).ContinueWith(t =>
                    {

                        foreach (var item in InfoPage.ViewModel.SysListViewSourceGroup)
                        {
                            foreach (var viewitem in item)
                                viewitem.IsChecked = true;
                        }
                    });
                }
            }
            catch (Exception ex) { }
        }
    }
}
