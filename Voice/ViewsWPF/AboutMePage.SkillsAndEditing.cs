/*
 * Shows a user's skill cards and handles ordering from them, and lets the user edit the profile
 * fields and avatar. CreateHobbyItem builds each card in code and sends its taps to
 * hobbyOrder_Tapped. That handler opens the user's own skills window or another user's skill
 * details window. Button_Clicked converts a card's item into a RoomQueueData and opens an order
 * confirmation window. SaveData checks the nickname and signature, copies the values into
 * _infoViewModel and runs its save command. img_Avatar_Clicked uploads a picked image, stores the
 * resulting URL on the server and in local SQLite, and broadcasts it. The handlers share the page
 * fields _user_id, isMe, img_path, _infoViewModel and _viewModel, and the WPFHelper.IsSavaData
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using FFImageLoading;
using FFImageLoading.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class AboutMePage : ContentPage
    {
        private void Button_Clicked(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the button's CommandParameter is not a
            // UserHobbyInfoMeData.
            var res = (UserHobbyInfoMeData)((Button)sender).CommandParameter;
            RoomQueueData uhobbyData = TransferData(res);

            // The list holds at most one entry. It gets the converted item only when the item
            // belongs to _user_id, and otherwise stays empty.
            ObservableCollection<RoomQueueData> roomQueueList = new ObservableCollection<RoomQueueData>();

            if (uhobbyData.user_id == _user_id)
            {
                // TransferData leaves the nickname and avatar unset, so they are filled here from
                // the page's labels.
                uhobbyData.nick_name = lbNick.Text;
                uhobbyData.avatar_url = lbAvatar.Text;
                roomQueueList.Add(uhobbyData);
            }

            // Opens a 402x612 window with the queue list, the item's hobby_id and null as the
            // third constructor argument.
            if (roomQueueList != null)
            {
                //进入用户选择下单的页面
                DependencyService.Get<IWPF>().OpenWindows(new ConfirmAnOrderPage(roomQueueList, res.hobby_id, null), 402, 612, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            }

        }
        /// <summary>
        /// Copies five fields and turns the numeric price into a string; for example a hobby_price
        /// of 30 becomes "30". The caller must set nick_name and avatar_url.
        /// </summary>
        public RoomQueueData TransferData(UserHobbyInfoMeData uhobby)
        {
            return new RoomQueueData { user_id = uhobby.user_id, hobby_price = uhobby.hobby_price.ToString(), hobby_id = uhobby.hobby_id, hobby_name = uhobby.hobby_name, hobby_unit = uhobby.hobby_unit };
        }
        // 查看技能详情
        void SKill_Tapped(object sender, EventArgs e)
        {
            // Convert.ToInt32 turns a null parameter into 0 and throws FormatException on text
            // that is not a number.
            var user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            var aboutMe = new SkillsSpecificationsPage();
            aboutMe.user_id = user_id;
            Navigation.PushAsync(aboutMe);
        }
        void hobbyOrder_Tapped(object sender, EventArgs e)
        {
            // The parameter is the whole card item, because CreateHobbyItem binds the command
            // parameter to "." rather than to an id.
            var hobbyId = (UserHobbyInfoMeData)((TappedEventArgs)e).Parameter;
            if (isMe == 1) //用户本身
            {
                // The hobby name is put in Settings.ToHobbyName before the 1002x682 MySkillsPage
                // window is created.
                Settings.ToHobbyName = hobbyId.hobby_name;
                DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(MySkillsPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            }
            else
            {
                // For another user's card, the details page gets that user's id, the hobby id and
                // name, and ComeFromAboutMePage set to true. Its title is built from the user id,
                // so user 1234 gives "关于 - 1234".
                var aboutMe = new SkillsSpecificationsPage();
                aboutMe.user_id = hobbyId.user_id;
                aboutMe.ComeFromAboutMePage = true;
                aboutMe.Title = "关于 - " + hobbyId.user_id.ToString();
                aboutMe.show_hobby_id = hobbyId.hobby_id;
                aboutMe.show_hobby_name = hobbyId.hobby_name;
                DependencyService.Get<IWPF>().OpenWindows(aboutMe, 652, 682, 0, 4, 0, 42, 42, false, "-1", true, false, false);
            }
        }
        void BtnClose(object sender, EventArgs e)
        {
            // Close and Mini key the window by the _user_id string, so this page's window is
            // identified by the profile's user id.
            DependencyService.Get<IWPF>().Close(_user_id.ToString(), this, true, false);
        }
        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(_user_id.ToString(), this, true, false);
        }
        void Naming_Tapped(object sender, EventArgs e)
        {
            var id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            DependencyService.Get<IWPF>().OpenWindows(new NamingSelectPage(id), 360, 660, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }
        /// <summary>
        /// Returns the page to read-only display: it shows the plain labels and hides the editors,
        /// the character counter, the chat button and both edit panels. The btnEdits argument
        /// decides whether the edit button is shown.
        /// </summary>
        public void SetNoEditState(bool btnEdits)
        {
            username.IsVisible = true;
            editusernameF.IsVisible = false;
            age.IsVisible = true;
            birthPicker.IsVisible = false;

            signature.IsVisible = true;
            signatureedit.IsVisible = false;
            signatureedits.BorderColor = Color.Transparent;
            TextSum.IsVisible = false;

            chatbtn.IsVisible = false;
            editsum.IsVisible = false;
            editinfo.IsVisible = false;

            btnEdit.IsVisible = btnEdits;
        }
        /*取消编辑*/
        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            SetNoEditState(true);
        }
        /*保存资料*/
        public void SaveData()
        {
            _infoViewModel.img_path = img_path;
            // The date is sent in yyyy-MM-dd form, for example 1995-03-07.
            _infoViewModel.birthdate = this.birthPicker.Date.ToString("yyyy-MM-dd");
            _infoViewModel.sex = _viewModel.userInfo.sexuality;
            // This line sets the final sex value: "男" maps to 1 and any other choice maps to 0. It
            // throws if no item is selected.
            _infoViewModel.sex = sexselect.SelectedItem.ToString() == "男" ? 1 : 0;

            if (!string.IsNullOrEmpty(editusername.Text))
            {
                // All spaces are removed before the length check, so "ab cd" becomes "abcd" and
                // passes with length 4. The accepted range is 1 to 8 characters.
                editusername.Text = editusername.Text.Replace(" ", "");
                if (editusername.Text.Trim().Length > 8 || editusername.Text.Trim().Length < 1)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "昵称长度应小于等于8位"));
                    return;
                }
                // Any sensitive word found stops the save and shows an alert.
                List<string> list = check.FindSensitiveWords(editusername.Text.Trim());
                if (list != null && list.Count > 0)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "昵称包含非法字符"));
                    return;
                }
                _infoViewModel.nickname = editusername.Text.Trim();

                // The save command, the hiding of the edit panel and the nickname refresh message
                // are all inside this branch, so they run only when the signature text is not
                // null.
                if (signatureedit.Text != null)
                {
                    List<string> list2 = check.FindSensitiveWords(signatureedit.Text.Trim());
                    if (list2 != null && list2.Count > 0)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "自我介绍包含非法字符"));
                        return;
                    }

                    // The signature is checked in trimmed form but saved exactly as typed.
                    _infoViewModel.autograph = signatureedit.Text;
                    _infoViewModel.SaveUserInfoAvatarWPFCommand.Execute(null);

                    editinfo.IsVisible = false;
                    // Subscribers to "MyNicknameEdit_Refresh" receive the new nickname.
                    MessagingCenter.Send(this, "MyNicknameEdit_Refresh", _infoViewModel.nickname);


                }
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请填写昵称"));
            }
        }
        void Save_Tapped(object sender, EventArgs e)
        {
            // The flag is set before SaveData runs, including when validation later stops the
            // save.
            WPFHelper.IsSavaData = true;
            SaveData();
             
        }
        /// <summary>
        /// Compares the displayed name, birthdate and signature with _viewModel.userInfo. At the
        /// first difference it stores a confirmation popup in AlertPopPages and stops. It only
        /// builds that popup and does not show it. IsAlert and the save flag are set whether or not
        /// a difference is found.
        /// </summary>
        public void CompareDataDif()
        {
            IsAlert = true;
            WPFHelper.IsSavaData = true;
            if (username.Text != _viewModel.userInfo.nick_name)
            {
                AlertPopPages = new AlertPopPage("MyMSG_CONFIRM", "", "数据已改动，是否确认更改！！！！");
                return;
            }
            // Both dates go through ToLongDateString, so only the calendar day is compared and the
            // time of day is ignored. The stored value is a Unix time converted by
            // Helper.GetDateTimeFromUnixTime.
            if (birthPicker.Date.ToLongDateString() != Helper.GetDateTimeFromUnixTime(_viewModel.userInfo.birthdate).ToLongDateString())
            {
                AlertPopPages = new AlertPopPage("MyMSG_CONFIRM", "", "数据已改动，是否确认更改！！！！");

                return;
            }
            if (signature.Text != _viewModel.userInfo.autograph)
            {
                AlertPopPages = new AlertPopPage("MyMSG_CONFIRM", "", "数据已改动，是否确认更改！！！！");
            }
        }
        private async void img_Avatar_Clicked(object sender, EventArgs e)
        {
            // Each filter entry uses the "description|pattern" form.
            string[] allowedFileTypes = new string[] {
                        "JPG files (*.jpg)|*.jpg",
                        "JPEG files (*.jpeg)|*.jpeg",
                        "PNG files (*.png)|*.png"
                        };

            try
            {
                FileData file = await CrossFilePicker.Current.PickFile(allowedFileTypes);
                // PickFile gives null when the user cancels, and the handler then does nothing.
                if (file == null)
                    return;

                //فایل ارسال شده
                var filePath = file.FilePath;

                Random r = new Random();

                //生成的文件名
                var ext = System.IO.Path.GetExtension(file.FilePath) ?? String.Empty;

                // The upload key is a yyyyMM folder, followed by the current UTC file time, a
                // random non-negative integer and the original extension. This makes name clashes
                // between uploads unlikely.
                string file_url = await Upload.PutFile((DateTime.Now.ToString("yyyyMM")) + "/" + DateTime.Now.ToFileTimeUtc().ToString() + r.Next().ToString() + ext, filePath);

                // A null URL means the upload failed, and the handler shows an alert and stops.
                if (file_url == null)
                {
                    _ = this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "头像上传失败"));
                    return;
                }

                // The preview shows the new image before the server has accepted the path.
                ibAvatar.Source = new Uri(file_url);
                ibAvatar.IsVisible = true;


                var result = await new UserService().SaveAvatarPathIntAsync(file_url, true);
                if (result == true)
                {
                    // img_path is kept so that a later SaveData copies it into
                    // _infoViewModel.img_path.
                    img_path = file_url;
                    // Updates the local user record and the name and avatar cache so other views
                    // pick up the new avatar. It then refreshes the view model and sends
                    // "head_url" with the URL.
                    SqlDB sqlite = new SqlDB();
                    UserInfoDB info = sqlite.GetUserInfo();
                    info.avatar_url = file_url;

                    sqlite.SetUserInfoDB(info);
                    sqlite.InsertOrUpdateUserNameAvatar(new UserNameAvatar()
                    {
                        avatar = info.avatar_url,
                        id = info.user_id,
                        name = info.nick_name
                    });

                    _infoViewModel.GetUserInfoCommand.Execute(null);
                    MessagingCenter.Send(this, "head_url", file_url);
                }
                else
                {
                    _ = this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "您上传头像图片审核失败，请重新上传"));

                }
            }
            catch (Exception ex)
            {
                // Errors from the picker, the upload or the database are only written to the
                // console.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }

        }

        void signatureedit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Removes newlines, spaces, tabs and carriage returns on each change. Setting Text
            // inside its own handler can raise the event again, but that second pass finds nothing
            // left to strip.
            signatureedit.Text = signatureedit.Text.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
            // The counter shows the trimmed length against 50, for example "12/50". This handler
            // does not enforce the limit.
            TextSum.Text = signatureedit.Text.Trim().Length.ToString() + "/50";
        }

        void Sex_Tapped(object sender, EventArgs e)
        {
            sexselect.IsVisible = true;
        }

        /// <summary>
        /// Each read returns a new DataTemplate, and its factory builds a fresh card for every
        /// item.
        /// </summary>
        public DataTemplate HobbyTemplate => new DataTemplate(CreateHobbyItem);

        /// <summary>
        /// Builds a 210x140 card with a 90-high image on top and a 50-high bottom row. The bottom
        /// row holds an icon and two text rows: the name and price, then the order count.
        /// </summary>
        View CreateHobbyItem()
        {
            var frame = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 20, 16),
                HasShadow = false,
                WidthRequest = 210,
                BackgroundColor = Color.White,
                HeightRequest = 140,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += hobbyOrder_Tapped;
            // Binding to "." makes the card's own data item the tap parameter, which
            // hobbyOrder_Tapped casts to UserHobbyInfoMeData.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            var card = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 210,
                HeightRequest = 140
            };

            var hobbyImage = new Image
            {
                Aspect = Aspect.AspectFill,
                WidthRequest = 210,
                HeightRequest = 90
            };
            hobbyImage.SetBinding(Image.SourceProperty, new Binding("hobby_img"));
            card.Children.Add(hobbyImage);

            var bottom = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };

            var hobbyIcon = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 36,
                WidthRequest = 36,
                Margin = new Thickness(4, 7),
                VerticalOptions = LayoutOptions.Center
            };
            hobbyIcon.SetBinding(Image.SourceProperty, new Binding("hobby_icon"));
            bottom.Children.Add(hobbyIcon);

            var details = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 7)
            };

            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                WidthRequest = 150
            };

            var nameLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromRgb(20, 20, 24),
                FontAttributes = FontAttributes.Bold
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("hobby_name"));
            priceRow.Children.Add(nameLabel);

            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 14,
                TextColor = Color.FromRgb(255, 106, 87),
                FontAttributes = FontAttributes.Bold
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("hobby_price"));
            priceRow.Children.Add(priceLabel);

            var unitLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromRgb(255, 106, 87),
                FontAttributes = FontAttributes.Bold
            };
            // The unit is shown after the price with a "币" prefix, so price "30" and unit "局" read
            // as "30" "币局".
            unitLabel.SetBinding(Label.TextProperty, new Binding("hobby_unit", stringFormat: "币{0}"));
            priceRow.Children.Add(unitLabel);

            details.Children.Add(priceRow);

            var countRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                WidthRequest = 150
            };

            // This label has empty text and no binding. The count label's EndAndExpand pushes the
            // count to the right edge.
            var infoLabel = new Label
            {
                Text = "",
                FontSize = 12,
                TextColor = Color.FromRgb(151, 151, 159)
            };
            countRow.Children.Add(infoLabel);

            var countLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 12,
                TextColor = Color.FromRgb(151, 151, 159)
            };
            // Shows the order count, for example a bill_count of 5 as "接单5次".
            countLabel.SetBinding(Label.TextProperty, new Binding("bill_count", stringFormat: "接单{0}次"));
            countRow.Children.Add(countLabel);

            details.Children.Add(countRow);
            bottom.Children.Add(details);
            card.Children.Add(bottom);

            frame.Content = card;
            return frame;
        }
    }
}
