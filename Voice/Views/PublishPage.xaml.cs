/*
 * Collects post text, media, a location and a skill on one page and hands the actual publishing to
 * PublishViewModel. BtnPublish_Clicked shows a loading dialog and runs PublishCommand on a
 * background task. The result comes back as a "PUBLISH_SUCCESS" message, whose handler from the
 * constructor hides that dialog and shows a popup or an alert. The location and skill come from
 * pushed pages through their Value events. OnAppearing and OnDisappearing report page start and
 * end through ICommonTools.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Models;
using Voice.ViewModels;
using Acr.UserDialogs;
using Plugins.Toast;

namespace Voice.Views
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
            this.BindingContext = viewModel = new PublishViewModel();
            // The handler reads Dialogs, which is assigned a few lines below; this works because
            // no message can arrive before the constructor finishes.
            MessagingCenter.Subscribe<PublishViewModel, int>(this, "PUBLISH_SUCCESS", (sender1, arg) =>
            {
                Dialogs.HideLoading();
                // Only 1 counts as success: the page stops listening and shows the popup. Any
                // other value keeps the subscription, so a later retry is still answered.
                if (arg == 1)
                {
                    MessagingCenter.Unsubscribe<PublishViewModel, int>(this, "PUBLISH_SUCCESS");
                    Navigation.PushPopupAsync(new BaseAlertPopPage("PubilshAlert", ""));
                }
                else
                {
                    Application.Current.MainPage.DisplayAlert("", "发布失败，请重新尝试", "OK");
                }
            });
            this.Dialogs = UserDialogs.Instance;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.viewModel.LoadCDNSttingCommand.Execute(null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// 退出标识
        /// </summary>
        public async void TopBarBack(System.Object sender, System.EventArgs e)
        {
            var answer = await this.DisplayAlert("", "您确定要放弃发布的内容吗?", "确定", "取消");
            if (answer)
            {
                //返回清空已取得的媒体图片
                viewModel.Media.Clear();
                // Discards the picked media both in the view model's list and in the picker
                // service before leaving the page.
                viewModel.multiMediaPickerService.Clean();
                await Navigation.PopAsync();
                return;
            }
            else
            {
                return;
            }

        }

        private void MapLocation(object sender, EventArgs e)
        {
            MapLocationPage mapLocationPage = new MapLocationPage();

            // The chosen location reaches the view model only when the pushed page raises Value.
            mapLocationPage.Value += (sender1, e1) =>
            {
                viewModel.Local_Info = e1; //将选择结果回调赋值
            };

            Navigation.PushAsync(mapLocationPage);
        }

        private void Skills(object sender, EventArgs e)
        {
            SkillsAssociatedPage skillsAssociatedPage = new SkillsAssociatedPage();

            skillsAssociatedPage.Value += (sender1, e1) =>
            {
                viewModel.Skill_Info = e1; //将选择结果回调赋值
            };


            Navigation.PushAsync(skillsAssociatedPage);



        }


        void BtnSelectImage_Clicked(object sender, EventArgs e)
        {
            // Media_Type decides what the select button does: 0 opens a popup, 1 picks images, 2
            // picks videos, and any other value does nothing.
            switch (viewModel.Media_Type)
            {
                case 0://类型只能确定是文字
                    Navigation.PushPopupAsync(new PublishPopPage(viewModel));
                    break;
                case 1://类型确定是图片
                    viewModel.SelectImagesCommand.Execute(null);
                    break;
                case 2://类型确定是视频

                    viewModel.SelectVideosCommand.Execute(null);

                    break;
                default:
                    break;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private async void BtnPublish_Clicked(object sender, EventArgs e)
        {

            // Null or whitespace-only text, such as "   ", trims to length 0 and is rejected with
            // a toast before any loading dialog appears.
            if (editInfo.Text == null || editInfo.Text.Trim().Length == 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("要发布的内容不能为空", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            Dialogs.ShowLoading("发布中,请稍后.....", MaskType.Black);
            //发布之前先将选择按钮删除
            this.viewModel.Media.Remove(viewModel.defaultMediaFile);
            // The awaited task ends once the command is executed; the loading dialog is hidden by
            // the message handler, not here.
            await Task.Run(() =>
            {
                this.viewModel.PublishCommand.Execute(editInfo.Text.Trim());
            });
        }



        private void Editor_Tapped(object sender, EventArgs e)
        {
            editInfo.Focus();
        }

        private void editInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            Editor editor = (Editor)sender;
            // Mirrors the editor's current text into the editText element on every change.
            editText.Text = editor.Text.ToString();
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Removes focus from the editor when this area is tapped, the reverse of
            // Editor_Tapped.
            editInfo.Unfocus();
        }
    }
}
