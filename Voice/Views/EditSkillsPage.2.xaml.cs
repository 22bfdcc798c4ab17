/*
 * Builds a skill-editing page entirely in code, fills its controls from an EditInfo when one is
 * passed, and on save validates the inputs and then sends them through ResultService. Price,
 * working hours and grade are chosen with near-invisible pickers, which open when the matching row
 * is tapped and write their choice back into labels. The save path reads those labels, so they
 * hold the page's current state. Saving makes one edit call and then seven GetApiTime calls. The
 * page then replaces the application's main page.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media;
using Voice.Models;
using Voice.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSkillsPage : ContentPage
    {
        /// <summary>
        /// If the "Voice_url" setting is non-blank, the page shows that URL in lbVoice and hides
        /// lbImage. This check must follow InitializeComponent, because that method creates both
        /// labels.
        /// </summary>
        public EditSkillsPage()
        {
            InitializeComponent();
            string Voice = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Voice_url", "");
            if (!string.IsNullOrWhiteSpace(Voice))
            {
                lbImage.IsVisible = false;
                lbVoice.IsVisible = true;
                lbVoice.Text = Voice;
            }
        }
        /// <summary>
        /// NumOne is the 50-character limit for the description, and Num is the description length
        /// minus that limit. lbNum holds the counter labels in the order count, "(", "/50)", but it
        /// stays empty until GetContent fills it.
        /// </summary>
        int Num = 0, NumOne = 50;
        List<Label> lbNum = new List<Label>();
        public EditSkillsPage(int Names)
        {
            InitializeComponent();
            string Voice = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Voice_url", "");
            if (!string.IsNullOrWhiteSpace(Voice))
            {
                lbImage.IsVisible = false;
                lbVoice.IsVisible = true;
                lbVoice.Text = Voice;
            }
        }
        public EditSkillsPage(int Names,EditInfo info) {
            InitializeComponent();
            // GetContent needs the controls that InitializeComponent has just created.
            GetContent(info);
            string Voice = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Voice_url", "");
            if (!string.IsNullOrWhiteSpace(Voice))
            {
                lbImage.IsVisible = false;
                lbVoice.IsVisible = true;
                lbVoice.Text = Voice;
            }
        }

        /// <summary>
        /// Writes values directly into the controls and overwrites any bound text. The switch is on
        /// only when isavailable is 1. Convert.ToInt32 makes an account of 30.0 show as "30".
        /// </summary>
        public async void GetContent(EditInfo info) {
            lbPrice.Text = Convert.ToInt32(info.account).ToString();
            lbTime.Text = info.god.start_hour;
            lbStopTime.Text = info.god.stop_hour;
            swIsavailable.IsToggled = info.isavailable == 1 ? true : false;
            btnPhoto.Source = info.imagepath;
            // Setting the description fires EditInfo_TextChanged while lbNum is still empty, so
            // that handler returns early. The counter is set two lines below instead.
            lbDesc.Text = info.desc;
            lbNum.Add(textNum);lbNum.Add(textNumOne);lbNum.Add(textNumThree);
            lbNum[0].Text = info.desc.Length.ToString();lbNum[1].Text="(";lbNum[2].Text = "/50)";
            // If the account equals any entry in pricelist, all three counter labels are enlarged
            // to font size 14. Otherwise they keep the size of 12 set in InitializeComponent.
            foreach (var item in info.god.pricelist) {
                if (item.price == info.account) {
                    lbNum[0].FontSize = 14;lbNum[1].FontSize = 14;lbNum[2].FontSize = 14;
                };
            };
        }

        /// <summary>
        /// 返回页面
        /// </summary>
        public async void TopBarBack(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        //价格点击
        public void Price_Tapped(object sender, EventArgs e)
        {
            PricePicker.Focus();
        }

        //接单时间
        public void Grade_Tapped(object sender, EventArgs e)
        {
            timePicker.Focus();
        }

        //完善信息
        public void GodInfo_Tapped(object sender, EventArgs e)
        {
            GradePicker.Focus();
        }
        //添加技能图片
        public async void OnLoadImagePicker(object sender, EventArgs args)
        {
            // The result callback casts the sender it receives to Image and sets that Image's
            // Source to the returned value.
            var UploadPhotoStrategy = new UploadPhotoStrategy("btnPhoto");
            UploadPhotoStrategy.SetResultText += (s, e, value) => { ((Image)s).Source = value; };
            await UploadPhotoStrategy.ExecutionUploadPhotoTask(sender, args);
        }
        //录制语音
        public void Voice_Tapped(object sender, EventArgs e)
        {
            // The push is not awaited, so this handler returns before the recording page appears.
            this.Navigation.PushAsync(new PlayVoice(4));
        }
        //技能介绍
        public void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This guard covers every text change made before GetContent has added the three
            // counter labels, including changes from the other constructors.
            if (lbNum.Count < 3)
            {
                return;
            }
            // With 12 characters, Num is -38, which is above -50, so the counter shows "12" and
            // the "(" label is hidden. With empty text, Num is -50, so the counter shows "0" and
            // "(" is visible again.
            Num = lbDesc.Text.Length - NumOne;
            if (Num > -50)
            {
                lbNum[1].IsVisible = false;
                lbNum[0].Text = (50 + Num).ToString();
            }
            else
            {
                lbNum[1].IsVisible = true;
                lbNum[0].Text = "0";
            }
            lbNum[2].FontSize = 12;
            lbNum[1].FontSize = 12;
            lbNum[0].FontSize = 12;
        }
        /// <summary>
        /// 接单状态
        /// </summary>
        public void SwIsavailable_Toggled(object sender, ToggledEventArgs e)
        {
        }
        /// <summary>
        /// 校验参数
        /// </summary>
        public async Task<bool> ParameterValidation()
        {
            // The hobby status is fetched before any field is checked, so every save attempt makes
            // this call.
            var Names = Convert.ToInt32(Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Names", ""));
            var MyHobby = await ResultService.GetHobbyStatus(Names);
            //价格
            if (String.IsNullOrWhiteSpace(lbPrice.Text))
            {
                // The price error also hides both lbImage and lbVoice and shows errText.
                UserDialogs.Instance.Alert("价格不能为空");
                lbImage.IsVisible = false;
                lbVoice.IsVisible = false;
                errText.IsVisible = true;
                errText.Text = "价格不能为空";
                return false;
            }
            else if (MyHobby.info.isgod == 1 && MyHobby.info.account < Convert.ToDouble(lbPrice.Text))
            {
                UserDialogs.Instance.Alert("价格不能高于原有价格");
                lbImage.IsVisible = true;
                errText.IsVisible = false;
                errText.Text = "价格不能高于原有价格";
                return false;
            }
            //上班时间
            if (String.IsNullOrWhiteSpace(lbTime.Text))
            {
                UserDialogs.Instance.Alert("上班时间不能为空");
                return false;
            }
            //下班时间
            if (String.IsNullOrWhiteSpace(lbStopTime.Text))
            {
                UserDialogs.Instance.Alert("下班时间不能为空");
                return false;
            }
            //大神等级
            if (String.IsNullOrWhiteSpace(GradePicker.SelectedItem?.ToString()))
            {
                UserDialogs.Instance.Alert("请选择大神等级");
                return false;
            }
            //技能图片
            if (string.IsNullOrWhiteSpace(btnPhoto.StyleId))
            {
                UserDialogs.Instance.Alert("请添加技能图片");
                return false;
            }
            //技能声音
            if (String.IsNullOrWhiteSpace(lbVoice.Text))
            {
                UserDialogs.Instance.Alert("请录制声音");
                return false;
            }
            //个人简介
            if (string.IsNullOrWhiteSpace(lbDesc.Text))
            {
                UserDialogs.Instance.Alert("请填写个人简介");
                return false;
            }
            else if (lbDesc.Text.Length > 50)
            {
                UserDialogs.Instance.Alert("个人简介不得多于50字符");
                return false;
            }
            else
            {
                // The regex requires at least one word character in the description. If it fails,
                // the method returns false without showing any alert.
                Regex r1 = new Regex(@"\w+");
                if (!r1.IsMatch(lbDesc.Text))
                {
                    return false;
                }
            }
            // Checks run in order and stop at the first failure, so this line is reached only when
            // every check passes.
            return true;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public async void BtnSave_Clicked(object sender, EventArgs e)
        {
            // The photo path is read from btnPhoto.StyleId before validation runs, which is the
            // same value the image check tests.
            string path = btnPhoto.StyleId;
            try
            {
            if (!await ParameterValidation())
            {
                return;
            }
            var Names = Convert.ToInt32(Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Names", ""));
            string values = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("UploadVoiceUrl", "");

                // The hours come from the lbTime/lbStopTime labels, which hold the loaded hours
                // or the last picker selection.
                var hobby = await ResultService.GetEditHobbyAsync(Names,path, swIsavailable.IsToggled == true ? "1" : "0", lbDesc.Text, GradePicker.SelectedItem.ToString(), lbTime.Text, lbStopTime.Text, lbPrice.Text,values);
                // Makes seven GetApiTime calls, for indices 0 to 6. Indices 3, 4 and 5 send
                // "00:00" for all four break times. Every other index sends 11:30–13:30 and
                // 17:30–18:30.
                for (int i = 0; i < 7; i++)
                {
                    string am_start_break_time = "", am_stop_break_time = "", pm_start_break_time = "", pm_stop_break_time = "";
                    if (i == 3 || i == 4 || i == 5)
                    {
                        am_start_break_time = "00:00";
                        am_stop_break_time = "00:00";
                        pm_start_break_time = "00:00";
                        pm_stop_break_time = "00:00";
                    }
                    else
                    {
                        am_start_break_time = "11:30";
                        am_stop_break_time = "13:30";
                        pm_start_break_time = "17:30";
                        pm_stop_break_time = "18:30";
                    }
                    // Each call is synchronous. If one returns false, the method exits without
                    // navigating, and the calls for earlier indices have already been made.
                    if (!ResultService.GetApiTime(Names, lbTime.Text, lbStopTime.Text, am_start_break_time, am_stop_break_time, pm_start_break_time, pm_stop_break_time, "0", "0", swIsavailable.IsToggled == true ? "1" : "0", i))
                    {
                       
                        return;
                    }
                }
                var result = await ResultService.GetHobbyForUidAsync(Names);
                // Setting MainPage replaces the whole navigation stack, so this page cannot be
                // returned to with Back.
                App.Current.MainPage = new NavigationPage(new NavigationToObj(3, result));
            }
            catch (Exception er)
            {
                // Exceptions from validation, the service calls or number conversion all end up
                // here and are shown with their message.
                await DisplayAlert("系统错误", er.Message, "确认");
            }
        }

        private void PricePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbImage.Text = PricePicker.SelectedItem.ToString();
            // The stored price is the picked item. Picking "30" sets lbPrice to "30", and
            // lbImage keeps "30". A non-numeric item makes Convert.ToInt32 throw.
            lbPrice.Text = (Convert.ToInt32(lbImage.Text)).ToString();
        }

        private void TimePicker_Unfocused(object sender, FocusEventArgs e)
        {
            EditSkills.endflag = false;
            // The time is formatted as two-digit hours and minutes, so 9:05 becomes "09:05".
            // BtnSave_Clicked reads this label rather than the picker.
            lbTime.Text = timePicker.Time.ToString(@"hh\:mm");
        }

        private void EndTimePicker_Unfocused(object sender, FocusEventArgs e)
        {
            EditSkills.beginflag = false;
            lbStopTime.Text = EndTimePicker.Time.ToString(@"hh\:mm");
        }

        /// <summary>
        /// These controls are created and wired up in InitializeComponent, and the handlers above
        /// refer to them directly.
        /// </summary>
        private StackLayout Main;
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        private Label lbPrice;
        private Label lbTime;
        private Label lbStopTime;
        private Switch swIsavailable;
        private Image btnPhoto;
        private MyEditor lbDesc;
        private Label textNumOne;
        private Label textNum;
        private Label textNumThree;
        private Label errText;
        private Button btnSave;
        private TimePicker timePicker;
        private TimePicker EndTimePicker;
        private Picker PricePicker;
        private Picker GradePicker;
        private Label lbImage;
        private Label lbVoice;

        /// <summary>
        /// Builds the layout in code and attaches every event handler. The "MyHobby.*" and
        /// "priceList" bindings resolve against whatever BindingContext the page receives. The
        /// pickers are 0.1 units high with transparent colors, so focusing one shows only its
        /// selection dialog. The description editor's MaxLength of 50 matches the limit used in
        /// validation.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetTabBarIsVisible(this, false);
            Title = "编辑技能";

            //顶部栏
            TopbarBack = new ImageButton
            {
                StyleId = "TopbarBack",
                Margin = new Thickness(6, 0, 0, 0),
                Source = "backIcon2.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = new Color(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            TopbarBack.Clicked += TopBarBack;
            TopBarTitle = new Label
            {
                StyleId = "TopBarTitle",
                Text = "编辑资料",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            TopBar = new Grid
            {
                StyleId = "TopBar",
                BackgroundColor = Color.White,
                IsVisible = false,
                RowDefinitions = { new RowDefinition { Height = 60 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            TopBar.Children.Add(TopbarBack, 0, 0);
            TopBar.Children.Add(TopBarTitle, 1, 0);

            //价格
            var priceRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            var priceTap = new TapGestureRecognizer();
            priceTap.Tapped += Price_Tapped;
            priceRow.GestureRecognizers.Add(priceTap);
            priceRow.Children.Add(new Label
            {
                Text = "价格",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalOptions = LayoutOptions.Center
            });
            lbPrice = new Label
            {
                StyleId = "lbPrice",
                FontSize = 20,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#E2442B")
            };
            lbPrice.SetBinding(Label.TextProperty, "MyHobby.hobby_price");
            var priceUnit = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#E2442B")
            };
            priceUnit.SetBinding(Label.TextProperty, "MyHobby.hobby_unit", stringFormat: "币{0}");
            var priceValue = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0),
                Spacing = 0,
                Children = { lbPrice, priceUnit }
            };
            var priceRight = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    priceValue,
                    new Label
                    {
                        Text = "〉",
                        FontSize = 16,
                        TextColor = Color.FromHex("#79797F"),
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };
            priceRow.Children.Add(priceRight);

            //接单时间
            var timeRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            var timeTap = new TapGestureRecognizer();
            timeTap.Tapped += Grade_Tapped;
            timeRow.GestureRecognizers.Add(timeTap);
            timeRow.Children.Add(new Label
            {
                Text = "接单时间",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalOptions = LayoutOptions.Center
            });
            lbTime = new Label
            {
                StyleId = "lbTime",
                FontSize = 14,
                Margin = new Thickness(0, 0, 4, 0),
                WidthRequest = 40,
                TextColor = Color.FromHex("#79797F"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            lbTime.SetBinding(Label.TextProperty, "MyHobby.start_hour");
            lbStopTime = new Label
            {
                StyleId = "lbStopTime",
                FontSize = 14,
                Margin = new Thickness(0, 0, 4, 0),
                WidthRequest = 40,
                TextColor = Color.FromHex("#79797F"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            lbStopTime.SetBinding(Label.TextProperty, "MyHobby.stop_hour");
            var timeRight = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Children =
                {
                    lbTime,
                    new Label
                    {
                        Text = " - ",
                        FontSize = 16,
                        TextColor = Color.FromHex("#79797F"),
                        VerticalTextAlignment = TextAlignment.Center,
                        WidthRequest = 16,
                        VerticalOptions = LayoutOptions.Center
                    },
                    lbStopTime,
                    new Label
                    {
                        Text = "〉",
                        FontSize = 16,
                        TextColor = Color.FromHex("#79797F"),
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };
            timeRow.Children.Add(timeRight);

            //接单状态
            swIsavailable = new Switch
            {
                StyleId = "swIsavailable"
            };
            swIsavailable.Toggled += SwIsavailable_Toggled;
            swIsavailable.IsToggled = true;
            swIsavailable.OnColor = Color.FromHex("#6845F9");
            swIsavailable.HorizontalOptions = LayoutOptions.EndAndExpand;
            swIsavailable.VerticalOptions = LayoutOptions.Center;
            var availableOn = new DataTrigger(typeof(Switch))
            {
                Binding = new Binding("MyHobby.isavailable"),
                Value = "1"
            };
            availableOn.Setters.Add(new Setter { Property = Switch.IsToggledProperty, Value = true });
            swIsavailable.Triggers.Add(availableOn);
            var availableOff = new DataTrigger(typeof(Switch))
            {
                Binding = new Binding("MyHobby.isavailable"),
                Value = "0"
            };
            availableOff.Setters.Add(new Setter { Property = Switch.IsToggledProperty, Value = false });
            swIsavailable.Triggers.Add(availableOff);
            var availableRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 20, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50,
                Children =
                {
                    new Label
                    {
                        Text = "接单状态",
                        WidthRequest = 90,
                        FontSize = 14,
                        TextColor = Color.FromHex("#5F5F6B"),
                        VerticalOptions = LayoutOptions.Center
                    },
                    swIsavailable
                }
            };

            var baseInfo = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    priceRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#E7EAF0") },
                    timeRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#E7EAF0") },
                    availableRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#E7EAF0") }
                }
            };

            //完善大神信息
            var godInfoRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            var godInfoTap = new TapGestureRecognizer();
            godInfoTap.Tapped += GodInfo_Tapped;
            godInfoRow.GestureRecognizers.Add(godInfoTap);
            godInfoRow.Children.Add(new Label
            {
                Text = "完善大神信息",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalOptions = LayoutOptions.Center
            });
            godInfoRow.Children.Add(new Label
            {
                Text = "〉",
                FontSize = 16,
                TextColor = Color.FromHex("#79797F"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            });

            //技能图
            btnPhoto = new Image
            {
                StyleId = "btnPhoto",
                HeightRequest = 160,
                BackgroundColor = Color.FromHex("#EFEFEF"),
                Aspect = Aspect.AspectFill
            };
            btnPhoto.SetBinding(Image.SourceProperty, "MyHobby.hobby_img");
            var photoFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                CornerRadius = 10,
                HeightRequest = 160,
                Content = btnPhoto
            };
            var photoTap = new TapGestureRecognizer();
            photoTap.Tapped += OnLoadImagePicker;
            photoFrame.GestureRecognizers.Add(photoTap);
            var photoRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Children =
                {
                    new Label
                    {
                        Text = "技能图",
                        WidthRequest = 90,
                        FontSize = 14,
                        HeightRequest = 50,
                        TextColor = Color.FromHex("#5F5F6B"),
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    photoFrame
                }
            };
            var changePhoto = new Label
            {
                Text = "更换技能图片",
                WidthRequest = 90,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                TextColor = Color.FromHex("#2C9EFF"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var changePhotoTap = new TapGestureRecognizer();
            changePhotoTap.Tapped += OnLoadImagePicker;
            changePhoto.GestureRecognizers.Add(changePhotoTap);
            var changePhotoRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 6, 10, 6),
                Children = { changePhoto }
            };

            var skillInfo = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    godInfoRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#E7EAF0") },
                    photoRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#E7EAF0"), Margin = new Thickness(0, 10, 0, 0) },
                    changePhotoRow
                }
            };

            //声音设置
            var voiceRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 4, 0, 4),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50,
                BackgroundColor = Color.White
            };
            var voiceTap = new TapGestureRecognizer();
            voiceTap.Tapped += Voice_Tapped;
            voiceRow.GestureRecognizers.Add(voiceTap);
            voiceRow.Children.Add(new Label
            {
                Text = "声音设置",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalOptions = LayoutOptions.Center
            });
            voiceRow.Children.Add(new Label
            {
                Text = "〉",
                FontSize = 16,
                TextColor = Color.FromHex("#79797F"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            });

            //个人简介
            lbDesc = new MyEditor
            {
                StyleId = "lbDesc"
            };
            lbDesc.SetBinding(Editor.TextProperty, "MyHobby.hobby_desc");
            AbsoluteLayout.SetLayoutFlags(lbDesc, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(lbDesc, new Rectangle(0, 0, 1, 86));
            lbDesc.TextChanged += EditInfo_TextChanged;
            lbDesc.FontSize = 14;
            lbDesc.MaxLength = 50;
            lbDesc.Margin = new Thickness(0, 0, 0, 30);
            lbDesc.AutoSize = EditorAutoSizeOption.TextChanges;
            lbDesc.BackgroundColor = Color.FromHex("#F5F6FA");
            lbDesc.HeightRequest = 86;
            lbDesc.Placeholder = "描述一下你自己";

            textNumOne = new Label
            {
                StyleId = "textNumOne",
                Text = "(",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            textNum = new Label
            {
                StyleId = "textNum",
                Text = "0",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            textNumThree = new Label
            {
                StyleId = "textNumThree",
                Text = "/50)",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            var counter = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 45,
                Children = { textNumOne, textNum, textNumThree }
            };
            AbsoluteLayout.SetLayoutFlags(counter, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(counter, new Rectangle(1, 0.6, 90, 40));
            var descLayout = new AbsoluteLayout();
            descLayout.Children.Add(lbDesc);
            descLayout.Children.Add(counter);

            errText = new Label
            {
                StyleId = "errText",
                Text = "最多输入50个字符",
                IsVisible = false,
                TextColor = Color.Red,
                FontSize = 12,
                Margin = new Thickness(10, 10, 0, 0)
            };

            btnSave = new Button
            {
                StyleId = "btnSave",
                Text = "保存",
                FontSize = 16,
                HeightRequest = 50,
                BackgroundColor = (Color)Application.Current.Resources["MainColor"],
                TextColor = Color.White
            };
            btnSave.Clicked += BtnSave_Clicked;

            var descInfo = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    new Label
                    {
                        Text = "个人简介",
                        WidthRequest = 90,
                        FontSize = 14,
                        HeightRequest = 50,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Color.FromHex("#5F5F6B"),
                        VerticalOptions = LayoutOptions.Center
                    },
                    descLayout,
                    errText,
                    btnSave
                }
            };

            //时间选择
            timePicker = new TimePicker
            {
                StyleId = "timePicker",
                HeightRequest = 0.1,
                Format = "HH:mm",
                FontSize = 14,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            timePicker.Unfocused += TimePicker_Unfocused;
            EndTimePicker = new TimePicker
            {
                StyleId = "EndTimePicker",
                HeightRequest = 0.1,
                Format = "HH:mm",
                FontSize = 14,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            EndTimePicker.Unfocused += EndTimePicker_Unfocused;
            var timePickers = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                HeightRequest = 0.1,
                BackgroundColor = Color.Transparent,
                Children = { timePicker, EndTimePicker }
            };

            //价格选择
            PricePicker = new Picker
            {
                StyleId = "PricePicker"
            };
            PricePicker.SelectedIndexChanged += PricePicker_SelectedIndexChanged;
            PricePicker.SetBinding(Picker.ItemsSourceProperty, "priceList");
            PricePicker.IsVisible = true;
            PricePicker.HeightRequest = 0.1;
            PricePicker.BackgroundColor = Color.Transparent;
            PricePicker.TextColor = Color.Transparent;

            //大神等级选择
            GradePicker = new Picker
            {
                StyleId = "GradePicker",
                IsVisible = true,
                HeightRequest = 0.1,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Transparent,
                ItemsSource = new string[] { "黄金", "小鱼干", "星耀", "王者", "最强大神" }
            };

            lbImage = new Label
            {
                StyleId = "lbImage",
                WidthRequest = 90,
                FontSize = 14,
                HeightRequest = 50,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            lbImage.SetBinding(Label.TextProperty, "MyHobby.hobby_img");
            lbVoice = new Label
            {
                StyleId = "lbVoice",
                WidthRequest = 90,
                FontSize = 14,
                HeightRequest = 50,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            lbVoice.SetBinding(Label.TextProperty, "MyHobby.hobby_voice");

            var body = new StackLayout
            {
                Children =
                {
                    baseInfo,
                    skillInfo,
                    voiceRow,
                    descInfo,
                    timePickers,
                    PricePicker,
                    GradePicker,
                    lbImage,
                    lbVoice
                }
            };

            Main = new StackLayout
            {
                StyleId = "Main",
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F4F6FA"),
                Children =
                {
                    TopBar,
                    new ScrollView { Content = body }
                }
            };
            Content = Main;
        }
    }
}
