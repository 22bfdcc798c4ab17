/*
 * Shows image URLs in a modal list, with the URL passed in through the "imageurl" Shell query
 * parameter selected. The ImageUrl setter unescapes each value and adds it to dyImage, creating
 * dyImage first if needed. OnAppearing turns dyImage's list into BrowsePhotosModel items, binds
 * them to "photos" and selects the current URL. Appearing and disappearing report page start and
 * end through ICommonTools, and a tap closes the modal.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Refractored.XamForms.PullToRefresh;


using Newtonsoft.Json;
using Voice.Helpers;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Voice.Services;


namespace Voice.Views
{
    [QueryProperty("ImageUrl", "imageurl")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowsePhotosPage : ContentPage
    {
        public string ImageUrl
        {
            set
            {
                // OnAppearing reads dyImage.img_list without a null check, so it needs this
                // setter, or other code, to have created dyImage first.
                if (dyImage == null)
                {
                    dyImage = new DynamicImage();
                    dyImage.img_list = new List<string>();
                }
                // For example, "a%2Fb.jpg" becomes "a/b.jpg". Empty results are skipped, and
                // img_url always holds the last non-empty value.
                string _imgUrl = Uri.UnescapeDataString(value);
                if (!string.IsNullOrEmpty(_imgUrl))
                {
                    try
                    {
                        dyImage.img_url = _imgUrl;
                        dyImage.img_list.Add(_imgUrl);
                    }
                    catch { }
                }
            }
        }

        public List<string> imgArr;

        public DynamicImage dyImage;
        public string curImageUrl = "";



        public List<BrowsePhotosModel> BrowsePhotosSource { get; set; } = new List<BrowsePhotosModel>();



        public BrowsePhotosPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            foreach(string _imgUrl in dyImage.img_list)
            {
                var data = new BrowsePhotosModel { Image = _imgUrl };
                BrowsePhotosSource.Add(data);
            }
            photos.ItemsSource = BrowsePhotosSource;
            // Find returns the first model whose Image string equals img_url. If none matches, no
            // item is selected.
            var selected = BrowsePhotosSource.Find(m => m.Image == dyImage.img_url);
            if (selected != null)
            {
                photos.SelectedItem = selected;
            }
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }



        public class BrowsePhotosModel
        {
            public string Image { get; set; }
        }


        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The pop is queued on the main thread, and its task is not awaited.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopModalAsync();
            });
        }
    }
}
