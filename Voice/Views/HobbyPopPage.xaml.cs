/*
 * A popup where the user picks up to three hobbies from a list that the view model loads when the
 * page is built. Tapping a hobby toggles its id in hobbyList and toggles a grayscale effect on its
 * image. Choosing sends the ids to the view model as JSON. Closing marks the prompt as shown
 * without choosing. Results come back as "setresult" and "setisset" messages, which update the
 * stored user info and close the popup.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using FFImageLoading.Transformations;
using Plugins.Toast;
using Voice.ViewModels;
using Voice.Models;
using Voice.Helpers;
using Newtonsoft.Json;

namespace Voice.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HobbyPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        HobbyPopViewMode viewModel;
        /// <summary>
        /// Ids of the chosen hobbies; the selection handler never lets it grow past three.
        /// </summary>
        public List<int> hobbyList;
        public HobbyPopPage()
        {
            // Created before InitializeComponent so the list exists before any handler can use it.
            hobbyList = new List<int>();
            InitializeComponent();
            BindingContext = viewModel = new HobbyPopViewMode();

            // Starts loading the hobby list into the bound view model.
            viewModel.GetHobbyCommand.Execute(false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SqlDB db = new SqlDB();
            UserInfoDB udb = db.GetUserInfo();

            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers.
            // Both handlers capture this appearance's db and udb.
            MessagingCenter.Unsubscribe<HobbyPopPage, string>(this, "setresult");
            MessagingCenter.Subscribe<HobbyPopPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // Stores locally that hobbies are set, so the prompt is not shown for this
                    // user again.
                    udb.isset_hobby_like = 1;
                    db.SetUserInfoDB(udb);

                    Settings.IsDisplayedHobbyLike = true;
                    CrossToastPopUp.Current.ShowToastMessage("设置成功");
                    Navigation.PopPopupAsync();
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置失败");
                }
            });

            MessagingCenter.Unsubscribe<HobbyPopPage, string>(this, "setisset");
            MessagingCenter.Subscribe<HobbyPopPage, string>(this, "setisset", (sender, arg) =>
            {
                if (arg == "success")
                {
                    udb.isset_hobby_like = 1;
                    db.SetUserInfoDB(udb);
                    Settings.IsDisplayedHobbyLike = true;

                    CrossToastPopUp.Current.ShowToastMessage("设置信息成功");

                    Navigation.PopPopupAsync();


                    // On success and on failure alike, the home guide is pushed only when it has
                    // not been shown and Settings.VerStatus is true.
                    if (!Settings.IsDisplayedGuide_Home)//检测新手教程
                    {
                        if (Settings.VerStatus)
                        {
                            Navigation.PushPopupAsync(new NewUserGuidePopPage("NewUserHome"));
                        }
                    }
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置信息失败");
                    if (!Settings.IsDisplayedGuide_Home)//检测新手教程
                    {
                        if (Settings.VerStatus)
                        {
                            Navigation.PushPopupAsync(new NewUserGuidePopPage("NewUserHome"));
                        }
                    }
                }
            });

            // Paired with the page-end call in OnDisappearing; both use the page's type name as
            // the key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        void CloseButton(object sender, EventArgs e)
        {
            // Dismissing counts as having seen the prompt, even though no hobby was chosen.
            Settings.IsDisplayedHobbyLike = true;
            viewModel.SetIssetHobbyCommand.Execute(null);
            Navigation.PopPopupAsync();
        }

        public bool ExistsHobby(List<int> inHobby, int hobbyId)
        {
            // Linear scan for hobbyId in inHobby; an empty list returns false.
            foreach (int h in inHobby)
            {
                if (h == hobbyId)
                {
                    return true;
                }
            }
            return false;
        }
        void HobbySelected_SelectionChanged(object sender, EventArgs e)
        {
            // Assumes the tapped view is a StackLayout whose first child is a CachedImage, and
            // that the tap parameter is HobbyData. Int32.Parse throws if hb_id is not numeric.
            var sl = (StackLayout)sender;
            HobbyData hd = (HobbyData)((TappedEventArgs)e).Parameter;
            // Toggle with a cap of three. With [4,7,9], tapping 7 gives [4,9]. Tapping 2 instead
            // shows the limit toast and returns, so that image is left unchanged.
            if (hobbyList.Count < 3 && !ExistsHobby(hobbyList, Int32.Parse(hd.hb_id)))
            {
                hobbyList.Add(Int32.Parse(hd.hb_id));
            }
            else
            {
                if (ExistsHobby(hobbyList, Int32.Parse(hd.hb_id)))
                {
                    hobbyList.Remove(Int32.Parse(hd.hb_id));
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("您已经选择了3个喜好");
                    return;
                }


            }


            var grayscaleTransformation = new GrayscaleTransformation();

            var gt =
                from s in ((FFImageLoading.Forms.CachedImage)sl.Children[0]).Transformations
                where s.Key == "GrayscaleTransformation"
                select s;

            // The branch turns on the transformation count. With more than one transformation, the
            // first one keyed "GrayscaleTransformation" is removed. Otherwise a new grayscale
            // transformation is added.
            if (((FFImageLoading.Forms.CachedImage)sl.Children[0]).Transformations.Count > 1 && gt != null)
            {
                ((FFImageLoading.Forms.CachedImage)sl.Children[0]).Transformations.Remove(gt.FirstOrDefault());
            }
            else
            {
                ((FFImageLoading.Forms.CachedImage)sl.Children[0]).Transformations.Add(grayscaleTransformation);
            }
            ((FFImageLoading.Forms.CachedImage)sl.Children[0]).ReloadImage();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        void btnChoose_Clicked(object sender, EventArgs e)
        {
            if (hobbyList.Count > 0)
            {
                // For example, [4,9] becomes the string "[4,9]". It is set on the view model
                // before the command runs, because the command reads it from there.
                string hobbyJson = JsonConvert.SerializeObject(hobbyList);
                viewModel.hobbyJson = hobbyJson;

                viewModel.SetHobbyCommand.Execute(null);
            }
            else
            {
                // An empty selection never reaches the view model.
                CrossToastPopUp.Current.ShowToastMessage("请选择至少1个喜好");
            }
        }
    }
}
