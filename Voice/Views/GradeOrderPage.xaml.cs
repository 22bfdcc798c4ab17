/*
 * Page with a navigation bar that pops itself off the navigation stack on back and keeps a live
 * character counter for an info entry, flagging text longer than 30 characters.
 */
namespace Voice.Views {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class GradeOrderPage : global::Xamarin.Forms.ContentPage {
        
        public GradeOrderPage() {
            this.InitializeComponent();
            global::Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
        }
        
        public void TopBarBack(object sender, System.EventArgs e) {
            // PopAsync is not awaited, so the handler returns before the pop finishes.
            this.Navigation.PopAsync();
        }
        
        private void EditInfo_TextChanged(object sender, global::Xamarin.Forms.TextChangedEventArgs e) {
            // The counter shows the full length on every change, even past the limit.
            int num = editInfo.Text.Length;
            textNum.Text = num.ToString();
            // The limit is inclusive: 30 characters stays grey, while 31 shows errText and turns
            // all three counter labels #e2442b.
            if (num > 30) {
                errText.IsVisible = true;
                textNumOne.TextColor = Color.FromHex("#e2442b");
                textNum.TextColor = Color.FromHex("#e2442b");
                textNumThree.TextColor = Color.FromHex("#e2442b");
            }
            else {
                errText.IsVisible = false;
                textNumOne.TextColor = Color.FromHex("#97979f");
                textNum.TextColor = Color.FromHex("#97979f");
                textNumThree.TextColor = Color.FromHex("#97979f");
            }
        }
    }
}
