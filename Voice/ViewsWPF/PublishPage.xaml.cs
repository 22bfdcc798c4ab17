/*
 * Hosts the publish form: the user writes text, picks media, a location and a skill, then sends it
 * through PublishViewModel, which is also the binding context. Publishing runs the view model's
 * command off the UI thread and shows a loading dialog. The "PUBLISH_SUCCESS" message from the
 * view model hides that dialog and reports the outcome, so the page and view model share state
 * through that message as well as the view model's properties.
 */
using Rg.Plugins.Popup.Extensions;
using Voice.ViewModels;
using Voice.Views;
using Plugins.Toast;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugins.Toast.Abstractions;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublishPage : ContentPage
    {
        private PublishViewModel viewModel;
        IUserDialogs Dialogs;
        public PublishPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new PublishViewModel();
            // The handler uses Dialogs, which is assigned later in the constructor, so it relies
            // on the message arriving after construction finishes.
            MessagingCenter.Subscribe<PublishViewModel,int>(this, "PUBLISH_SUCCESS", (sender1,arg) => {
                Dialogs.HideLoading();
                // Only an argument of 1 counts as success, and only then is the subscription
                // removed. Any other value shows an error alert and keeps listening, so a retry
                // still gets its result.
                if (arg == 1)
                {
                    MessagingCenter.Unsubscribe<PublishViewModel, int>(this, "PUBLISH_SUCCESS");
                    Navigation.PushPopupAsync(new BaseAlertPopPage("PubilshAlert",""));
                    return;
                }
                Application.Current.MainPage.DisplayAlert("", "发布失败，请重新尝试", "OK");             
            });
            this.Dialogs = UserDialogs.Instance;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including the return from the map, skills or popup pages.
            viewModel.LoadCDNSttingCommand.Execute(null);
        }

        public async void TopBarBack(Object sender ,EventArgs e)
        {
            bool answer = await DisplayAlert("", "您确定要放弃发布的内容吗?", "确定", "取消");
            if (answer)
            {
                // Leaving after confirmation clears both the view model's media and the picker
                // service, so a later visit starts empty.
                viewModel.Media.Clear();
                viewModel.multiMediaPickerService.Clean();
                await Navigation.PopAsync();
            }
        }

        private void MapLocation(object sender, EventArgs e)
        {
            var map = new MapLocationPage();
            // The picked location comes back through the Value event and is written straight into
            // the view model.
            map.Value += (object sender1, Models.ResultsItem e1) => {
                viewModel.Local_Info = e1;
            };
            Navigation.PushAsync(map);
        }
        private void Skills(object sender, EventArgs e)
        {
            var skills = new SkillsAssociatedPage();
            skills.Value += (object sender1, Models.UserHobbyInfoData e1) => {
                viewModel.Skill_Info = e1;
            };
            Navigation.PushAsync(skills);
        }
        private void BtnSelectImage_Clicked(object sender, EventArgs e)
        {
            // Media_Type selects the picker: 0 opens a popup sharing this view model, 1 runs the
            // image command and 2 the video command. Other values do nothing.
            switch (this.viewModel.Media_Type)
            {
                case 0:
                    Navigation.PushPopupAsync(new PublishPopPage(this.viewModel));
                    break;
                case 1:
                    viewModel.SelectImagesCommand.Execute(null);
                    break;
                case 2:
                    viewModel.SelectVideosCommand.Execute(null);
                    break;
            }
           
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        private async void BtnPublish_Clicked(object sender, EventArgs e)
        {
            // Null, empty or whitespace-only text stops here with a toast, before the loading
            // dialog appears.
            if (editInfo.Text == null || editInfo.Text.Trim().Length == 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("要发布的内容不能为空", ToastLength.Short);
                return;
            }
            Dialogs.ShowLoading("发布中,请稍后.....", MaskType.Gradient);
            // defaultMediaFile is taken out of Media before the command runs, so the command sees
            // the list without it.
            viewModel.Media.Remove(viewModel.defaultMediaFile);
            // The command runs on a background thread. The loading dialog stays open until the
            // PUBLISH_SUCCESS handler hides it.
            await Task.Run(() => {
                viewModel.PublishCommand.Execute((editInfo.Text.Trim()));
            });

        }
        
        private void Editor_Tapped(object sender, EventArgs e)
        {
            this.editInfo.Focus();
        }

        private void editInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            Editor edit = (Editor)sender;
            // Mirrors the editor's text into editText on every change.
            editText.Text = edit.Text.ToString();
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            this.editInfo.Unfocus();
        }
    }
}
