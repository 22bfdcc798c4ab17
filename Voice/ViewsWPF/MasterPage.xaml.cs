/*
 * Serves as the menu page of a master-detail layout. Each time it appears, it loads user info
 * through SqlDB and clears Settings.HasHobby. Tapping a menu row highlights that row and replaces
 * the parent's Detail with a navigation page built from the Type given as the tap parameter. The
 * handler relies on a fixed tree: each row is an AbsoluteLayout whose first child is a Frame,
 * followed by a StackLayout holding a Label and then an Image.
 */
using System;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MasterPage : ContentPage
    {
        public MasterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Models.SqlDB sqlDB = new Models.SqlDB();
           sqlDB.GetUserInfo();
            Settings.HasHobby = false;
        }

        void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Ignores taps that Helper.IsFastClick(400) reports as coming too soon after the last
            // one.
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // Rows without a parameter do nothing; the parameter must be a Page subtype with a
            // parameterless constructor.
            if (((TappedEventArgs)e).Parameter != null)
            {
                var children = ((StackLayout)((AbsoluteLayout)sender).Parent).Children;

                // First resets every sibling row to unselected, so only the tapped row ends up
                // highlighted.
                foreach (var child in children)
                {
                    ((Frame)(((AbsoluteLayout)child).Children[0])).IsVisible = false;
                    ((Label)((StackLayout)((AbsoluteLayout)child).Children[1]).Children[0]).TextColor = Color.FromHex("#7a69bf");
                    ((Image)((StackLayout)((AbsoluteLayout)child).Children[1]).Children[1]).IsVisible = false;
                }

                ((Frame)(((AbsoluteLayout)sender).Children[0])).IsVisible = true;
                ((Label) ((StackLayout) ((AbsoluteLayout) sender).Children[1]).Children[0]).TextColor = Color.White;
                ((Image) ((StackLayout) ((AbsoluteLayout) sender).Children[1]).Children[1]).IsVisible = true;

                ((MasterDetailPage)Parent).Detail = new NavigationPage((Page)Activator.CreateInstance((Type)((TappedEventArgs)e).Parameter));
            }
        }
    }
}
