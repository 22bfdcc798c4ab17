/*
 * Lets the user edit one skill entry: its description, price, start and end time, image, voice
 * clip and availability switch. The constructor that takes an id builds a sensitive-word checker
 * from Settings.BlockWord and loads the entry through the view model. Every OnAppearing reloads
 * the skill and re-registers MessagingCenter handlers that take image paths, save results, voice
 * upload results and switch results. Saving checks the description, copies the page's labels and
 * fields into the view model, then runs SaveSkillCommand. Voice data is shared with
 * EditSkillsVoicePage through the VoiceInfo tuple and a callback.
 */
#region

using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Plugins.Toast.Abstractions;
using Plugins.Toast;

#endregion

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSkillsPage : ContentPage
    {
        /// <summary>
        /// Also the BindingContext; each command runs with no parameter, so the page writes the
        /// values it needs onto the view model first.
        /// </summary>
        private ViewModels.EditSkillsViewModel _viewModel;//ViewModel
        /// <summary>
        /// Empty until a "setuploadvoice" message longer than 20 characters arrives;
        /// BtnSave_Clicked treats more than 10 characters as a new clip.
        /// </summary>
        public string voice_path;
        public WordsLibrary library;
        public ContentCheck check;
        public int hobby_id;
        public string img_path;
        /// <summary>
        /// Voice path and duration; null until EditSkillsVoicePage calls ActionChangeVoiceInfo, and
        /// Voice_Tapped falls back to the loaded hobby's voice while it is null.
        /// </summary>
        public Tuple<string,int> VoiceInfo;
        public decimal start_time;
        public decimal end_time;
        
        /// <summary>
        /// Leaves hobby_id at 0 and fetches no hobby, and it builds no word library or checker.
        /// </summary>
        public EditSkillsPage(){
            voice_path="";
            img_path="";
            InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext =_viewModel =  new ViewModels.EditSkillsViewModel();
        }
        /// <summary>
        /// hobby_id is copied into the view model before GetHobbyCommand runs, since the command
        /// gets no argument.
        /// </summary>
        public EditSkillsPage(int hid){
            voice_path="";
            img_path="";
            this.hobby_id=hid;
            InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new ViewModels.EditSkillsViewModel();
            library= new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);
            _viewModel.hobby_id= hobby_id;
            _viewModel.GetHobbyCommand.Execute(null);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the skill is reloaded after returning from a pushed
            // voice or settings page.
            _viewModel.hobby_id= hobby_id;
            _viewModel.GetSkillCommand.Execute(null);

            
            // Each handler is removed before it is added, so repeated appearances keep one handler
            // per message; duplicates would toast or pop the page more than once.
            MessagingCenter.Unsubscribe<EditSkillsPage,string>(this,"AddImage"); 
            MessagingCenter.Subscribe<EditSkillsPage,string>(this,"AddImage",(sender,arg) =>{
                AddImageControlPath(arg);
            });
                      

            MessagingCenter.Unsubscribe<EditSkillsPage,string>(this,"ImagePath");
            // The path is kept in lbImage as well as on the button, and lbImage is what
            // BtnSave_Clicked sends as hobby_img.
            MessagingCenter.Subscribe<EditSkillsPage,string>(this,"ImagePath",(sender,arg) =>{
                this.img_path=arg;
                btnPhoto.Source=arg;
                lbImage.Text=arg;
            });

            MessagingCenter.Unsubscribe<EditSkillsPage,int>(this, "seteditresult");
            // 2 means the change was submitted and awaits review; 1 and every other value show the
            // success toast; all three branches pop the page.
            MessagingCenter.Subscribe<EditSkillsPage,int>(this, "seteditresult",(sender, arg) => {
                if(arg==2){
					CrossToastPopUp.Current.ShowToastMessage("设置技能已经提交，请等待审核",
				    Plugins.Toast.Abstractions.ToastLength.Short);
                    Navigation.PopAsync();
                }
                else if(arg==1){
                    CrossToastPopUp.Current.ShowToastMessage("设置技能成功",
				    Plugins.Toast.Abstractions.ToastLength.Short);
                    Navigation.PopAsync();
                }
                else{
                    CrossToastPopUp.Current.ShowToastMessage("设置技能成功",
				    Plugins.Toast.Abstractions.ToastLength.Short);
                    Navigation.PopAsync();
                }
            });

            MessagingCenter.Unsubscribe<EditSkillsPage,string>(this, "setuploadvoice");
            MessagingCenter.Subscribe<EditSkillsPage,string>(this, "setuploadvoice" ,(sender, arg) =>{
                // A reply of 20 characters or fewer counts as a failed upload, and voice_path
                // keeps its old value.
                if(arg.Length>20){
                    voice_path=arg;
                }else{
                    CrossToastPopUp.Current.ShowToastMessage("设置用户声音失败",
                    Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });
            MessagingCenter.Unsubscribe<EditSkillsPage,string>(this, "switch");
            MessagingCenter.Subscribe<EditSkillsPage,string>(this, "switch" ,(sender, arg) =>{
                // Only "success" shows the switch-on toast; any other reply shows the switch-off
                // toast.
                if(arg =="success"){
                    CrossToastPopUp.Current.ShowToastMessage("设置开关打开",
                    Plugins.Toast.Abstractions.ToastLength.Short);
                }else{
                    CrossToastPopUp.Current.ShowToastMessage("设置开关关闭",
                    Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });
			
			  // Page-start analytics keyed on the type name, paired with the page-end call in
			  // OnDisappearing.
			  DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        

        public void TopBarBack(object sender,EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// 修改价格
        /// </summary>
        private void Price_Tapped(object sender, EventArgs e)
        {
            // The picked value reaches lbPrice through PricePicker_SelectedIndexChanged.
            PricePicker.Focus();
        }
        /// <summary>
        /// 修改等级
        /// </summary>
        private void Grade_Tapped(object sender, EventArgs e)
        {
            // Focuses the start picker, which begins the start-then-end time chain below.
            timePicker.Focus();
        }
        /// <summary>
        /// 获取开始时间
        /// </summary>
        private void TimePicker_Unfocused(object sender, FocusEventArgs e)
        {
            TimePicker sndr=(TimePicker)sender;
            // TimeSpan.ToString gives "hh:mm:ss", and the first five characters keep "hh:mm", e.g.
            // 09:30:00 becomes "09:30"; the end picker then opens so both times are chosen in a
            // row.
            lbTime.Text=sndr.Time.ToString().Substring(0,5);
            EndTimePicker.Focus();
        }
        /// <summary>
        /// 获取结束时间
        /// </summary>
        private void EndTimePicker_Unfocused(object sender, FocusEventArgs e)
        {
            TimePicker sndr=(TimePicker)sender;
            lbStopTime.Text=sndr.Time.ToString().Substring(0,5);
        }

        /// <summary>
        /// 添加技能图片
        /// </summary>
        private async void OnLoadImagePicker(object sender, EventArgs e)
        {
            Helper.IsEditSkillImageSize = true;
            // Sets the image-size flag before the view model opens the image picker.
            _viewModel.LoadImageCommand.Execute(null);
        }


        /// <summary>
        /// 添加技能图片
        /// </summary>
        void AddImageControlPath(string path)
        {
            // The Image serves only to build a Source; its Aspect and Margin never reach btnPhoto.
            // This path leaves lbImage alone, so it does not change the saved image.
            Image _img=new Image();
            
            _img.Source=ImageSource.FromFile(path);
            _img.Aspect=Aspect.AspectFill;
            _img.Margin= new Thickness(1.0);
            btnPhoto.Source=_img.Source;
        }

        /// <summary>
        /// 语音调用
        /// </summary>
        private void Voice_Tapped(object sender,EventArgs e)
        {
            EditSkillsVoicePage page=new EditSkillsVoicePage(this);
            page.hobby_id=hobby_id;
            // With no VoiceInfo yet, the loaded hobby's voice is passed along with a duration that
            // Helper computes; the callback lets the voice page write its result back here.
            page.VoiceInfo=VoiceInfo ?? Tuple.Create(_viewModel.MyHobby.hobby_voice, Helper.GetVoiceDuration(_viewModel.MyHobby.hobby_voice));
            page.ActionChangeVoiceInfo =new Action<Tuple<string, int>>(ActionChangeVoiceInfo);
            Navigation.PushAsync(page);
        }

        /// <summary>
        /// 语音调用
        /// </summary>
        public void ActionChangeVoiceInfo(Tuple<string, int> tuple)
        {
            VoiceInfo=tuple;
        }

        /// <summary>
        /// 保存操作
        /// </summary>
        private void BtnSave_Clicked(object sender, EventArgs e)
        {
            // Ignores a second tap within 400 ms so the skill is not saved twice.
            if (Helper.IsFastClick(400))
                return;
            if (string.IsNullOrEmpty(lbDesc.Text))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请填写个人简介",
                Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Exactly 50 characters is allowed, which matches the counter turning red only above
            // 50.
            if (lbDesc.Text.Length>50)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("个人简介字数应少于50个",
                Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // The trimmed text is checked, and any match blocks the save.
            var resultString = check.FindSensitiveWords(lbDesc.Text.Trim());
            if (resultString != null && resultString.Count > 0)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("包含非法字符",
                Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            _viewModel.hobby_id=hobby_id;
            _viewModel.hobby_img=lbImage.Text;
            // A path longer than 10 characters counts as a freshly recorded clip; otherwise the
            // voice already shown in lbVoice is resubmitted. The length sent is that voice's:
            // VoiceInfo's (the skill page's, or the voice page's after a new clip) when it names
            // that voice, as a stored voice is an address; else a local clip's, none for no voice.
            if(voice_path.Length>10){
                _viewModel.hobby_voice=voice_path;
            }else{
                _viewModel.hobby_voice=lbVoice.Text;
            }

            _viewModel.hobby_voice_length= VoiceInfo != null && VoiceInfo.Item1 == _viewModel.hobby_voice ? VoiceInfo.Item2 : Helper.GetVoiceDuration(_viewModel.hobby_voice);
            _viewModel.start_hour=lbTime.Text;
            _viewModel.stop_hour=lbStopTime.Text;
            _viewModel.hobby_desc=lbDesc.Text;
            // A null lbPrice counts as 0; otherwise it holds the picker item set in
            // PricePicker_SelectedIndexChanged.
            _viewModel.hobby_price=int.Parse(lbPrice.Text==null?"0":lbPrice.Text);
            _viewModel.SaveSkillCommand.Execute(null);

        }

        /// <summary>
        /// 设置开关按钮
        /// </summary>
        private void SwIsavailable_Toggled(object sender, ToggledEventArgs e)
        {
			// Skips toggles raised before _viewModel is assigned, as while InitializeComponent
			// applies the XAML.
			if(_viewModel!=null){
				int b=0;
				if(((Switch)sender).IsToggled){
					// On is sent as 1 and off as 0.
					b=1;
				}
				_viewModel.hobby_id= hobby_id;
				_viewModel.switchon=b;
				_viewModel.ChangeSwitchCommand.Execute(null);
			}
        }

        /// <summary>
        /// 选择小时数
        /// </summary>
        private void PricePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker sndr=(Picker)sender;
            lbPrice.Text=sndr.SelectedItem.ToString();
        }
        /// <summary>
        /// 认证资料
        /// </summary>
        private void GodInfo_Tapped(object sender, EventArgs e)
        {
            // Opens the settings page for the same hobby id.
            EditSkillSettingPage page=new EditSkillSettingPage(hobby_id);            
            Navigation.PushAsync(page);
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 编辑内容变更
        /// </summary>
        private void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Colours the counter red when it is over 50, the same limit that BtnSave_Clicked
            // enforces.
            int num = lbDesc.Text.Length;
            this.textNum.Text = num.ToString();
            if (num > 50)
            {
                this.textNumOne.TextColor = Color.FromHex("#e2442b");
                this.textNum.TextColor = Color.FromHex("#e2442b");
                this.textNumThree.TextColor = Color.FromHex("#e2442b");
            }
            else
            {
                this.textNumOne.TextColor = Color.FromHex("#97979f");
                this.textNum.TextColor = Color.FromHex("#97979f");
                this.textNumThree.TextColor = Color.FromHex("#97979f");
            }

        }
    }
}
