/*
 * Builds the page's whole view tree in code, binding the carousel and feeds to view-model
 * properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.Views
{
    public partial class FoundFPage : ContentPage
    {
        /// <summary>
        /// Named elements are registered, and get their name as StyleId if unset, before assembly.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var imageOneV = new DataTemplate();
            ((IDataTemplate)imageOneV).LoadTemplate = new ImageOneVTemplateLoader
            {
                parentValues = new object[] { imageOneV, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("imageOneV", imageOneV);

            var imageOneH = new DataTemplate();
            ((IDataTemplate)imageOneH).LoadTemplate = new ImageOneHTemplateLoader
            {
                parentValues = new object[] { imageOneH, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("imageOneH", imageOneH);

            var imageTwo = new DataTemplate();
            ((IDataTemplate)imageTwo).LoadTemplate = new ImageTwoTemplateLoader
            {
                parentValues = new object[] { imageTwo, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("imageTwo", imageTwo);

            var imageTemplateSelector = new ImageTemplateSelector
            {
                ImageOneV = imageOneV,
                ImageOneH = imageOneH
            };
            resources.Add("imageTemplateSelector", imageTemplateSelector);

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var mainColor = (Color)Application.Current.Resources["MainColor"];

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F5F6FA"),
                Spacing = 0
            };
            TopBar = new Grid { BackgroundColor = Color.White, IsVisible = false };
            follower = new StackLayout { Margin = new Thickness(0, 0, 16, 0), WidthRequest = 36 };
            followerText = new Label
            {
                Text = "推荐",
                TextColor = Color.FromHex("#2C9EFF"),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center
            };
            fans = new StackLayout { WidthRequest = 36 };
            FansText = new Label
            {
                Text = "关注",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center
            };
            page = new ScrollView();
            followerDel = new StackLayout { IsVisible = true };
            ads = new PanCardView.CarouselView { HeightRequest = 150, BackgroundColor = mainColor };
            flowLayout = new FlowLayout
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                HorizontalOptions = LayoutOptions.Fill
            };
            fansDel = new StackLayout { IsVisible = false };
            lwFounds = new ListView
            {
                RowHeight = 70,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                ItemTemplate = imageTemplateSelector
            };

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }
            Register("Main", Main);
            Register("TopBar", TopBar);
            Register("follower", follower);
            Register("followerText", followerText);
            Register("fans", fans);
            Register("FansText", FansText);
            Register("page", page);
            Register("followerDel", followerDel);
            Register("ads", ads);
            Register("flowLayout", flowLayout);
            Register("fansDel", fansDel);
            Register("lwFounds", lwFounds);

            // Top bar with the two tabs and the publish button
            TopBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var tabsHost = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 0)
            };
            Grid.SetRow(tabsHost, 0);
            Grid.SetColumn(tabsHost, 1);

            var tabs = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            var followerTap = new TapGestureRecognizer();
            followerTap.Tapped += Follower_Tapped;
            follower.GestureRecognizers.Add(followerTap);
            follower.Children.Add(followerText);
            follower.Children.Add(new BoxView
            {
                HeightRequest = 3,
                CornerRadius = 1.5,
                BackgroundColor = Color.FromHex("#2C9EFF")
            });
            tabs.Children.Add(follower);

            var fansTap = new TapGestureRecognizer();
            fansTap.Tapped += Fans_Tapped;
            fans.GestureRecognizers.Add(fansTap);
            fans.Children.Add(FansText);
            fans.Children.Add(new BoxView
            {
                HeightRequest = 3,
                CornerRadius = 1.5,
                IsVisible = false,
                BackgroundColor = Color.FromHex("#2C9EFF")
            });
            tabs.Children.Add(fans);

            tabsHost.Children.Add(tabs);
            TopBar.Children.Add(tabsHost);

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

            // Scrollable body
            var body = new StackLayout { Margin = new Thickness(0, 6, 0, 0), Spacing = 0 };
            var pageContent = new StackLayout();
            page.Scrolled += Page_Scrolled;

            // Recommended: banner carousel and feed
            AbsoluteLayout.SetLayoutBounds(ads, new Rectangle(1, 0, 1, 300));
            AbsoluteLayout.SetLayoutFlags(ads, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            ads.SetBinding(PanCardView.CardsView.ItemsSourceProperty, "CarouselViewSource");
            ads.SetValue(PanCardView.CardsView.SlideShowDurationProperty, 3500);
            var adTemplate = new DataTemplate();
            ((IDataTemplate)adTemplate).LoadTemplate = new AdTemplateLoader
            {
                parentValues = new object[] { adTemplate, ads, followerDel, pageContent, page, body, Main, this },
                root = this
            }.LoadDataTemplate;
            ads.SetValue(PanCardView.CardsView.ItemTemplateProperty, adTemplate);

            var indicators = new PanCardView.Controls.IndicatorsControl();
            indicators.SetValue(PanCardView.Controls.IndicatorsControl.ToFadeDurationProperty, 1500);
            ads.Children.Add(indicators);
            followerDel.Children.Add(ads);

            flowLayout.SetBinding(FlowLayout.ItemsSourceProperty, "Founds");
            flowLayout.SetValue(FlowLayout.ColumnProperty, 2);
            var foundTemplate = new DataTemplate();
            ((IDataTemplate)foundTemplate).LoadTemplate = new FoundTemplateLoader
            {
                parentValues = new object[] { foundTemplate, flowLayout, followerDel, pageContent, page, body, Main, this },
                root = this
            }.LoadDataTemplate;
            flowLayout.SetValue(FlowLayout.ItemTemplateProperty, foundTemplate);
            followerDel.Children.Add(flowLayout);
            pageContent.Children.Add(followerDel);

            // Followed: list and sample post card
            lwFounds.SetBinding(ListView.ItemsSourceProperty, "SubFounds");
            fansDel.Children.Add(lwFounds);

            var postCard = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Spacing = 0
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4)
            };
            header.Children.Add(new ImageButton
            {
                WidthRequest = 60,
                HeightRequest = 60,
                CornerRadius = 8,
                Source = "touxiang.png",
                Aspect = Aspect.AspectFit
            });

            var userInfo = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            nameRow.Children.Add(new Label
            {
                Text = "小酒窝",
                TextColor = Color.FromHex("#141418"),
                FontSize = 18
            });
            nameRow.Children.Add(new Button
            {
                Text = "♀21",
                HeightRequest = 16,
                FontSize = 12,
                Margin = new Thickness(6, 0, 6, 0),
                Padding = new Thickness(0),
                WidthRequest = 36,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 8,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF6FAC")
            });
            nameRow.Children.Add(new Button
            {
                Text = "V1",
                HeightRequest = 16,
                FontSize = 12,
                Margin = new Thickness(0, 0, 10, 0),
                Padding = new Thickness(0),
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 8,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF2E2E")
            });
            nameRow.Children.Add(new Image
            {
                Margin = new Thickness(10, 0, 4, 0),
                Source = "badgeIcon1.png",
                HeightRequest = 16,
                WidthRequest = 14,
                VerticalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            });
            nameRow.Children.Add(new Label
            {
                Text = "荣耀冠名 ",
                FontSize = 14,
                TextColor = mainColor,
                VerticalTextAlignment = TextAlignment.End
            });
            userInfo.Children.Add(nameRow);

            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            idRow.Children.Add(new Label
            {
                Text = "ID:",
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            });
            idRow.Children.Add(new Label
            {
                Text = "123456",
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            });
            userInfo.Children.Add(idRow);

            var locationRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            locationRow.Children.Add(new Label
            {
                Text = "北京朝阳区",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            });
            locationRow.Children.Add(new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = Color.FromHex("#97979F"),
                HeightRequest = 12
            });
            locationRow.Children.Add(new Label
            {
                Text = "在线",
                TextColor = mainColor,
                FontSize = 12
            });
            userInfo.Children.Add(locationRow);

            header.Children.Add(userInfo);
            postCard.Children.Add(header);

            postCard.Children.Add(new Label
            {
                Text = "技术毫不翻车，磁性声音直击内心技术毫不翻车，磁性声音直击内心技术毫不翻车，磁性声音直击内心技术毫不翻车，磁性声音直击内心技术毫不翻车，磁性声音直击内心",
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            });

            var photos = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start
            };
            foreach (var source in new[] { "foundImg.png", "touxiang.png", "foundImg.png", "foundImg.png" })
            {
                var photo = new ImageButton
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(6),
                    Source = source,
                    Aspect = Aspect.AspectFill
                };
                FlexLayout.SetBasis(photo, new FlexBasis(0.33f, true));
                photos.Children.Add(photo);
            }
            postCard.Children.Add(photos);

            postCard.Children.Add(new Label
            {
                Text = "1小时以前",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12,
                HeightRequest = 30,
                VerticalTextAlignment = TextAlignment.Center
            });
            postCard.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E7EAF0"),
                Margin = new Thickness(0, 10)
            });

            var actions = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                JustifyContent = FlexJustify.SpaceBetween
            };

            var reward = new StackLayout { Spacing = 0 };
            FlexLayout.SetBasis(reward, new FlexBasis(0.33f, true));
            var rewardTap = new TapGestureRecognizer();
            rewardTap.Tapped += RewardPop;
            reward.GestureRecognizers.Add(rewardTap);
            var rewardContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 26
            };
            rewardContent.Children.Add(new Image
            {
                Source = "RewardIcon.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            rewardContent.Children.Add(new Label
            {
                Text = "打赏 ",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            });
            reward.Children.Add(rewardContent);
            actions.Children.Add(reward);

            var comment = new StackLayout { Spacing = 0 };
            FlexLayout.SetBasis(comment, new FlexBasis(0.33f, true));
            var commentTap = new TapGestureRecognizer();
            commentTap.Tapped += CommentPop;
            comment.GestureRecognizers.Add(commentTap);
            var commentContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 26
            };
            commentContent.Children.Add(new Image
            {
                Source = "CommentIcon.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            commentContent.Children.Add(new Label
            {
                Text = "评论 ",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            });
            comment.Children.Add(commentContent);
            comment.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal });
            actions.Children.Add(comment);

            var like = new StackLayout { Spacing = 0 };
            FlexLayout.SetBasis(like, new FlexBasis(0.33f, true));
            var likeContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 26
            };
            likeContent.Children.Add(new Image
            {
                Source = "NLikeIcon.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            likeContent.Children.Add(new Label
            {
                Text = "点赞",
                TextColor = Color.FromHex("#97979F"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            });
            like.Children.Add(likeContent);
            actions.Children.Add(like);

            postCard.Children.Add(actions);
            fansDel.Children.Add(postCard);
            pageContent.Children.Add(fansDel);

            pageContent.Children.Add(new Label
            {
                Text = "没有更多了",
                TextColor = Color.FromHex("#C9C9CE"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 30, 0, 30)
            });

            page.Content = pageContent;
            body.Children.Add(page);
            Main.Children.Add(body);
            Content = Main;
        }
    }
}
