/*
 * Shows a gallery of image URLs passed in through Shell navigation. Each "imageurl" query value is
 * unescaped and appended to a DynamicImage, and when the page appears those URLs become items of
 * the photos view, with the latest one selected. The close and minimise handlers hand the page and
 * its Title to the platform IWPF service.
 */
using System;
using System.Collections.Generic;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(ImageUrl), "imageurl")]
    public partial class BrowsePhotosPage : ContentPage
    {
        public List<string> imgArr;
        public DynamicImage dyImage;

        /// <summary>
        /// Set by Shell from the "imageurl" query parameter. The value arrives URL-encoded, so it
        /// is unescaped first, and empty values are ignored rather than added.
        /// </summary>
        public string ImageUrl
        {
            set
            {
                if (dyImage == null)
                {
                    // Created lazily so that repeated query values accumulate in one list.
                    dyImage = new DynamicImage { img_list = new List<string>() };
                }
                string url = Uri.UnescapeDataString(value);
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        dyImage.img_url = url;
                        dyImage.img_list.Add(url);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        public string curImageUrl = "";

        public List<BrowsePhotosModel> BrowsePhotosSource { get; set; } = new List<BrowsePhotosModel>();
        public BrowsePhotosPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // dyImage is only created by the ImageUrl setter, so the query must be applied before
            // the page appears.
            foreach (var item in dyImage.img_list)
            {
                BrowsePhotosModel itemOld = new BrowsePhotosModel
                {
                    Image = item
                };
                BrowsePhotosSource.Add(itemOld);
            }

            photos.ItemsSource = BrowsePhotosSource;
            photos.SelectedItem = dyImage.img_url;

        }

        public class BrowsePhotosModel
        {
            public string Image { get; set; }
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this,true,false);
        }

        void BtnClose(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this,true,false);
        }
        void BtnMin(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this,true,false);
        }
    }
}
