/*
 * Shows a paged list of friends to invite, asking the view model to load them each time the page
 * appears. Tapping a friend opens an invitation popup for that item. Tapping a row toggles its
 * checkbox, and the checkbox's change handler adds or removes that row's index in the view model's
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Voice.ViewModels;
using Voice.Models;
using Rg.Plugins.Popup.Extensions;
namespace Voice.ViewsWPF
{
    public partial class InviteOnePage : ContentPage
    {
        InviteViewModel viewModel;

        int PageIndex;
        /// <summary>
        /// Sent as the request size (10); PageIndex stays at its default 0 here.
        /// </summary>
        int PageSize;
        public InviteOnePage()
        {
            PageSize = 10;
            InitializeComponent();

            BindingContext = viewModel = new InviteViewModel();

            NavigationPage.SetHasNavigationBar(this, true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Dictionary<string, int> pairs = new Dictionary<string, int>();
            pairs.Add("PageIndex", PageIndex);
            pairs.Add("PageSize", PageSize);
            // Runs on every appearance, requesting the first page with these two keys.
            viewModel.getFriendsCommand.Execute(pairs);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void Friends_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The list's items must be Focus instances or this cast throws.
            var item = (Focus)e.Item;
            var d = new AlertPopPage("Invite_Alert", item, "");
            Navigation.PushPopupAsync(d);
        }
        void MoreClicked(object sender, EventArgs e)
        {
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            var stackLayout = (StackLayout)sender;
            var children = stackLayout.Children;
            // Expects the checkbox as the layout's first child; flipping IsChecked raises
            // ICheckBox_CheckedChanged, which updates the selection.
            if (((CheckBox)children[0]).IsChecked)
            {
                ((CheckBox)children[0]).IsChecked = false;
            }
            else
            {
                ((CheckBox)children[0]).IsChecked = true;
            }
        }
        void ICheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {

            // Reads the row index from the CommandParameter of the first gesture recognizer on the
            // checkbox's parent StackLayout; parsing throws if it is not an integer.
            var index = Int32.Parse(((TapGestureRecognizer)((StackLayout)(((CheckBox)sender)).Parent).GestureRecognizers.FirstOrDefault()).CommandParameter.ToString());
            if (e.Value == true)
            {
                viewModel.Friends_Selected.Add(index);
            }
            else
            {
                viewModel.Friends_Selected.Remove(index);
            }

        }
    }
}
