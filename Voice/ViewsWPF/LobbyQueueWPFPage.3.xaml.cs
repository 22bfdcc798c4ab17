/*
 * Shows a lobby queue screen. The constructor fills the page's static labels from localized
 * resources and the signed-in user's ID, and installs a row template on bossdel. Each time the
 * page appears, it posts to the waiting-list endpoint and reads two arrays from the same response.
 * The "result" array becomes bossdel's item source and is drawn through that template. The
 * "gone_users" array is built into a fresh stack of rows that replaces playdel's content; both
 * kinds of row share one look: a white label, a round 40-unit avatar and a grey nickname.
 */
using FFImageLoading.Transformations;
using Plugins.Toast;
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.LocService;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LobbyQueueWPFPage : ContentPage
	{
        /// <summary>
        /// One instance per page supplies every localized string here, including the format string
        /// used for the gone-user rows.
        /// </summary>
        LanguageResources languageResources = new LanguageResources();
        public LobbyQueueWPFPage()
        {
			InitializeComponent();
            entry.Text = languageResources.waitOrder;
            entryUserID.Text = SettingModel.ID;
            lobbyText.Text = languageResources.FindingIdle;
            bossText.Text = languageResources.BossOutside;
            playText.Text = languageResources.playmen;
            // This must follow InitializeComponent, because bossdel and the labels above exist
            // only after the XAML has been loaded.
            SetBossList();
        }

        /// <summary>
        /// The template reads index, avatar_url and nick_name from each item through bindings, so
        /// one template serves every row and picks up values whenever ItemsSource changes.
        /// </summary>
        void SetBossList()
        {
            bossdel.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout layout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    Margin = new Thickness(0, 10)
                };
                 

                Label label = new Label
                {
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgba(1, 1, 1, 1),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, "index");
                layout.Children.Add(label);

                // CornerRadius of 40 / 2 = 20 is half the 40-unit frame, so with IsClippedToBounds
                // the avatar is cut to a circle.
                Frame frame = new Frame
                {
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 40 / 2,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0),
                    HasShadow = false
                };


                // DownsampleToViewSize has the image decoded at the 40 by 40 view size instead of
                // its full resolution.
                var image = new FFImageLoading.Forms.CachedImage 
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 40,
                    WidthRequest = 40,
                     DownsampleToViewSize = true
                };



                image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "avatar_url");
                 frame.Content= image;
                layout.Children.Add(frame);

                // Each channel at 0.686 (about 175 of 255) gives the nickname a grey that sets it
                // apart from the white index label.
                Label Contentlabel = new Label
                {
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgba(0.686274528503418, 0.686274528503418, 0.686274528503418, 1),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Contentlabel.SetBinding(Label.TextProperty, "nick_name");
                layout.Children.Add(Contentlabel);

                return layout;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every visit, so the lists reload each time the page is shown.
            // The call is not awaited, so OnAppearing returns before the request finishes.
            Device.InvokeOnMainThreadAsync(() => { __GetWaitingList();});
           
        }

        /// <summary>
        /// Posts an empty body to the waiting-list URL and passes the response text on to
        /// runWaitingList.
        /// </summary>
        async void __GetWaitingList()
        {
            var info = await HTTPHelper.PostAsync(HTTPHelper.GET_WAITING_LIST_URL, "", false);
            await runWaitingList(info.content);
        }

        async Task runWaitingList(string content)
        {
            // Both arrays are parsed from the same content string, so the two lists always come
            // from one server response.
            var runList =await HTTPHelper.GetJson(content, "result");
            bossdel.ItemsSource = runList;
            var playgone = await HTTPHelper.GetJson(content, "gone_users");
            // Replacing playdel's whole content, rather than adding to it, keeps rows from an
            // earlier visit from piling up.
            playdel.Content = newPlayGoneList(playgone);
        }


        /// <summary>
        /// Unlike the bound template, this method reads each item's fields through dynamic when the
        /// rows are built, so the rows are fixed snapshots. An empty array yields an empty
        /// StackLayout.
        /// </summary>
        public StackLayout newPlayGoneList(object[] goneList)
        {
            StackLayout baseLayout = new StackLayout();

            foreach (dynamic item in goneList)
            {
                StackLayout layout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    Margin = new Thickness(0, 10)
                };


                Label label = new Label
                {
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgba(1, 1, 1, 1),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // wait_index fills {0} and wait_time fills {1}; for a format such as "{0}: {1}
                // min", values 3 and 12 give "3: 12 min".
                label.Text =String.Format(languageResources.WaitTimeMin, item.wait_index,item.wait_time);
                layout.Children.Add(label);

                Frame frame = new Frame
                {
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 40 / 2,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0),
                    HasShadow = false
                };

                // Source is set straight from the item instead of through a binding, since these
                // rows have no binding context.
                var image = new FFImageLoading.Forms.CachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    DownsampleToViewSize = true,
                    Source = item.avatar_url
                };
               
             
                frame.Content = image;
                layout.Children.Add(frame);

                Label Contentlabel = new Label
                {
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgba(0.686274528503418, 0.686274528503418, 0.686274528503418, 1),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = item.nick_name
                };
                layout.Children.Add(Contentlabel);

                baseLayout.Children.Add(layout);
            }


            
            // Holds one row per gone user, in array order.
            return baseLayout;
        }

    }
}
