/*
 * Shows one chat image full-screen on a black AbsoluteLayout, with a spinner until the download
 * finishes. ImageUrl must be set before the page appears, because OnAppearing reads it each time
 * and builds a new CachedImage, layout and PanZoom. The image stays hidden until its Success
 * event. The handler then sizes the image to its original pixel dimensions, shows it, removes the
 * spinner and calls panZoom.layoutElements.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowseChatImagePage : ContentPage
    {
        /// <summary>
        /// These are fields so the Success handler can still reach the layout, image and panZoom
        /// after OnAppearing returns.
        /// </summary>
        AbsoluteLayout al;

        CachedImage image;

        Voice.Services.PanZoom panZoom;

        private string _ImageUrl = "";
        public string ImageUrl
        {
            set
            {
                // Percent-encoding is removed here, so "a%20b.jpg" is stored as "a b.jpg". A null
                // value throws ArgumentNullException.
                _ImageUrl =Uri.UnescapeDataString( value);
            }
            get
            {
                return _ImageUrl;
            }

        }
        public BrowseChatImagePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();


            NavigationPage.SetHasBackButton(this, true);

            this.Title = "";
            Console.WriteLine("-------url:--" + this.ImageUrl + "--------");

            image = new CachedImage()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                Aspect=Aspect.AspectFit,
                LoadingPlaceholder="FfimageLoading.png",
                ErrorPlaceholder = "FfimageError.png",
                Source = ImageUrl,
                RetryCount=3,

                //---容易导致长图大图时无法滑动
                DownsampleToViewSize = false,
                IsVisible=false,
                FadeAnimationEnabled = false
            };


            //图片下载成功后回调
            image.Success += (object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e) =>{
                // The work is posted to the main thread, where OnAppearing itself runs. So al and
                // panZoom are already assigned when it runs, even though the handler is attached
                // before they are.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The view requests the full original size, so a 1080 by 4000 image asks for
                    // 1080 by 4000 units rather than fitting the screen.
                    image.WidthRequest = e.ImageInformation.OriginalWidth;
                    image.HeightRequest = e.ImageInformation.OriginalHeight;
                    Console.WriteLine($"---------{e.ImageInformation.OriginalWidth}----{e.ImageInformation.OriginalHeight}--------");
                    image.IsVisible = true;

                    // The loop walks backwards so that RemoveAt does not shift children it has yet
                    // to check.
                    for (var i = al.Children.Count - 1; i >= 0; --i)
                    {
                        if (al.Children[i] is ActivityIndicator)
                        {
                            al.Children.RemoveAt(i);
                        }

                    }
                    panZoom.layoutElements();

                });

        };


            ActivityIndicator activity_indicator = new ActivityIndicator
            {
                IsRunning = true,
                //layoutElements增加circle运行会抖动
                Scale = Device.RuntimePlatform == "Android" ? 0.25 : 1.0,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Color = Color.White,
            };

            al = new AbsoluteLayout()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black,
                
            };
            

            al.Children.Add(image);
            al.Children.Add(activity_indicator);

            Content = al;

            // With no flags, the image's bounds are absolute. The spinner below uses proportional
            // bounds that cover the whole layout.
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(activity_indicator, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(activity_indicator, AbsoluteLayoutFlags.All);



            panZoom = new Voice.Services.PanZoom();

            panZoom.Setup(this, image);



            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This pairs with the UmengOnPageStart call in OnAppearing and passes the same type
            // name.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
