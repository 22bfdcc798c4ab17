/*
 * Builds a two-tab discovery page in code and registers the image and video item templates that
 * its content can pick from. InitializeComponent lays out a top bar and a body. The top bar has
 * two tappable tabs and a publish button. The body holds two stacked panels: a pull-to-refresh
 * scroll area with an ad carousel and a two-column grid, and a hidden load-more list. Their items
 * and commands come from bindings such as Recoms, Founds, SubFounds and RefreshCommand. The
 * constructor then replaces the page's resource dictionary with six code-built templates and a
 * selector over them, and the tap handlers switch which panel is shown.
 */
using System;
using DLToolkit.Forms.Controls;
using PanCardView;
using PanCardView.EventArgs;
using Rg.Plugins.Popup.Services;
using Voice.Api;
using Voice.Api.Model;
using Voice.Helpers;
using Voice.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        /// <summary>
        /// Root vertical stack; it holds TopBar and the body that carries both tab panels.
        /// </summary>
        private StackLayout Main;
        private Grid TopBar;
        /// <summary>
        /// Tab item for the first panel; its opacity marks whether that panel is active.
        /// </summary>
        private StackLayout follower;
        private Label followerText;
        /// <summary>
        /// Tab item for the second panel; it starts with grey text and a hidden underline bar.
        /// </summary>
        private StackLayout fans;
        private Label FansText;
        /// <summary>
        /// Wrapper around the RefreshView, which in turn wraps followerDel; followerDel is the part
        /// shown or hidden.
        /// </summary>
        private StackLayout pullfollower;
        private ScrollView followerDel;
        /// <summary>
        /// Ad carousel bound to Recoms, which advances every 3500 ms.
        /// </summary>
        private PanCardView.CarouselView ads;
        /// <summary>
        /// Grid of found items bound two-way to Founds and laid out in two columns.
        /// </summary>
        private FlowLayout flowLayout;
        private StackLayout pullfans;
        /// <summary>
        /// Starts hidden and holds the load-more list bound to SubFounds, which asks for
        /// RefreshSubCommand when more items are needed.
        /// </summary>
        private StackLayout fansDel;

        public FoundPage()
        {
            // This must run first, because it builds the whole visual tree and assigns Resources,
            // which the next steps overwrite.
            InitializeComponent();
            // This assignment sets the same translated title that InitializeComponent set.
            Title = (string)((IMarkupExtension)new TranslateExtension { Text = "FoundTab" }).ProvideValue(null);
            // This replaces the dictionary that InitializeComponent assigned. From here on, the
            // page's Resources hold only the templates added below. The ads, flowLayout and
            // subFoundList controls keep the item templates they were given directly, so the swap
            // does not affect them.
            this.Resources = new ResourceDictionary();
            // This is the template for one vertical image. The picture, the title and the spinner
            // follow the bound item.
            DataTemplate imageOneV = new DataTemplate(() =>
             {
                // Every child goes into the grid's single cell, so later children draw over
                // earlier ones: image, then spinner, then the title anchored at the bottom.
                Grid g = new Grid { BackgroundColor = Color.White };

                ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                var fastbutlabel = new Label
                {
                    FontSize = 15,
                    TextColor = Color.Teal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.End
                };

                var image = new Image();
                
                image.SetBinding(Image.SourceProperty, "img_url");

                 // IsRunning = true only holds until a binding context arrives. After that the
                 // item's IsDownLoaded value drives the spinner directly, with no converter.
                 act.SetBinding(ActivityIndicator.IsRunningProperty, "IsDownLoaded");
                
                fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");

                


                g.Children.Add(image);
                g.Children.Add(act);
                g.Children.Add(fastbutlabel);
                
                return g;
            });
            // Keys must be unique within this fresh dictionary; adding the same key twice throws
            // ArgumentException.
            this.Resources.Add("imageOneV", imageOneV);

            DataTemplate imageOneH = new DataTemplate(() =>
             {
                 Grid g = new Grid { BackgroundColor = Color.White };

                 ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                 Label fastbutlabel = new Label
                 {
                     FontSize = 15,
                     TextColor = Color.Teal,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.End
                 };


                 // The icon button is added after the image, so it sits on top of the picture in
                 // the same cell.
                 var imagefast = new ImageButton { HeightRequest = 140, Source = "allwayIcon.png",BackgroundColor=Color.Transparent,Aspect=Aspect.AspectFit,VerticalOptions= LayoutOptions.Center, HorizontalOptions= LayoutOptions.Center };
                 var image = new Image { HeightRequest = 140};
                 image.SetBinding(Image.SourceProperty, "img_url");
                 act.SetBinding(ActivityIndicator.IsRunningProperty, "IsDownLoaded"); 

                 fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");
                 // AbsoluteLayout.IsVisibleProperty is the inherited
                 // VisualElement.IsVisibleProperty, so this is an ordinary visibility binding even
                 // though the button sits in a Grid.
                 imagefast.SetBinding(AbsoluteLayout.IsVisibleProperty, "IsShowPlaceImg");
                 // An explicit BindingContext overrides the one inherited from the grid. As a
                 // result, IsShowPlaceImg is read from a new MainModel created for each generated
                 // cell, not from the bound item.
                 imagefast.BindingContext = new MainModel();
                 

                 g.Children.Add(image);
                 g.Children.Add(imagefast);
                 g.Children.Add(act);
                 g.Children.Add(fastbutlabel);


                 return g;
             });
            this.Resources.Add("imageOneH", imageOneH);

            DataTemplate image_two = new DataTemplate(() =>
             {
                 Grid g = new Grid { BackgroundColor = Color.White };

                 ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                 var fastbutlabel = new Label
                 {
                     FontSize = 15,
                     TextColor = Color.Teal,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.End
                 };

                 //图片
                 Image image = new Image { HeightRequest = 130};
                 // Heights differ by layout: the two image templates with an overlay (imageOneH)
                 // and imageTwo use 140 and 130, while imageThree uses 100.
                 image.SetBinding(Image.SourceProperty, "img_url");
                 act.SetBinding(ActivityIndicator.IsRunningProperty, "IsDownLoaded");

                 //标题
                 fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");

                 g.Children.Add(image);
                 g.Children.Add(act);
                 g.Children.Add(fastbutlabel);


                 return g;
             });
            this.Resources.Add("imageTwo", image_two);

            DataTemplate image_three = new DataTemplate(() =>
             {
                 Grid g = new Grid { BackgroundColor = Color.White };

                 ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                 var fastbutlabel = new Label
                 {
                     FontSize = 15,
                     TextColor = Color.Teal,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.End
                 };

                 //图片
                 Image image = new Image { HeightRequest = 100 };
                 image.SetBinding(Image.SourceProperty, "img_url");
                 act.SetBinding(ActivityIndicator.IsRunningProperty,"IsDownLoaded");

                 fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");

                 g.Children.Add(image);
                 g.Children.Add(act);
                 g.Children.Add(fastbutlabel);


                 return g;
             });
            this.Resources.Add("imageThree", image_three);

            DataTemplate videoOneV = new DataTemplate(() =>
             {
                 Grid g = new Grid { BackgroundColor = Color.White };
                 ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                 Label fastbutlabel = new Label
                 {
                     FontSize = 15,
                     TextColor = Color.Teal,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.End
                 };

                 // Unlike videoOneH, this variant has no play-icon overlay, only the picture,
                 // spinner and title.
                 var imagefast = new Image { HeightRequest = 130, VerticalOptions = LayoutOptions.Center };
                 imagefast.SetBinding(Image.SourceProperty, "img_url");

                 act.SetBinding(ActivityIndicator.IsRunningProperty, "IsDownLoaded"); 

                 fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");

                 g.Children.Add(imagefast);
                 g.Children.Add(act);
                 g.Children.Add(fastbutlabel);
                 return g;
             });
            this.Resources.Add("videoOneV", videoOneV);

            DataTemplate videoOneH = new DataTemplate(() =>
             {
                 Grid g = new Grid { BackgroundColor = Color.White };
                 ActivityIndicator act = new ActivityIndicator
                 {
                     IsRunning = true,
                     Color = Color.Teal
                 };

                 Label fastbutlabel = new Label
                 {
                     FontSize = 15,
                     TextColor = Color.Teal,
                     HorizontalOptions = LayoutOptions.Center,
                     VerticalOptions = LayoutOptions.End
                 };

                 var imagefast = new Image { HeightRequest = 130, VerticalOptions = LayoutOptions.Center };
                 imagefast.SetBinding(Image.SourceProperty, "img_url");
                 var image = new ImageButton { HeightRequest = 130,Source="playIcon.png",VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Center,BackgroundColor=Color.Transparent };
                 image.SetBinding(AbsoluteLayout.IsVisibleProperty, "IsShowPlaceImg");


                 // As in imageOneH, the play icon's visibility comes from its own new MainModel
                 // and not from the item.
                 image.BindingContext = new MainModel();

                 act.SetBinding(ActivityIndicator.IsRunningProperty, "IsDownLoaded"); 

                 fastbutlabel.SetBinding(Label.TextProperty, "ImgTitle");

                 g.Children.Add(imagefast);
                 g.Children.Add(image);
                 g.Children.Add(act);
                 g.Children.Add(fastbutlabel);
                 return g;
             });
            this.Resources.Add("videoOneH", videoOneH);

            // Each property is read back from Resources by key. A key that was not added above
            // would throw KeyNotFoundException, so these names must match the Add calls exactly.
            ImageTemplateSelector imageTemplateSelector = new ImageTemplateSelector
            {
                ImageOneV = (DataTemplate)this.Resources["imageOneV"],
                ImageOneH = (DataTemplate)this.Resources["imageOneH"],
                ImageTwo = (DataTemplate)this.Resources["imageTwo"],
                ImageThree = (DataTemplate)this.Resources["imageThree"],
                VideoOneV = (DataTemplate)this.Resources["videoOneV"],
                VideoOneH = (DataTemplate)this.Resources["videoOneH"],
            };
            // This uses the same key as the selector built in InitializeComponent, so lookups of
            // imageTemplateSelector now reach this instance.
            this.Resources.Add("imageTemplateSelector", imageTemplateSelector);
        }

        /// <summary>
        /// Builds everything in code. Each template is created by a loader object that receives the
        /// template itself and its enclosing elements in parentValues, outermost last. Tab taps,
        /// the publish click and the scroll handler are wired here. followerDel starts visible and
        /// fansDel starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            DataTemplate imageOneV = null;
            imageOneV = new DataTemplate(() => new ImageOneVLoader { root = this, parentValues = new object[] { imageOneV, resources, this } }.LoadDataTemplate());
            resources.Add("imageOneV", imageOneV);

            DataTemplate imageOneH = null;
            imageOneH = new DataTemplate(() => new ImageOneHLoader { root = this, parentValues = new object[] { imageOneH, resources, this } }.LoadDataTemplate());
            resources.Add("imageOneH", imageOneH);

            DataTemplate imageTwo = null;
            imageTwo = new DataTemplate(() => new ImageTwoLoader { root = this, parentValues = new object[] { imageTwo, resources, this } }.LoadDataTemplate());
            resources.Add("imageTwo", imageTwo);

            DataTemplate imageThree = null;
            imageThree = new DataTemplate(() => new ImageThreeLoader { root = this, parentValues = new object[] { imageThree, resources, this } }.LoadDataTemplate());
            resources.Add("imageThree", imageThree);

            DataTemplate videoOneV = null;
            videoOneV = new DataTemplate(() => new VideoOneVLoader { root = this, parentValues = new object[] { videoOneV, resources, this } }.LoadDataTemplate());
            resources.Add("videoOneV", videoOneV);

            DataTemplate videoOneH = null;
            videoOneH = new DataTemplate(() => new VideoOneHLoader { root = this, parentValues = new object[] { videoOneH, resources, this } }.LoadDataTemplate());
            resources.Add("videoOneH", videoOneH);

            resources.Add("imageTemplateSelector", new ImageTemplateSelector
            {
                ImageOneV = imageOneV,
                ImageOneH = imageOneH,
                ImageTwo = imageTwo,
                ImageThree = imageThree,
                VideoOneV = videoOneV,
                VideoOneH = videoOneH,
            });

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            IconImageSource = "FoundTab1.png";
            Title = (string)((IMarkupExtension)new TranslateExtension { Text = "FoundTab" }).ProvideValue(null);
            Resources = resources;

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F5F6FA"),
                Spacing = 0
            };

            TopBar = new Grid { BackgroundColor = Color.White };
            TopBar.RowDefinitions.Add(new RowDefinition { Height = 60 });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tabBar = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 0)
            };
            Grid.SetRow(tabBar, 0);
            Grid.SetColumn(tabBar, 1);

            var tabs = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center
            };

            follower = new StackLayout
            {
                Margin = new Thickness(0, 0, 16, 0),
                WidthRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            var followerTap = new TapGestureRecognizer();
            followerTap.Tapped += Follower_Tapped;
            follower.GestureRecognizers.Add(followerTap);

            followerText = new Label
            {
                Text = "推荐",
                TextColor = Color.FromHex("#141418"),
                HeightRequest = 20,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            follower.Children.Add(followerText);
            follower.Children.Add(new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 20,
                BackgroundColor = Color.FromHex("#141418"),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            });
            tabs.Children.Add(follower);

            fans = new StackLayout
            {
                WidthRequest = 36,
                Spacing = 0
            };
            var fansTap = new TapGestureRecognizer();
            fansTap.Tapped += Fans_Tapped;
            fans.GestureRecognizers.Add(fansTap);

            FansText = new Label
            {
                Text = "关注",
                TextColor = Color.FromHex("#97979F"),
                HeightRequest = 20,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            fans.Children.Add(FansText);
            fans.Children.Add(new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 20,
                IsVisible = false,
                BackgroundColor = Color.FromHex("#141418"),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            });
            tabs.Children.Add(fans);

            tabBar.Children.Add(tabs);
            TopBar.Children.Add(tabBar);

            var publishButton = new ImageButton
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Source = "publishIcon.png",
                BackgroundColor = new Color(1, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            publishButton.Clicked += Publish;
            Grid.SetRow(publishButton, 0);
            Grid.SetColumn(publishButton, 2);
            TopBar.Children.Add(publishButton);

            Main.Children.Add(TopBar);

            var body = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };

            pullfollower = new StackLayout();

            var refreshView = new RefreshView { RefreshColor = Color.Teal };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            followerDel = new ScrollView { IsVisible = true };
            followerDel.Scrolled += followerDel_Scrolled;

            var foundStack = new StackLayout { Spacing = 0 };

            ads = new PanCardView.CarouselView
            {
                HeightRequest = 150,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(ads, new Rectangle(0, 0, 1, 300));
            AbsoluteLayout.SetLayoutFlags(ads, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            ads.SetBinding(CardsView.ItemsSourceProperty, "Recoms");
            ads.SetValue(CardsView.SlideShowDurationProperty, 3500);
            DataTemplate adsTemplate = null;
            adsTemplate = new DataTemplate(() => new AdsItemLoader
            {
                root = this,
                parentValues = new object[] { adsTemplate, ads, foundStack, followerDel, refreshView, pullfollower, body, Main, this }
            }.LoadDataTemplate());
            ads.SetValue(CardsView.ItemTemplateProperty, adsTemplate);

            var indicators = new PanCardView.Controls.IndicatorsControl();
            indicators.SetValue(PanCardView.Controls.IndicatorsControl.ToFadeDurationProperty, 1500);
            ads.Children.Add(indicators);
            foundStack.Children.Add(ads);

            var foundList = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 10, 0, 0),
                Spacing = 0
            };

            flowLayout = new FlowLayout
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            flowLayout.SetBinding(FlowLayout.ItemsSourceProperty, "Founds", BindingMode.TwoWay);
            flowLayout.SetValue(FlowLayout.ColumnProperty, 2);
            DataTemplate foundTemplate = null;
            foundTemplate = new DataTemplate(() => new FoundItemLoader
            {
                root = this,
                parentValues = new object[] { foundTemplate, flowLayout, foundList, foundStack, followerDel, refreshView, pullfollower, body, Main, this }
            }.LoadDataTemplate());
            flowLayout.SetValue(FlowLayout.ItemTemplateProperty, foundTemplate);
            foundList.Children.Add(flowLayout);
            foundStack.Children.Add(foundList);

            followerDel.Content = foundStack;
            refreshView.Content = followerDel;
            pullfollower.Children.Add(refreshView);
            body.Children.Add(pullfollower);

            pullfans = new StackLayout();

            fansDel = new StackLayout
            {
                IsVisible = false,
                Spacing = 0
            };

            var subFoundList = new LoadMoreListView
            {
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorColor = Color.FromHex("#E7EAF0"),
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true
            };
            subFoundList.SetBinding(LoadMoreListView.LoadMoreCommandProperty, "RefreshSubCommand");
            subFoundList.SetBinding(ListView.ItemsSourceProperty, "SubFounds", BindingMode.TwoWay);
            subFoundList.SetValue(LoadMoreListView.CanLoadMoreProperty, true);
            DataTemplate subFoundTemplate = null;
            subFoundTemplate = new DataTemplate(() => new SubFoundItemLoader
            {
                root = this,
                parentValues = new object[] { subFoundTemplate, subFoundList, fansDel, pullfans, body, Main, this }
            }.LoadDataTemplate());
            subFoundList.ItemTemplate = subFoundTemplate;

            fansDel.Children.Add(subFoundList);
            pullfans.Children.Add(fansDel);
            body.Children.Add(pullfans);
            Main.Children.Add(body);

            Content = Main;
        }

        /// <summary>
        /// Handles the publish button in the top bar's right column. The call passes the route name
        /// PublishPage and its result is not awaited.
        /// </summary>
        public void Publish(object sender,EventArgs args) {
            this.GoToAsync("PublishPage");
        }

        /// <summary>
        /// Activates the first panel: it dims the other tab to 0.4 opacity and swaps visibility.
        /// Underline bars and text colours keep their initial values.
        /// </summary>
        public void Follower_Tapped(object sender, EventArgs args)
        {
            fans.Opacity = 0.4;
            follower.Opacity = 1.0;

            
            // Hiding fansDel before showing followerDel means only one panel takes space in the
            // body at a time.
            fansDel.IsVisible = false;
            followerDel.IsVisible = true;
        }

        /// <summary>
        /// This mirrors Follower_Tapped. Before either tab is tapped, both tabs are at full
        /// opacity.
        /// </summary>
        public void Fans_Tapped(object sender, EventArgs args)
        {
            follower.Opacity = 0.4;
            fans.Opacity = 1.0;
            
            followerDel.IsVisible = false;
            fansDel.IsVisible = true;
        }

        /// <summary>
        /// Subscribed to followerDel.Scrolled; the body ignores the scroll offsets in e.
        /// </summary>
        public void followerDel_Scrolled(object sender, ScrolledEventArgs e)
        {
        }



    }
}
