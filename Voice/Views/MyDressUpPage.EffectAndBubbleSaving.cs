/*
 * Handles picking and saving entrance effects and chat bubbles on the dress-up page. Tapping a
 * god-entrance tile marks it as selected and previews its image. It enables saving only when the
 * tile's unlock count is at most bill_count, and records the image URL in curImgUrlapproachgod.
 * Each save handler sets FrameType and swaps placeholder images for the headnull image. It then
 * writes the URL to _viewModel.frameUrl and runs either the enter-frame or pop-frame command. When
 * nothing has been selected, it shows a toast instead.
 */
using System;
using Voice.ViewModels;
using FFImageLoading.Forms;
using Plugins.Toast;
using Xamarin.Forms;


namespace Voice.Views
{
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// Each tile is expected to hold the preview CachedImage at child 1, a StackLayout at child
        /// 3 whose third child is a Label with the required count, and the selection button at
        /// child 4; the casts throw if a tile is laid out differently.
        /// </summary>
        void ApproachIconList2_Tapped(System.Object sender, System.EventArgs e)
        {
            MyDressUpModel DataModel2 = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;
            // Every tile's selection button is hidden before the tapped one is shown, so only one
            // tile looks selected.
            foreach (var tmp in ApproachIconList2.Children)
            {
                ((Button)(((AbsoluteLayout)tmp).Children[4])).IsVisible = false;
            }
            ((Button)(((AbsoluteLayout)sender).Children[4])).IsVisible = true;
            approachBImg.Source = (tile.Children[1] as CachedImage).Source;
            // Example: label text "5" with bill_count 7 enables saving, while bill_count 3 greys
            // the button out and marks it as locked; int.Parse throws on non-numeric text.
            if (int.Parse((((StackLayout)tile.Children[3]).Children[2] as Label).Text) <= bill_count)
            {
                btnApproachGod.IsEnabled = true;
                btnApproachGod.Text = "保存";
                btnApproachGod.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                btnApproachGod.IsEnabled = false;
                btnApproachGod.Text = "尚未解锁";
                btnApproachGod.BackgroundColor = Color.FromHex("#cfd3dc"); ;
            }


            // Stripping the "Uri: " prefix from the source's string form leaves the bare URL that
            // the save handler compares and sends.
            curImgUrlapproachgod = approachBImg.Source.ToString().Replace("Uri: ", "");
            // The card0 image counts as an empty choice, so the preview is hidden for it.
            if (curImgUrlapproachgod == "https://res.cdn-host.example/img/card0.png")
            {
                approachBImg.IsVisible = false;
            }
            else
            {
                approachBImg.IsVisible = true;
            }
        }

        void BtnApproachVip_Clicked(System.Object sender, System.EventArgs e)
        {

            FrameType = "enterv";

            // A length above 10 serves as the "something selected" test; an empty or short URL
            // falls through to the toast.
            if (curImgUrlapproachvip.Length > 10)
            {
                string enterframeurl = "https://res.cdn-host.example/img/headnull.png";

                // Choosing the VV0 image saves the headnull image in its place.
                if (curImgUrlapproachvip != "https://res.cdn-host.example/img/VV0.png")
                {
                    enterframeurl = curImgUrlapproachvip;
                }

                // The command runs with a null parameter, so the URL reaches it only through
                // frameUrl, which must be assigned first.
                _viewModel.frameUrl = enterframeurl;
                _viewModel.SetEnterFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择进场特效",
                Plugins.Toast.Abstractions.ToastLength.Short);
            }

        }

        void BtnApproachGod_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "enterg";

            if (curImgUrlapproachgod.Length > 10)
            {
                string enterframeurl = "https://res.cdn-host.example/img/headnull.png";

                // Both the VV0 and card0 images are replaced by headnull here.
                if (curImgUrlapproachgod != "https://res.cdn-host.example/img/VV0.png"
                    && curImgUrlapproachgod != "https://res.cdn-host.example/img/card0.png")
                {
                    enterframeurl = curImgUrlapproachgod;
                }

                _viewModel.frameUrl = enterframeurl;
                _viewModel.SetEnterFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择进场特效",
                Plugins.Toast.Abstractions.ToastLength.Short);
            }

        }

        void BtnChatPopVip_Clicked(System.Object sender, System.EventArgs e)
        {
            // The pop types go through SetPopFrameCommand instead of the enter-frame command.
            FrameType = "popv";

            if (curImgUrlchatpopvip.Length > 10)
            {
                string enterframeurl = "https://res.cdn-host.example/img/headnull.png";

                if (curImgUrlchatpopvip != "https://res.cdn-host.example/img/VV0.png")
                {
                    enterframeurl = curImgUrlchatpopvip;
                }

                _viewModel.frameUrl = enterframeurl;
                _viewModel.SetPopFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择VIP进场特效",
                Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }

        void BtnChatPopGod_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "popg";

            if (curImgUrlchatpopgod.Length > 10)
            {
                string enterframeurl = "https://res.cdn-host.example/img/headnull.png";

                // Only VV0 is replaced here; any other selected URL, card0 included, is sent
                // unchanged.
                if (curImgUrlchatpopgod != "https://res.cdn-host.example/img/VV0.png")
                {
                    enterframeurl = curImgUrlchatpopgod;
                }

                _viewModel.frameUrl = enterframeurl;
                _viewModel.SetPopFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择进场特效",
                Plugins.Toast.Abstractions.ToastLength.Short);
            }

        }


    }
}
