/*
 * Shows a friend list where tapping a row toggles its checkbox, and a More button switches the
 * page from single to multiple selection. Both lists are bound to the same data array, so they
 * show the same rows.
 */
using Voice.Models;
using Voice.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using Voice.Services;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendSelectorPage : ContentPage
    {
        public FriendSelectorPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Both lists share this array, so they always show the same entries.
            friends.ItemsSource = datas;
            friendsMore.ItemsSource = datas;
        }
        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        public string[] datas = new string[] { "1", "2", "3", "4", "5", "6","7","8","9","10","11"};

        void Friends_ItemTapped(object sender, EventArgs e)
        {
            var sl = (StackLayout)sender;
            var children = sl.Children;
            // The tapped layout's first child must be the CheckBox, or this cast throws.
            var check = (CheckBox)children[0];
            if (check.IsChecked)
            {
                check.IsChecked = false;
            }
            else
            {
                check.IsChecked = true;
            }
        }

        void MoreClicked(object sender, EventArgs e)
        {
            // Hides the single-select panel and shows the multi-select one, then relabels the
            // button and title to match.
            oneSelect.IsVisible = false;
            moreSelet.IsVisible = true;
            moreButton.Text = "确定";
            TopBarTitle.Text = "选择多个好友";
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
