/*
 * Lets the user choose between a bank card and the pay option, then opens the matching add page.
 * The choice is kept only in which of the two selection icons is visible, and Next reads it from
 * there.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSelectPage : ContentPage
    {

        public AccountSelectPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

        }


        public void TopBarBack(object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }
        //选择银行
        void Bank_Tapped(System.Object sender, System.EventArgs e)
        {

            // Showing one icon and hiding the other keeps the two choices mutually exclusive.
            BankSelectIcon.IsVisible = true;
            PaySelectIcon.IsVisible = false;
        }
        //支付宝选择

        void Pay_Tapped(System.Object sender, System.EventArgs e)
        {

            BankSelectIcon.IsVisible = false;
            PaySelectIcon.IsVisible = true;
        }

        void Next_Clicked(System.Object sender, System.EventArgs e)
        {
            // Whenever PaySelectIcon is hidden, including when neither icon is visible, this falls
            // through to the bank card page.
            if (PaySelectIcon.IsVisible)
            {
                Navigation.PushAsync(new AddPayPage());
            }
            else
            {
                Navigation.PushAsync(new Views.AddBankCardPage());
            }
        }

    }
}
