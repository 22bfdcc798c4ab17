/*
 * Builds a page listing discovery posts and handles taps on their parts. When the page appears it
 * waits on the provider's task for the post list and makes it the list view's source. Tap handlers
 * push reward or comment popups, send a like with the signed-in user's id, or open a modal profile
 * page. CreateFoundItemCell builds a post row in code, binding each control to properties of the
 * item it shows. The user info and provider are fields set when the page is built and reused by
 * the handlers.
 */
using System;
using System.Collections.Generic;
using Voice.CustomView;
using Voice.Models;
using Voice.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("ViewsWPF\\FoundFPage.xaml")]
    public partial class FoundFPage : ContentPage
    {
        /// <summary>
        /// One provider instance serves both the list load in ContentPage_Appearing and the like
        /// call in TapUpVote.
        /// </summary>
        RequestProvider Provider = new RequestProvider();
        /// <summary>
        /// Read once when the page is constructed; its user_id is sent as the liking user in
        /// TapUpVote, so a later change of user is not seen by this page instance.
        /// </summary>
        DataResultModel userInfo = MethodServers.GetUserInfo();
        public FoundFPage ()
		{
			InitializeComponent ();
		}

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Result waits for the provider's task to finish before going on, and each appearance
            // replaces the list view's source with the freshly fetched list.
            List<DataResultModel> list = Provider.GetDiscoverListInfo().Result;
            foundlistview.ItemsSource = list;
        }

        private void RewardPop(object sender, EventArgs e)
        {
            // A new popup instance is made per tap; it is pushed only if IsPopupActive does not
            // report it as active, and the push is not awaited.
            var popPage = new FoundReward();
            if (!TestPop.IsPopupActive(popPage))
            {
                TestPop.PushAsync(popPage);
            }
        }

        private void CommentPop(object sender, EventArgs e)
        {
            // Same pattern as RewardPop: a fresh popup instance, pushed only when IsPopupActive
            // does not report it as active.
            var popPage = new Comment();
            if (!TestPop.IsPopupActive(popPage))
            {
                TestPop.PushAsync(popPage);
            }
        }

        private void TapUpVote(object sender, EventArgs e)
        {
            // The tap's parameter carries the like state as a string, and the tapped view's
            // BindingContext is the row's data item, later cast to DataResultModel.
            var like = ((TappedEventArgs)e).Parameter;
            var user_id = ((ContentView)sender).BindingContext;
            if (user_id != null)
            {
                // A state of "0" sends a like from the current user for the row's user_id; "1"
                // only shows an alert and sends nothing; any other value does nothing.
                if (like.Equals("0"))
                {
                    var dis = ((DataResultModel)user_id).user_id;
                    Provider.LikeDynamic(userInfo.user_id, dis);
                }
                if (like.Equals("1"))
                {
                    AlertInfoChange("已经点赞过啦，防止刷赞，确认点赞？");
                }
            }
        }

        private void TapLoveID(object sender, EventArgs e)
        {
            // The tap parameter is turned into a string to pick the profile to open; with no
            // parameter an alert is shown instead of navigating.
            var love_id = ((TappedEventArgs)e).Parameter;

            if (love_id != null)
            {
                Navigation.PushModalAsync(new PersonalPage(love_id.ToString()));
            }
            else
            {
                AlertInfoChange("无信息，请尝试更新资料或联系客服。");
            }
        }

        #region "列表项模板"
        /// <summary>
        /// The returned cell has no data of its own: every SetBinding path below is resolved
        /// against the item the cell is bound to, such as a DataResultModel from the list.
        /// </summary>
        private ViewCell CreateFoundItemCell()
        {
            var avatar = new ImageButton
            {
                WidthRequest = 60,
                HeightRequest = 60,
                CornerRadius = 8,
                Aspect = Aspect.AspectFit
            };
            avatar.SetBinding(ImageButton.SourceProperty, "avatar_url");

            var nickName = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 18
            };
            nickName.SetBinding(Label.TextProperty, "nick_name");

            // The literal text shows only until a trigger below matches; if sexuality is neither
            // "0" nor "1", it stays as written.
            var sexAge = new Button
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
            };
            // The triggers compare sexuality as a string and swap in an age binding with a symbol
            // prefix, so sexuality "1" with age 25 shows "♂25", and sexuality "0" shows "♀25".
            var femaleTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("sexuality"), Value = "0" };
            femaleTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("age", stringFormat: "♀{0}") });
            sexAge.Triggers.Add(femaleTrigger);
            var maleTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("sexuality"), Value = "1" };
            maleTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("age", stringFormat: "♂{0}") });
            sexAge.Triggers.Add(maleTrigger);

            var vip = new Button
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
            };
            // Only a vip value of "0" hides the button; any other value leaves it visible with the
            // fixed text "V1", since the level is not bound.
            var vipTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("vip"), Value = "0" };
            vipTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            vip.Triggers.Add(vipTrigger);

            // Badge image, avatar source aside, is fixed for every row, not taken from the item.
            var badge = new Image
            {
                Margin = new Thickness(10, 0, 4, 0),
                Source = "Assets/badgeIcon1.png",
                HeightRequest = 16,
                WidthRequest = 14,
                VerticalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };

            var naming = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#2C9EFF"),
                VerticalTextAlignment = TextAlignment.End
            };
            naming.SetBinding(Label.TextProperty, "naming");

            // Horizontal row with no spacing, so the margins on each child set the gaps between
            // name, tags, badge and title.
            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { nickName, sexAge, vip, badge, naming }
            };

            var userId = new Label
            {
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            userId.SetBinding(Label.TextProperty, "user_id");

            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = "ID:",
                        TextColor = Color.FromHex("#5F5F6B"),
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    userId
                }
            };

            var localName = new Label
            {
                TextColor = Color.FromHex("#97979F"),
                FontSize = 12
            };
            localName.SetBinding(Label.TextProperty, "local_name");

            // Location, a one-pixel divider, then a status label whose text is fixed rather than
            // bound.
            var stateRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    localName,
                    new BoxView
                    {
                        WidthRequest = 1,
                        BackgroundColor = Color.FromHex("#97979F"),
                        HeightRequest = 12
                    },
                    new Label
                    {
                        Text = "在线",
                        TextColor = Color.FromHex("#2C9EFF"),
                        FontSize = 12
                    }
                }
            };

            // The avatar sits left, and the nested stack takes the remaining width because of
            // FillAndExpand.
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                Children =
                {
                    avatar,
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { nameRow, idRow, stateRow }
                    }
                }
            };

            var dynamicText = new Label
            {
                Margin = new Thickness(0, 8),
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            dynamicText.SetBinding(Label.TextProperty, "dynamic_txt");

            var photo = new Image
            {
                HeightRequest = 150,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(6),
                Source = "Assets/foundImg.png",
                Aspect = Aspect.AspectFill
            };
            // A relative basis of 0.6 gives the photo 60% of the flex row's width; with Wrap set,
            // further photos that do not fit would move to a new line.
            FlexLayout.SetBasis(photo, new FlexBasis(0.6f, true));

            var photos = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start,
                Children = { photo }
            };

            // Each action item asks for a third of the row; SpaceBetween spreads any leftover
            // space between them, and the like item gets null, so it has no tap handler.
            var actions = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                JustifyContent = FlexJustify.SpaceBetween,
                Children =
                {
                    CreateActionItem("Assets/RewardIcon.png", "打赏", RewardPop),
                    CreateActionItem("Assets/CommentIcon.png", "评论", CommentPop),
                    CreateActionItem("Assets/NLikeIcon.png", "点赞", null)
                }
            };

            // Children are stacked in reading order: header, post text, photos, a fixed time
            // label, a divider line, then the action bar.
            var content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Spacing = 0,
                Children =
                {
                    header,
                    dynamicText,
                    photos,
                    new Label
                    {
                        Text = "1小时以前",
                        TextColor = Color.FromHex("#97979F"),
                        FontSize = 12,
                        HeightRequest = 30,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = Color.FromHex("#E7EAF0"),
                        Margin = new Thickness(0, 10)
                    },
                    actions
                }
            };

            return new ViewCell { View = content };
        }

        /// <summary>
        /// Builds one centered icon-and-label item for the action bar; the caller's handler, if
        /// given, is attached to the whole item so taps on either the icon or the text fire it.
        /// </summary>
        private StackLayout CreateActionItem(string icon, string text, EventHandler tapped)
        {
            var item = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = 26,
                        Children =
                        {
                            new Image
                            {
                                Source = icon,
                                Aspect = Aspect.AspectFit,
                                BackgroundColor = Color.Transparent
                            },
                            new Label
                            {
                                Text = text,
                                TextColor = Color.FromHex("#97979F"),
                                FontSize = 14,
                                VerticalTextAlignment = TextAlignment.Center
                            }
                        }
                    }
                }
            };
            // A relative basis of 0.33 makes three items fill about the whole action row.
            FlexLayout.SetBasis(item, new FlexBasis(0.33f, true));
            // Passing null yields a display-only item with no gesture recognizer.
            if (tapped != null)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                item.GestureRecognizers.Add(tap);
            }
            return item;
        }
        #endregion

        #region "Alert配置"
        /// <summary>
        /// Alert弹框
        /// </summary>
        private async void AlertInfoChange(string text)
        {
            // The method is async void, so callers return at this await and continue without
            // waiting for the user to close the alert.
            await DisplayAlert("Voice", text, "我知道了");
        }
        #endregion
    }
}
