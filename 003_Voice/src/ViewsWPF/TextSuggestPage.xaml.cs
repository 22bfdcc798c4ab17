using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextSuggestPage : ContentPage
    {
        public TextSuggestPage()
        {
            InitializeComponent();
            // The page's own top bar is hidden in XAML, so the navigation page's bar supplies the
            // title area and back navigation.
            NavigationPage.SetHasNavigationBar(this, true);

        }
        public void TopBarBack(object sender,EventArgs e)
        {
            // Removes this page from the navigation stack and returns to the previous page.
            Navigation.PopAsync();
        }
        private void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num=this.editInfo.Text.Length;
            // The three labels read together, so 37 characters shows as "(37/100)".
            this.textNum.Text = num.ToString();
            if(num>100)
            {
                this.textNumOne.TextColor = Color.FromHex("#e2442b");
                this.textNum.TextColor=Color.FromHex("#e2442b");
                this.textNumThree.TextColor=Color.FromHex("#e2442b");
            }
            else
            {
                this.textNumOne.TextColor = Color.FromHex("#97979f");
                this.textNum.TextColor=Color.FromHex("#97979f");
                this.textNumThree.TextColor=Color.FromHex("#97979f");
            }
        }
     
    }
}
