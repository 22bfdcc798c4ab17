/*
 * A feedback page where the user types into an editor, sees a live character count that changes
 * colour beyond 100 characters, and submits the text. Submitting copies the text into the view
 * model and runs its save command; the view model's completion callback then shows a toast on the
 * main thread.
 */
using System;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextSuggestPage : ContentPage
    {
        /// <summary>
        /// Kept as a field so the click handler and the completion callback use the same instance
        /// that serves as BindingContext.
        /// </summary>
        TextSuggestPageViewModel viewModel;

        public TextSuggestPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new TextSuggestPageViewModel();
            // The server's answer (user/advice), in the words of the help page's feedback.
            viewModel.Complete = done => Device.BeginInvokeOnMainThread(() =>
                CrossToastPopUp.Current.ShowToastMessage(done ? "感谢您的反馈" : "发送失败", ToastLength.Short));
        }

        /// <summary>
        /// 提交: sends the editor's text.
        /// </summary>
        void Submit_Clicked(object sender, EventArgs e)
        {
            // Null editor text becomes an empty string, and Content is set before the command runs
            // so the command sees the current text.
            viewModel.Content = editInfo.Text ?? string.Empty;
            viewModel.SaveSuggestCommand.Execute(null);
        }
        public void TopBarBack(object sender,EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num=this.editInfo.Text.Length;
            this.textNum.Text = num.ToString();
            // At 101 characters or more, all three counter labels change colour; at 100 or fewer,
            // the else branch restores the other colour, so deleting text resets them.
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
