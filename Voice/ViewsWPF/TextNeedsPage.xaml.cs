/*
 * Builds a page whose tap handlers highlight one item in a group. Each handler first resets every
 * sibling's style, then restyles the tapped sender. Close and minimize are passed to a platform
 * service looked up through DependencyService. The constructor pushes a modal alert as soon as the
 * page is created.
 */
using System;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextNeedsPage : ContentPage
    {
        public string[] datas = { "1", "2", "3","4","5","6","7" };
        public TextNeedsPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = new TextNeddsViewModel();

            // Because this runs in the constructor, the alert appears every time the page is
            // built, and the returned task is not awaited.
            Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "由于消息机制、UI需要进行修改，功能暂时未实现"));


        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Games_Tapped(object sender, EventArgs e)
        {
            // The foreach cast assumes every child of the FlexLayout is a Frame whose first child
            // is a Label; any other child type throws InvalidCastException.
            var parent = ((sender as Frame).Parent as FlexLayout).Children;
            foreach (Frame item in parent)
            {
                item.BackgroundColor = Color.FromHex("e7eaf0");
                (item.Children[0] as Label).TextColor = Color.FromHex("141418");
            }
            // Resetting all siblings before styling the sender leaves only the tapped frame
            // highlighted.
            Frame clc = sender as Frame;
            clc.BackgroundColor = Color.FromHex("9f87fc");
            (clc.Children[0] as Label).TextColor = Color.FromHex("ffffff");
        }

        void BtnClose(object sender, EventArgs e)
        {
            // The page and its Title go to the registered IWPF implementation, which does the
            // closing; BtnMin passes the same arguments to Mini.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }

        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this, true, false);
        }

        void TapGestureRecognizer_Tapped_2(System.Object sender, System.EventArgs e)
        {
            // This follows the same reset-then-highlight steps as Games_Tapped, but for a
            // StackLayout parent and with a different colour set.
            var parent = ((sender as Frame).Parent as StackLayout).Children;
            foreach (Frame item in parent)
            {
                item.BackgroundColor = Color.FromHex("#2f3035");
                (item.Children[0] as Label).TextColor = Color.FromHex("#97979f");
            }
            Frame clc = sender as Frame;
            clc.BackgroundColor = Color.FromHex("#2C9EFF");
            (clc.Children[0] as Label).TextColor = Color.White;
        }

        void TapGestureRecognizer_Tapped_3(System.Object sender, System.EventArgs e)
        {
            // Each sibling must be a StackLayout holding a Frame and then a Label; unselected
            // frames are dimmed to 0.4 opacity and the tapped one returns to 1.
            var parent = ((sender as StackLayout).Parent as StackLayout).Children;
            foreach (StackLayout item in parent)
            {
                (item.Children[0] as Frame).Opacity = 0.4;
                (item.Children[1] as Label).TextColor = Color.FromHex("#97979f");
            }
            StackLayout clc = sender as StackLayout;
            (clc.Children[0] as Frame).Opacity = 1;
            (clc.Children[1] as Label).TextColor = Color.FromHex("#2C9EFF");
        }
    }
}
