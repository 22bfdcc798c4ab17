/*
 * Shows the title-sponsorship state of one live room and lets the host act on it. The constructor
 * builds a placeholder view tree in code. Title_type then posts the room and user identifiers,
 * reads SignType from the reply, and replaces the children of the root Main with TopBar plus one
 * of four layouts built by Transactionprompt, FirstRenewal, Renewal or Title. The action methods
 * ITitile_Tapped, Renewal_Tapped and Title_Renewal post further requests and, when the server
 * reports success, call Title_type again, so the result of an action is shown by rebuilding from a
 * fresh reply. Maketitle instead stores a fetched list in the static PublicModel.ListPage and
 * pushes GuanImgPage. The fields Main, TopBar and TopBarTitle are shared by every rebuild and must
 * exist before Title_type first runs.
 */
using Newtonsoft.Json;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Voice.Api;
using Voice.Controls.Shared;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleSponsorPage : ContentPage
    {
        /// <summary>
        /// Room handed to the constructor and assigned once, before the first request. Its Id goes
        /// into the body of every request this page sends, under roomID or liveid. Title_type also
        /// sends its Title, and Maketitle passes the same object on to GuanImgPage.
        /// </summary>
        Live info;

        /// <summary>
        /// Root layout, which InitializeComponent also assigns to Content. Title_type clears and
        /// refills its children on each load. Inside Title and Renewal a local variable of the same
        /// name hides this field, so code there never touches the page root.
        /// </summary>
        StackLayout Main;
        /// <summary>
        /// Header grid, created hidden. Each switch branch and the catch in Title_type re-add this
        /// same instance to Main and set IsVisible. Because the instance is reused, the Clicked
        /// handler on its back button is attached only once, in InitializeComponent, and survives
        /// every rebuild.
        /// </summary>
        Grid TopBar;
        /// <summary>
        /// Back button placed in column 0 of TopBar. Its Clicked event runs TopBarBack, which is
        /// the only way back while the navigation bar is hidden.
        /// </summary>
        ImageButton TopbarBack;
        /// <summary>
        /// Caption in the wide middle column of TopBar. Title_type assigns its text again in each
        /// switch branch.
        /// </summary>
        Label TopBarTitle;
        /// <summary>
        /// Placeholder list filled with fixed text in InitializeComponent. It stays on screen until
        /// Title_type clears Main. It holds the only element wired to ITitile_Tapped, so that
        /// handler can be reached only while this placeholder is showing.
        /// </summary>
        StackLayout fansDel;

        /// <summary>
        /// The order of the steps matters. InitializeComponent must create Main, TopBar and
        /// TopBarTitle, and info must be assigned, before Title_type reads them. Title_type is
        /// async void, so the constructor returns once the request is under way: the placeholder
        /// appears first and is swapped out when the reply arrives.
        /// </summary>
        public TitleSponsorPage(Live live)
        {
            InitializeComponent();
            // The platform navigation bar is hidden, so TopBar serves as the header and TopbarBack
            // provides back navigation.
            NavigationPage.SetHasNavigationBar(this, false);

            info = live;

            Title_type();
        }

        /// <summary>
        /// Clicked handler of TopbarBack, so it has the EventHandler signature and returns void.
        /// The awaited PopAsync removes this page from the navigation stack.
        /// </summary>
        async void TopBarBack(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// 冠名类型
        /// </summary>
        async void Title_type()
        {
            // Each call creates its own HttpClient and request body. Repeated refreshes from the
            // action methods therefore share nothing but the page fields they rebuild.
            var client = new HttpClient();
            // Keys become JSON property names when serialized. Dictionary.Add throws on a repeated
            // key, so each key may be added once. A null value, for example from UserModel, is
            // written as JSON null rather than left out.
            var dic = new Dictionary<string, string>();

            dic.Add("qId", UserModel.UserID);
            // GetValueOrDefault returns "Android" when no Client setting is stored. The ?? ""
            // turns a stored null into an empty string, so this key never carries null.
            dic.Add("client", CrossSettings.Current.GetValueOrDefault("Client", "Android") ?? "");
            dic.Add("sessionID", UserModel.SessionID);
            dic.Add("userID", UserModel.UserId);
            // areaID falls back to "0" when the setting is missing and uses the same null guard as
            // client.
            dic.Add("areaID", CrossSettings.Current.GetValueOrDefault("areaID", "0") ?? "");
            // roomID and roomName both come from the Live passed to the constructor. Every call of
            // Title_type for this page sends the same pair.
            dic.Add("roomID", info.Id);
            dic.Add("roomName", info.Title);

            //请求字符串
            string content = JsonConvert.SerializeObject(dic);

            try
            {
                // Any network, HTTP or JSON failure ends in the catch below, which clears the
                // placeholder view and shows a message.
                var source = await client.PostAsync(API.URL + "Voice.ashx?optFlag=anchorRoomTitleSponsorOrSign", new StringContent(content, Encoding.UTF8, "application/json"));

                // The body is read whatever the HTTP status code is. If that body is not valid
                // JSON, DeserializeObject throws and the catch below shows the failure view.
                var strContent = await source.Content.ReadAsStringAsync();

                // A body that deserializes to null makes the next line throw
                // NullReferenceException, which the catch below reports.
                TitleSponsorModel titleSponsorModel = JsonConvert.DeserializeObject<TitleSponsorModel>(strContent);

                // When Success is false, nothing changes and no message appears. Main keeps what
                // it holds: the placeholder on the first load, or the previous layout when called
                // again after an action.
                if (titleSponsorModel.Success)
                {
                    // Status starts at 0 but is overwritten on the next line, so the value
                    // switched on always comes from the reply.
                    int Status = 0;

                    // SignType is cast to int for the switch. A null Data throws here and ends in
                    // the catch. A value outside 0 to 3 matches no case, leaving Main as it is,
                    // just like a false Success.
                    Status = (int)titleSponsorModel.Data.SignType;



                    //0不满足条件 1为可以冠名 2为可以续约 3已经冠名                
                    switch (Status)
                    {
                        case 0:
                            // Main.Children.Clear removes every child built in
                            // InitializeComponent, TopBar included. From here on, Main holds only
                            // TopBar and the layout added below.
                            Main.Children.Clear();
                            Main.Children.Add(TopBar);
                            TopBar.IsVisible = true;


                            // The caption is set to the same text InitializeComponent gave it,
                            // once per branch, so each branch leaves the header in the same state
                            // however it was entered.
                            TopBarTitle.Text = "我的冠名";

                            // Status 0 shows Transactionprompt's fixed explanation. It needs
                            // nothing from the reply, so titleSponsorModel is not passed.
                            Main.Children.Add(Transactionprompt());
                            break;

                        case 1:

                            Main.Children.Clear();
                            Main.Children.Add(TopBar);

                            TopBar.IsVisible = true;
                            TopBarTitle.Text = "我的冠名";
                            // Status 1 shows FirstRenewal, which is also built without reply data.
                            // Its start caption is the only control there with a gesture
                            // recognizer.
                            Main.Children.Add(FirstRenewal());
                            break;
                        case 2:
                            Main.Children.Clear();
                            Main.Children.Add(TopBar);

                            TopBar.IsVisible = true;
                            TopBarTitle.Text = "我的冠名";

                            // Status 2 passes the whole reply to Renewal, which reads SponsorID,
                            // SponsorName, VLevel and ExpiredTime from Data. An exception while
                            // building it, such as an ExpiredTime that insert cannot convert, is
                            // raised inside this try and ends in the catch. In that case the Clear
                            // above has already removed the old view.
                            Main.Children.Add(Renewal(titleSponsorModel));
                            break;

                        case 3:

                            // Like the other cases, this one shows TopBar.
                            TopBarTitle.Text = "我的冠名";

                            Main.Children.Clear();
                            Main.Children.Add(TopBar);
                            TopBar.IsVisible = true;
                            // Status 3 builds Title from the same reply. Title and Renewal produce
                            // near-identical trees, so a layout change made in one is not picked
                            // up by the other.
                            Main.Children.Add(Title(titleSponsorModel));
                            break;
                    }

                }
            }
            catch (Exception)
            {
                // The catch leaves TopBar alone on screen, with its back button, and shows a long
                // toast with "加载失败". Whatever layout or placeholder was present before is removed.
                // This catch also covers exceptions thrown while the layouts are being built.
                Main.Children.Clear();
                Main.Children.Add(TopBar);
                TopBar.IsVisible = true;
                var toast = Helper.GetToast();
                toast.ShowLongMessage("加载失败");
            }
        }

        #region 冠名信息界面

        /// <summary>
        /// Tapped handler attached in InitializeComponent to the button in the second section of
        /// fansDel. It sends one JSON body, with status "3" and renewDays "0", to two endpoints in
        /// turn. The second POST starts only after the first response has arrived.
        /// </summary>
        private async void ITitile_Tapped(object sender, EventArgs e)
        {
            var client = new HttpClient();
            var dic = new Dictionary<string, string>();

            dic.Add("client", CrossSettings.Current.GetValueOrDefault("Client", "Android") ?? "");
            // This body uses appId and liveid, and leaves out qId, areaID, roomID and roomName,
            // unlike the one Title_type sends.
            dic.Add("appId", API.SourceSessinID);
            dic.Add("sessionID", UserModel.SessionID);
            dic.Add("userID", UserModel.UserId);
            dic.Add("liveid", info.Id);
            dic.Add("status", "3");
            dic.Add("renewDays", "0");

            //请求字符串
            string content = JsonConvert.SerializeObject(dic);

            try
            {
                // Each POST gets its own StringContent built from the same serialized string. The
                // first goes to API.SourceURL and the second to API.URL.
                var response = await client.PostAsync(API.SourceURL + "sponsor/OpSponsorHost", new StringContent(content, Encoding.UTF8, "application/json"));

                // The second request is sent whatever status the first returned. Only the two
                // parsed success flags below decide what happens next.
                var source = await client.PostAsync(API.URL + "Voice.ashx?optFlag=anchorControlSponsor", new StringContent(content, Encoding.UTF8, "application/json"));

                var strContent = await response.Content.ReadAsStringAsync();

                var strContent2 = await source.Content.ReadAsStringAsync();

                // fans_list exposes a lowercase success member, while TitleSponsorModel uses
                // Success. A null result from either deserialization throws at the check below and
                // is caught by the empty catch.
                fans_list fans_List = JsonConvert.DeserializeObject<fans_list>(strContent);

                TitleSponsorModel titleSponsorModel = JsonConvert.DeserializeObject<TitleSponsorModel>(strContent2);

                // The view is refreshed only when both servers report success. Otherwise,
                // including after any exception, the screen stays as it was and no message is
                // shown.
                if (fans_List.success && titleSponsorModel.Success)
                {
                    // Title_type is async void, so this handler returns without waiting for the
                    // refresh to finish.
                    Title_type();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Builds the status-3 layout from the reply's Data. From top to bottom it holds the
        /// countdown line from insert, a scrolling white card with two sponsor rows and the ID
        /// block, and a grey footer whose row opens the list through Maketitle. The result is a
        /// detached StackLayout that Title_type adds to the page.
        /// </summary>
        StackLayout Title(TitleSponsorModel titleSponsor)
        {
            // This local Main hides the page field, so the Adds below go into the returned layout
            // and not into the page root. The margin leaves a 22-unit gap between TopBar and this
            // content.
            StackLayout Main = new StackLayout()
            {
                Margin = new Thickness(0, 22, 0, 0),
                Spacing = 0,
            };

            #region 头部

            // A single recognizer, created here and attached only to the footer row, so a tap
            // anywhere in that row runs Maketitle. Its lambda captures titleSponsor from this
            // build.
            TapGestureRecognizer titles = new TapGestureRecognizer()
            {
                Command = new Command(async () => await Maketitle(titleSponsor)),
            };
            #endregion

            #region 我的冠名
            //我的冠名
            StackLayout mytitle = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        // mytitle is a vertical stack, so the caption, the SponsorID value and the
                        // empty third label sit on separate lines. Calling SponsorID.ToString()
                        // requires Data to be non-null. The block is placed last in the card.
                        Text="ID:",
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text=titleSponsor.Data.SponsorID.ToString(),
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text="",
                        FontSize=12,
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                        HorizontalOptions=LayoutOptions.EndAndExpand
                    },
                }
            };
            #endregion

            // The countdown from insert comes first, above the card. insert converts ExpiredTime
            // and may throw, which stops this method before anything reaches the page.
            Main.Children.Add(insert(titleSponsor));
            // The card sits inside a ScrollView so its rows can scroll when they do not fit the
            // remaining height.
            Main.Children.Add(new ScrollView
            {
                Content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10),
                    Children =
                    {
                        #region 头部
                        new StackLayout
                        {
                            // Each sponsor row is a horizontal stack of three parts: a 60 by 60
                            // avatar, a FillAndExpand middle column that takes the free width, and
                            // an EndAndExpand column pushed to the right edge.
                            Orientation=StackOrientation.Horizontal,
                            Padding=new Thickness(0,6,0,4),
                            BackgroundColor=Color.White,
                            Children=
                            {
                                new ImageButton
                                {
                                    // The avatar source is a fixed local image. Only the name and
                                    // level in the middle column come from the reply.
                                    WidthRequest=60,
                                    HeightRequest=60,
                                    CornerRadius=8,
                                    Source="touxiang.png",
                                    Aspect=Aspect.AspectFit,
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                    Orientation=StackOrientation.Vertical,
                                    Children=
                                    {
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Horizontal,
                                            Spacing=0,
                                            Children=
                                            {
                                                new Label
                                                {
                                                    // SponsorName is taken straight from the reply's
                                                    // Data. The badge image and the "荣耀冠名" caption
                                                    // follow it in the same zero-spacing row.
                                                    Text=titleSponsor.Data.SponsorName,
                                                    TextColor=new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                    FontSize=16,
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                                new Image
                                                {
                                                    Margin=new Thickness(10,0,4,0),
                                                    Source="badgeIcon1.png",
                                                    HeightRequest=16,
                                                    WidthRequest=14,
                                                    VerticalOptions=LayoutOptions.End,
                                                    Aspect=Aspect.AspectFit,
                                                },
                                                new Label
                                                {
                                                    Text="荣耀冠名",
                                                    FontSize=14,
                                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation=StackOrientation.Horizontal,
                                            VerticalOptions=LayoutOptions.Center,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    Source="sexIcon.png",
                                                    Aspect=Aspect.AspectFit,
                                                    HeightRequest=14,
                                                },
                                                new AbsoluteLayout
                                                {
                                                    Children=
                                                    {
                                                        {
                                                            new Label
                                                            {
                                                                // VLevel is drawn in white inside a 14 by 14 box.
                                                                // With PositionProportional only x and y are
                                                                // proportional, as x = (layout width − 14) × 0.86.
                                                                // In a 100-wide layout the box therefore starts at
                                                                // (100 − 14) × 0.86 ≈ 74, while the width and height
                                                                // stay absolute.
                                                                Text=titleSponsor.Data.VLevel.ToString(),
                                                                TextColor=Color.White,
                                                                FontSize=12,
                                                            },
                                                            new Rectangle(0.86,0,14,14),
                                                            AbsoluteLayoutFlags.PositionProportional
                                                        }
                                                    },
                                                },
                                                new Button
                                                {
                                                    Text="V1",
                                                    HeightRequest=16,
                                                    Margin=new Thickness(0,0,10,0),
                                                    Padding=new Thickness(0),
                                                    WidthRequest=30,
                                                    VerticalOptions=LayoutOptions.EndAndExpand,
                                                    CornerRadius=8,
                                                    TextColor= Color.White,
                                                    FontSize=12,
                                                    BackgroundColor=Color.Red,
                                                },

                                            }
                                        }
                                    }
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.EndAndExpand,
                                    Children=
                                    {
                                        new Image
                                        {
                                            // In this first row the GuanIcon image and the "我要冠名"
                                            // caption are stacked vertically rather than overlaid,
                                            // and the caption has no gesture recognizer.
                                            HeightRequest=30,
                                            WidthRequest=80,
                                            Source="GuanIcon.png"
                                        },
                                        new Label
                                        {
                                            Text="我要冠名",
                                            TextColor=Color.White,
                                            FontSize=12,
                                            VerticalTextAlignment=TextAlignment.Center,
                                            HeightRequest=30,
                                        },
                                    }
                                },
                            }
                        },
                        #endregion
                        #region 冠名结束
                        new StackLayout
                        {
                            Orientation=StackOrientation.Horizontal,
                            Padding=new Thickness(0,6,0,4),
                            BackgroundColor=Color.White,
                            Children=
                            {
                                new ImageButton
                                {
                                    // The second row repeats the avatar, name, badge and level of
                                    // the first row from the same Data. It differs only in its
                                    // right-hand column.
                                    WidthRequest=60,
                                    HeightRequest=60,
                                    CornerRadius=8,
                                    Source="touxiang.png",
                                    Aspect=Aspect.AspectFit,
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                    Orientation=StackOrientation.Vertical,
                                    Children=
                                    {
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Horizontal,
                                            Spacing=0,
                                            Children=
                                            {
                                                new Label
                                                {
                                                    // The same SponsorName as in the first row. Both
                                                    // rows read one reply, so they always show identical
                                                    // names.
                                                    Text=titleSponsor.Data.SponsorName,
                                                    TextColor=new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                    FontSize=16,
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                                new Image
                                                {
                                                    Margin=new Thickness(10,0,4,0),
                                                    Source="badgeIcon1.png",
                                                    HeightRequest=16,
                                                    WidthRequest=14,
                                                    VerticalOptions=LayoutOptions.End,
                                                    Aspect=Aspect.AspectFit,
                                                },
                                                new Label
                                                {
                                                    Text="荣耀冠名",
                                                    FontSize=14,
                                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation=StackOrientation.Horizontal,
                                            VerticalOptions=LayoutOptions.Center,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    Source="sexIcon.png",
                                                    Aspect=Aspect.AspectFit,
                                                    HeightRequest=14,
                                                },
                                                new AbsoluteLayout
                                                {
                                                    Children=
                                                    {
                                                        {
                                                            new Label
                                                            {
                                                                // Same proportional 14 by 14 placement of VLevel as
                                                                // in the first row.
                                                                Text=titleSponsor.Data.VLevel.ToString(),
                                                                TextColor=Color.White,
                                                                FontSize=12,
                                                            },
                                                            new Rectangle(0.86,0,14,14),
                                                            AbsoluteLayoutFlags.PositionProportional
                                                        }
                                                    },
                                                },
                                                new Button
                                                {
                                                    Text="V1",
                                                    HeightRequest=16,
                                                    Margin=new Thickness(0,0,10,0),
                                                    Padding=new Thickness(0),
                                                    WidthRequest=30,
                                                    VerticalOptions=LayoutOptions.EndAndExpand,
                                                    CornerRadius=8,
                                                    TextColor= Color.White,
                                                    FontSize=12,
                                                    BackgroundColor=Color.Red,
                                                },

                                            }
                                        }
                                    }
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.EndAndExpand,
                                    Children=
                                    {
                                        new Image
                                        {
                                            // Here the caption is overlaid in an AbsoluteLayout at
                                            // x proportion 0.9 with an absolute size of 60 by 30.
                                            // Its position is (width − 60) × 0.9, so an 80-wide
                                            // layout gives (80 − 60) × 0.9 = 18.
                                            HeightRequest=30,
                                            WidthRequest=80,
                                            Source="GuanIcon.png"
                                        },
                                        new AbsoluteLayout
                                        {
                                            Children=
                                            {
                                                {
                                                    new Label
                                                    {
                                                        Text="续约冠名",
                                                        TextColor=Color.White,
                                                        FontSize=12,
                                                        VerticalTextAlignment=TextAlignment.Center,
                                                        HeightRequest=30,
                                                        GestureRecognizers =
                                                        {
                                                            new TapGestureRecognizer
                                                            {
                                                                // Only the label carries the recognizer, so a tap on
                                                                // the image around it does nothing. The command
                                                                // awaits Title_Renewal with the reply this layout
                                                                // was built from, which asks for confirmation before
                                                                // posting.
                                                                Command =new Command(async ()=>await Title_Renewal(titleSponsor))

                                                            },
                                                        },
                                                    },
                                                    new Rectangle(0.9,0,60,30),
                                                    AbsoluteLayoutFlags.PositionProportional
                                                }
                                            }
                                        }
                                    }
                                },
                            }
                        },
                        #endregion
                            mytitle,
                    },
                }
            });
            // Grey footer that expands to fill the remaining height. Its single row carries the
            // shared titles recognizer.
            Main.Children.Add(new StackLayout
            {
                BackgroundColor = new Color(0.95686274766922, 0.9647058844566345, 0.9803921580314636, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 4, 0, 0),
                Orientation = StackOrientation.Vertical,
                Children =
                    {
                        new StackLayout
                        {
                            // The recognizer sits on the row, so taps on either the caption or the
                            // "  >" arrow label reach Maketitle.
                            Orientation=StackOrientation.Horizontal,
                            GestureRecognizers = { titles },
                            Children=
                            {
                                new Label
                                {
                                    Text="查看冠名列表",
                                    Margin=new Thickness(10,0,0,0),
                                    FontSize=14,
                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                    VerticalTextAlignment=TextAlignment.Center,
                                    VerticalOptions=LayoutOptions.Center,
                                },
                                new Label
                                {
                                    Text="  >",
                                    FontSize=20,
                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                    VerticalTextAlignment=TextAlignment.Center,
                                    VerticalOptions=LayoutOptions.Center,
                                },
                            }
                        }
                    }
            });
            // The returned tree is new on each call. Nothing in it is kept in a field, so the next
            // Title_type rebuild simply discards it.
            return Main;
        }

        /// <summary>
        /// 打开冠名列表接口
        /// </summary>
        /// <returns></returns>
        async Task Maketitle(TitleSponsorModel titleSponsor)
        {
            // Fetches the sponsor list for info.Id and, on success, opens GuanImgPage. The body
            // carries the same keys as Title_type's except areaID and roomName.
            var client = new HttpClient();
            var dic = new Dictionary<string, string>();

            dic.Add("qId", UserModel.UserID);
            dic.Add("client", CrossSettings.Current.GetValueOrDefault("Client", "Android") ?? "");
            dic.Add("sessionID", UserModel.SessionID);
            dic.Add("userID", UserModel.UserId);
            dic.Add("roomID", info.Id);

            //请求字符串
            string content = JsonConvert.SerializeObject(dic);

            try
            {
                // Posted to a different optFlag on the same Voice.ashx handler that Title_type
                // uses.
                var source = await client.PostAsync(API.URL + "Voice.ashx?optFlag=anchorGetTitleSponsorList", new StringContent(content, Encoding.UTF8, "application/json"));

                var strContent2 = await source.Content.ReadAsStringAsync();

                TitleSponsorModel titleSponsorModel = JsonConvert.DeserializeObject<TitleSponsorModel>(strContent2);

                if (titleSponsorModel.Success)
                {
                    // PublicModel.ListPage is static state shared between pages. It is written
                    // before GuanImgPage is constructed on the next line, so that page sees this
                    // reply's Data if it reads the field when built.
                    PublicModel.ListPage = titleSponsorModel.Data;
                    // If Success is false or anything throws, including the navigation, the empty
                    // catch keeps the user on this page with no message.
                    await Navigation.PushAsync(new GuanImgPage(info));
                }
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region 续约冠名界面

        /// <summary>
        /// 续约冠名接口
        /// </summary>
        /// <returns></returns>
        async Task Renewal_Tapped()
        {
            // Posts status "1" with renewDays "30" to the OpenFansClub endpoint under
            // API.SourceURL. When the reply's lowercase success flag is set, it refreshes the page
            // through Title_type.
            var client = new HttpClient();
            var dic = new Dictionary<string, string>();

            dic.Add("client", CrossSettings.Current.GetValueOrDefault("Client", "Android") ?? "");
            dic.Add("appId", API.SourceSessinID);
            dic.Add("sessionID", UserModel.SessionID);
            dic.Add("userID", UserModel.UserId);
            dic.Add("liveid", info.Id);
            dic.Add("status", "1");
            dic.Add("renewDays", "30");

            //请求字符串
            string content = JsonConvert.SerializeObject(dic);

            try
            {
                // The action query value is part of the URL rather than the JSON body. The body
                // uses the same keys as ITitile_Tapped's, with different status and renewDays
                // values.
                var response = await client.PostAsync(API.SourceURL + "sponsor/OpenFansClub?action=wxauto", new StringContent(content, Encoding.UTF8, "application/json"));

                var strContent = await response.Content.ReadAsStringAsync();
                // A null or malformed reply throws at the check below or during deserialization.
                // The empty catch swallows it and leaves the view unchanged.
                fans_list fans_List = JsonConvert.DeserializeObject<fans_list>(strContent);

                if (fans_List.success)
                {
                    Title_type();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 续约冠名页面
        /// </summary>
        /// <param name="titleSponsor"></param>
        /// <returns></returns>
        StackLayout Renewal(TitleSponsorModel titleSponsor)
        {
            // Builds the status-2 layout. It uses the same local Main that hides the page field
            // and the same 22-unit gap below TopBar as Title.
            StackLayout Main = new StackLayout()
            {
                Margin = new Thickness(0, 22, 0, 0),
                Spacing = 0,
            };

            #region 头部

            // Footer recognizer wired to Maketitle with this reply, exactly as in Title.
            TapGestureRecognizer titles = new TapGestureRecognizer()
            {
                Command = new Command(async () => await Maketitle(titleSponsor)),
            };
            #endregion

            #region 我的冠名
            //我的冠名
            StackLayout mytitle = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        // Same vertical ID block as in Title, read from SponsorID and again placed
                        // last in the card.
                        Text="ID:",
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text=titleSponsor.Data.SponsorID.ToString(),
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text="",
                        FontSize=12,
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                        HorizontalOptions=LayoutOptions.EndAndExpand
                    },
                }
            };
            #endregion
            // The insert countdown goes above the card here too, so an unconvertible ExpiredTime
            // aborts this build and ends in Title_type's catch.
            Main.Children.Add(insert(titleSponsor));
            // The card holds the same two sponsor rows as Title's. The one difference is the
            // 1-unit BoxView placed between them.
            Main.Children.Add(new ScrollView
            {
                Content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10),
                    Children =
                    {
                        #region 头部
                        new StackLayout
                        {
                            Orientation=StackOrientation.Horizontal,
                            Padding=new Thickness(0,6,0,4),
                            BackgroundColor=Color.White,
                            Children=
                            {
                                new ImageButton
                                {
                                    // First row, identical to Title's first row: fixed avatar,
                                    // then name and level from Data.
                                    WidthRequest=60,
                                    HeightRequest=60,
                                    CornerRadius=8,
                                    Source="touxiang.png",
                                    Aspect=Aspect.AspectFit,
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                    Orientation=StackOrientation.Vertical,
                                    Children=
                                    {
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Horizontal,
                                            Spacing=0,
                                            Children=
                                            {
                                                new Label
                                                {
                                                    Text=titleSponsor.Data.SponsorName,
                                                    TextColor=new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                    FontSize=16,
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                                new Image
                                                {
                                                    Margin=new Thickness(10,0,4,0),
                                                    Source="badgeIcon1.png",
                                                    HeightRequest=16,
                                                    WidthRequest=14,
                                                    VerticalOptions=LayoutOptions.End,
                                                    Aspect=Aspect.AspectFit,
                                                },
                                                new Label
                                                {
                                                    Text="荣耀冠名",
                                                    FontSize=14,
                                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation=StackOrientation.Horizontal,
                                            VerticalOptions=LayoutOptions.Center,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    Source="sexIcon.png",
                                                    Aspect=Aspect.AspectFit,
                                                    HeightRequest=14,
                                                },
                                                new AbsoluteLayout
                                                {
                                                    Children=
                                                    {
                                                        {
                                                            new Label
                                                            {
                                                                // VLevel uses the same 14 by 14 box at x proportion
                                                                // 0.86 as the other rows.
                                                                Text=titleSponsor.Data.VLevel.ToString(),
                                                                TextColor=Color.White,
                                                                FontSize=12,
                                                            },
                                                            new Rectangle(0.86,0,14,14),
                                                            AbsoluteLayoutFlags.PositionProportional
                                                        }
                                                    },
                                                },
                                                new Button
                                                {
                                                    Text="V1",
                                                    HeightRequest=16,
                                                    Margin=new Thickness(0,0,10,0),
                                                    Padding=new Thickness(0),
                                                    WidthRequest=30,
                                                    VerticalOptions=LayoutOptions.EndAndExpand,
                                                    CornerRadius=8,
                                                    TextColor= Color.White,
                                                    FontSize=12,
                                                    BackgroundColor=Color.Red,
                                                },

                                            }
                                        }
                                    }
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.EndAndExpand,
                                    Children=
                                    {
                                        new Image
                                        {
                                            // As in Title, this caption is stacked under the image
                                            // and has no recognizer.
                                            HeightRequest=30,
                                            WidthRequest=80,
                                            Source="GuanIcon.png"
                                        },
                                        new Label
                                        {
                                            Text="我要冠名",
                                            TextColor=Color.White,
                                            FontSize=12,
                                            VerticalTextAlignment=TextAlignment.Center,
                                            HeightRequest=30,
                                        },
                                    }
                                },
                            }
                        },
                        #endregion
                            new BoxView
                            {
                                HeightRequest=1,
                                BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                            },
                        #region 冠名结束
                        new StackLayout
                        {
                            Orientation=StackOrientation.Horizontal,
                            Padding=new Thickness(0,6,0,4),
                            BackgroundColor=Color.White,
                            Children=
                            {
                                new ImageButton
                                {
                                    // Second row after the divider. Its right-hand caption is the
                                    // tappable one.
                                    WidthRequest=60,
                                    HeightRequest=60,
                                    CornerRadius=8,
                                    Source="touxiang.png",
                                    Aspect=Aspect.AspectFit,
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                    Orientation=StackOrientation.Vertical,
                                    Children=
                                    {
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Horizontal,
                                            Spacing=0,
                                            Children=
                                            {
                                                new Label
                                                {
                                                    // Reads the same SponsorName again, so both rows
                                                    // show the one sponsor from this reply.
                                                    Text=titleSponsor.Data.SponsorName,
                                                    TextColor=new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                    FontSize=16,
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                                new Image
                                                {
                                                    Margin=new Thickness(10,0,4,0),
                                                    Source="badgeIcon1.png",
                                                    HeightRequest=16,
                                                    WidthRequest=14,
                                                    VerticalOptions=LayoutOptions.End,
                                                    Aspect=Aspect.AspectFit,
                                                },
                                                new Label
                                                {
                                                    Text="荣耀冠名",
                                                    FontSize=14,
                                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                                    VerticalTextAlignment=TextAlignment.End,
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation=StackOrientation.Horizontal,
                                            VerticalOptions=LayoutOptions.Center,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    Source="sexIcon.png",
                                                    Aspect=Aspect.AspectFit,
                                                    HeightRequest=14,
                                                },
                                                new AbsoluteLayout
                                                {
                                                    Children=
                                                    {
                                                        {
                                                            new Label
                                                            {
                                                                Text=titleSponsor.Data.VLevel.ToString(),
                                                                TextColor=Color.White,
                                                                FontSize=12,
                                                            },
                                                            new Rectangle(0.86,0,14,14),
                                                            AbsoluteLayoutFlags.PositionProportional
                                                        }
                                                    },
                                                },
                                                new Button
                                                {
                                                    Text="V1",
                                                    HeightRequest=16,
                                                    Margin=new Thickness(0,0,10,0),
                                                    Padding=new Thickness(0),
                                                    WidthRequest=30,
                                                    VerticalOptions=LayoutOptions.EndAndExpand,
                                                    CornerRadius=8,
                                                    TextColor= Color.White,
                                                    FontSize=12,
                                                    BackgroundColor=Color.Red,
                                                },

                                            }
                                        }
                                    }
                                },
                                new StackLayout
                                {
                                    HorizontalOptions=LayoutOptions.EndAndExpand,
                                    Children=
                                    {
                                        new Image
                                        {
                                            HeightRequest=30,
                                            WidthRequest=80,
                                            Source="GuanIcon.png"
                                        },
                                        new AbsoluteLayout
                                        {
                                            Children=
                                            {
                                                {
                                                    new Label
                                                    {
                                                        // The caption sits at x proportion 0.9 with a size
                                                        // of 60 by 30, placed over the GuanIcon image area.
                                                        Text="续约冠名",
                                                        TextColor=Color.White,
                                                        FontSize=12,
                                                        VerticalTextAlignment=TextAlignment.Center,
                                                        HeightRequest=30,
                                                        GestureRecognizers =
                                                        {
                                                            new TapGestureRecognizer
                                                            {
                                                                // The tap runs Title_Renewal with this build's
                                                                // reply. The sponsor id it sends is therefore the
                                                                // one current when this layout was created.
                                                                Command =new Command(async ()=>await Title_Renewal(titleSponsor))

                                                            },
                                                        },
                                                    },
                                                    new Rectangle(0.9,0,60,30),
                                                    AbsoluteLayoutFlags.PositionProportional
                                                }
                                            }
                                        }
                                    }
                                },
                            }
                        },
                        #endregion
                            mytitle,
                    },
                }
            });
            // Grey footer, identical to Title's, that fills the remaining height and holds the
            // titles row.
            Main.Children.Add(new StackLayout
            {
                BackgroundColor = new Color(0.95686274766922, 0.9647058844566345, 0.9803921580314636, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 4, 0, 0),
                Orientation = StackOrientation.Vertical,
                Children =
                    {
                        new StackLayout
                        {
                            Orientation=StackOrientation.Horizontal,
                            GestureRecognizers = { titles },
                            Children=
                            {
                                new Label
                                {
                                    // The caption and the arrow share the row's recognizer, so
                                    // neither needs its own.
                                    Text="查看冠名列表",
                                    Margin=new Thickness(10,0,0,0),
                                    FontSize=14,
                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                    VerticalTextAlignment=TextAlignment.Center,
                                    VerticalOptions=LayoutOptions.Center,
                                },
                                new Label
                                {
                                    Text="  >",
                                    FontSize=20,
                                    TextColor=(Color)Application.Current.Resources["MainColor"],
                                    VerticalTextAlignment=TextAlignment.Center,
                                    VerticalOptions=LayoutOptions.Center,
                                },
                            }
                        }
                    }
            });
            // The returned tree is detached. Title_type adds it to the page after re-adding
            // TopBar.
            return Main;
        }

        /// <summary>
        /// 续约冠名打开
        /// </summary>
        /// <returns></returns>
        async Task Title_Renewal(TitleSponsorModel titleSponsor)
        {
            // DisplayAlert with two buttons returns true only when "确定" is chosen. Choosing "取消"
            // returns false, and then no request is sent.
            bool state = await DisplayAlert("提示", "是否支付享受新钻石镶嵌 ", "确定", "取消");
            if (state)
            {
                var client = new HttpClient();
                var dic = new Dictionary<string, string>();

                dic.Add("client", CrossSettings.Current.GetValueOrDefault("Client", "Android") ?? "");
                dic.Add("sessionID", UserModel.SessionID);
                dic.Add("userID", UserModel.UserId);
                // sponsorid comes from the reply the layout was built with, not from a fresh
                // fetch. A tap on a layout shown for a while sends the id it was built with.
                dic.Add("sponsorid", titleSponsor.Data.SponsorID.ToString());
                // sponsorChargeType and isanonymous are sent as the fixed strings "1" and "0".
                // Nothing on this page changes them.
                dic.Add("sponsorChargeType", "1");
                dic.Add("isanonymous", "0");
                dic.Add("roomID", info.Id);

                //请求字符串
                string content = JsonConvert.SerializeObject(dic);

                try
                {
                    // Posted to the anchorRenewSponsor flag on the same Voice.ashx handler that
                    // Title_type uses.
                    var response = await client.PostAsync(API.URL + "Voice.ashx?optFlag=anchorRenewSponsor", new StringContent(content, Encoding.UTF8, "application/json"));

                    var strContent = await response.Content.ReadAsStringAsync();
                    TitleSponsorModel titleSponsorModel = JsonConvert.DeserializeObject<TitleSponsorModel>(strContent);

                    // On success the page rebuilds through Title_type, which shows the new status
                    // from a fresh reply.
                    if (titleSponsorModel.Success)
                    {
                        Title_type();
                    }
                    else
                    {
                        var toast = Helper.GetToast();
                        // On failure the server's Msg is shown in a long toast. An exception, by
                        // contrast, is swallowed by the empty catch with no message, unlike in
                        // Title_type.
                        toast.ShowLongMessage(titleSponsorModel.Msg);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region 首次冠名
        /// <summary>
        /// 首次冠名页面
        /// </summary>
        /// <returns></returns>
        StackLayout FirstRenewal()
        {
            // Builds the status-1 layout. None of it depends on server data, so it looks the same
            // for every room. The 22-unit gap below TopBar sits on this outer stack.
            StackLayout main = new StackLayout()
            {
                Margin = new Thickness(0, 22, 0, 0),
                Spacing = 0
            };
            // Header line with the badge and the "荣耀冠名" caption, added above the ScrollView so it
            // does not scroll.
            StackLayout Top = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        Source="badgeIcon1.png",
                        WidthRequest=14,
                        HeightRequest=16,
                        VerticalOptions=LayoutOptions.Center,
                        Aspect=Aspect.AspectFit,
                        Margin=new Thickness(10,0,4,0),
                    },
                    new Label
                    {
                        Text="荣耀冠名",
                        FontSize=14,
                        VerticalTextAlignment=TextAlignment.Center,
                        TextColor=(Color)Application.Current.Resources["MainColor"],
                    },
                }
            };

            // Inside this method the local Title hides both the Title method and the page's Title
            // property.
            StackLayout Title = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                BackgroundColor = Color.White,
                Children =
                                    {
                                        new ImageButton
                                        {
                                            // Row with a fixed avatar and the "我要冠名" caption
                                            // stacked under the GuanIcon image. Nothing in this
                                            // row responds to taps.
                                            HeightRequest=60,
                                            WidthRequest=60,
                                            CornerRadius=8,
                                            Source="touxiang.png",
                                            Aspect=Aspect.AspectFit,
                                        },
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Vertical,
                                            Children=
                                            {
                                                new StackLayout
                                                {
                                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                                    Orientation=StackOrientation.Horizontal,
                                                    Spacing=0,
                                                    Children=
                                                    {
                                                        new Label
                                                        {
                                                            Text="荣耀冠名",
                                                            FontSize=14,
                                                            TextColor=(Color)Application.Current.Resources["MainColor"],
                                                            VerticalTextAlignment=TextAlignment.End,
                                                        },
                                                    }
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.EndAndExpand,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    HeightRequest=30,
                                                    WidthRequest=80,
                                                    Source="GuanIcon.png"
                                                },
                                                new Label
                                                {
                                                    Text="我要冠名",
                                                    TextColor=Color.White,
                                                    FontSize=12,
                                                    VerticalTextAlignment=TextAlignment.Center,
                                                    HeightRequest=30,
                                                },
                                            }
                                        },
                                    }
            };
            //我的冠名
            StackLayout mytitle = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        // In this ID block both the caption and the value are fixed text, with
                        // "我要匿名" on the third line. None of it is read from a reply.
                        Text="ID:",
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text="123456",
                        FontSize=12,
                        TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                    },
                    new Label
                    {
                        Text="我要匿名",
                        FontSize=12,
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                        VerticalTextAlignment=TextAlignment.Center,
                        HorizontalOptions=LayoutOptions.EndAndExpand
                    },
                }
            };
            #region 开始冠名

            // Second row, whose overlaid "开始冠名" caption is the only tappable element in this
            // layout.
            StackLayout TopTitle = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                BackgroundColor = Color.White,
                Children =
                                    {
                                        new ImageButton
                                        {
                                            HeightRequest=60,
                                            WidthRequest=60,
                                            CornerRadius=8,
                                            Source="touxiang.png",
                                            Aspect=Aspect.AspectFit,
                                        },
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Orientation=StackOrientation.Vertical,
                                            Children=
                                            {
                                                new StackLayout
                                                {
                                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                                    Orientation=StackOrientation.Horizontal,
                                                    Spacing=0,
                                                    Children=
                                                    {
                                                        new Label
                                                        {
                                                            Text="荣耀冠名",
                                                            FontSize=14,
                                                            TextColor=(Color)Application.Current.Resources["MainColor"],
                                                            VerticalTextAlignment=TextAlignment.End,
                                                        },
                                                    }
                                                },
                                            }
                                        },
                                        new StackLayout
                                        {
                                            HorizontalOptions=LayoutOptions.EndAndExpand,
                                            Children=
                                            {
                                                new Image
                                                {
                                                    HeightRequest=30,
                                                    WidthRequest=80,
                                                    Source="GuanIcon.png"
                                                },
                                                new AbsoluteLayout
                                                {
                                                    Children=
                                                    {
                                                        {
                                                            new Label
                                                            {
                                                                Text="开始冠名",
                                                                TextColor=Color.White,
                                                                FontSize=12,
                                                                VerticalTextAlignment=TextAlignment.Center,
                                                                HeightRequest=30,
                                                                GestureRecognizers =
                                                                {
                                                                    new TapGestureRecognizer
                                                                    {
                                                                        // The tap runs StartTitle through a Command.
                                                                        // FirstRenewal passes it no reply data and no
                                                                        // reference to the Entry below.
                                                                        Command = new Command(async () => await StartTitle()),
                                                                    },
                                                                },
                                                            },
                                                            new Rectangle(0.9,0,60,30),
                                                            AbsoluteLayoutFlags.PositionProportional
                                                        }
                                                    }
                                                }
                                            }
                                        },
                                    }
            };

            // The Entry is created inline and no field or variable keeps it, so no other method of
            // this page can read what the user types.
            StackLayout enter = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Entry
                    {
                        // The grey text and background are explicit RGBA values in the 0 to 1
                        // range, with alpha 1 for full opacity.
                        Text="冠名名称...",
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                        Margin=new Thickness(10,0,10,0),
                        BackgroundColor=new Color(0.95686274766922, 0.9647058844566345, 0.9803921580314636, 1),
                        Keyboard=Keyboard.Plain,
                        HeightRequest=38,
                    }
                }
            };

            // Tick icon followed by a one-line note. The ImageButton has no Clicked handler.
            StackLayout renewalTips = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children =
                {
                    new ImageButton {
                        Source="RightTick.png",
                        Aspect=Aspect.AspectFit,
                        HeightRequest=16,
                        WidthRequest=16,
                        Margin=new Thickness(10,0,10,0),
                    },
                    new Label
                    {
                        Text="续约不改变有效期，且会为你自动续费成为VIP",
                        FontSize=12,
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                    }
                }
            };

            // The "#" label on the right is fixed text and nothing updates it.
            StackLayout lengthTips = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text="名称长度在限制内的话才会亮"  ,
                        FontSize=12  ,
                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                    },
                    new Label
                    {
                        Text="#",
                        FontSize=12  ,
                        TextColor=(Color)Application.Current.Resources["MainColor"],
                        HorizontalOptions=LayoutOptions.EndAndExpand,
                        Margin=new Thickness(0,0,10,0),
                    },
                }
            };
            #endregion
            // Top is added before the ScrollView so it stays in place while the card scrolls.
            main.Children.Add(Top);
            // The card holds the Title row, then a block with 10-unit vertical margins (dividers,
            // TopTitle, mytitle, the duration line, the Entry, two tips and a 20-unit white
            // spacer), then the rules block.
            main.Children.Add(new ScrollView
            {
                Content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10),
                    Children =
                    {
                            Title,
                            new StackLayout
                            {
                                Children =
                                {
                                    new BoxView
                                    {
                                        // 1-unit BoxViews serve as separators between the parts of
                                        // the block.
                                        HeightRequest=1,
                                        BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                                    },
                                    TopTitle,
                                    new BoxView
                                    {
                                        HeightRequest=1,
                                        BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                                    },
                                    mytitle,
                                    new BoxView
                                    {
                                        HeightRequest=1,
                                        BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                                    },
                                    new StackLayout
                                    {
                                        Orientation =StackOrientation.Vertical,
                                        Children=
                                        {
                                            new StackLayout
                                            {
                                                Orientation=StackOrientation.Horizontal,
                                                Spacing=0,
                                                VerticalOptions=LayoutOptions.CenterAndExpand,
                                                Children=
                                                {
                                                    new Label
                                                    {
                                                        // The duration line is fixed text followed by a tick
                                                        // image. Nothing on this page sets a different
                                                        // duration.
                                                        Text="冠名时长：",
                                                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                                                        FontSize=12,
                                                        VerticalTextAlignment=TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text="有效期：30天",
                                                        TextColor=new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                                                        FontSize=12,
                                                       VerticalTextAlignment=TextAlignment.Center,
                                                    },
                                                    new Image
                                                    {
                                                        Source="RightTick.png",
                                                        Aspect=Aspect.AspectFit,
                                                        HeightRequest=16,
                                                        WidthRequest=16,
                                                        Margin=new Thickness(10,0,10,0),
                                                    },
                                                }
                                            },
                                            enter,
                                            renewalTips,
                                            lengthTips,
                                            new BoxView
                                            {
                                                HeightRequest=20,
                                                BackgroundColor=Color.White,
                                            },
                                        }
                                    },
                                },
                                Margin=new Thickness(0,10,0,10)
                            },


                        new StackLayout
                            {
                                Children=
                                {
                                    new BoxView
                                    {
                                        // The rules block opens with its own dividers around a
                                        // caption, then one rule line.
                                        HeightRequest=1,
                                        BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                                    },
                                    new Label
                                    {
                                        Text="荣耀冠名"  ,
                                        TextColor= (Color)Application.Current.Resources["MainColor"],
                                        FontSize=14,
                                        VerticalTextAlignment=TextAlignment.Center,
                                        Margin=new Thickness(10,0,0,0),
                                    },
                                    new BoxView
                                    {
                                        HeightRequest=1,
                                        BackgroundColor=new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1)
                                    },
                                    new StackLayout
                                    {
                                        Orientation=StackOrientation.Horizontal,
                                        Margin=new Thickness(10),
                                        Children=
                                        {
                                            new Label
                                            {
                                                Text="1.审核一旦通过，无法修改冠名。" ,
                                                FontSize=14 ,
                                                TextColor=(Color)Application.Current.Resources["MainColor"]
                                            },
                                        }
                                    },
                                }
                            }
                        }
                },
            });
            // Returned detached. Title_type adds it after TopBar.
            return main;
        }
        #endregion

        #region//暂无冠名界面
        /// <summary>
        /// Builds the status-0 layout from fixed explanatory text. No element here has a gesture
        /// recognizer or a handler, including the labels styled in MainColor.
        /// </summary>
        StackLayout Transactionprompt()
        {
            // main has no margin of its own. The 22-unit gap below TopBar is carried by Top,
            // whereas FirstRenewal puts it on its outer stack.
            StackLayout main = new StackLayout();
            StackLayout Top = new StackLayout()
            {
                Margin = new Thickness(0, 22, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        Source="badgeIcon1.png",
                        WidthRequest=14,
                        HeightRequest=16,
                        VerticalOptions=LayoutOptions.Center,
                        Aspect=Aspect.AspectFit,
                        Margin=new Thickness(10,0,4,0),
                    },
                    new Label
                    {
                        Text="荣耀冠名",
                        FontSize=14,
                        VerticalTextAlignment=TextAlignment.Center,
                        TextColor=(Color)Application.Current.Resources["MainColor"],
                    },
                }
            };

            // With CenterAndExpand this block claims the height left in main and is centred within
            // it.
            StackLayout Title = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                // The heading's margins of 20 on the left and right and 50 on top
                                // set it apart from Top.
                                Text="您暂时未获得冠名资格。",
                                FontSize=21,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                                Margin=new Thickness(20,50,20,0)
                            },
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Children=
                        {

                            new Label
                            {
                                // Each line of the explanation is its own horizontal stack, so the
                                // line breaks are fixed by the code and not by wrapping. Text in
                                // MainColor sits beside the plain text on some lines.
                                Text="1.自己成为盛世主播",
                                Margin=new Thickness(20,45,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            },

                            new Label
                            {
                                Text="立即成为( > ) ",
                                TextColor=(Color)Application.Current.Resources["MainColor"],
                                FontSize=12,
                                Margin=new Thickness(10,45,0,0),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                // Continues the numbered list with the same 20-unit left margin as
                                // the other lines.
                                Text="2，联系财务可获得冠名资格",
                                Margin=new Thickness(20,0,20,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Children=
                        {
                            new Label
                            {
                                Text="3，和客服人员私聊（",

                                Margin=new Thickness(20,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            },
                            new Label
                            {
                                Text="立即私聊",
                                FontSize=12,
                                TextColor=(Color)Application.Current.Resources["MainColor"],
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                Text="）官方活动开启时（活动时间12月31日',",
                                Margin=new Thickness(5,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                Text="1月30日24：00结束）'奉献盛世'活动参与，",
                                Margin=new Thickness(20,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                Text="凡单场直播冲击总盛世第1且未获得指定区域冠",
                                Margin=new Thickness(20,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                Text="名的主播可免费获得以上5种（各30天）荣耀冠",
                                Margin=new Thickness(20,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            new Label
                            {
                                Text="名资格。关于冠名产",
                                Margin=new Thickness(20,0,0,0),
                                FontSize=14,
                                TextColor=new Color(0.19215686619281769, 0.19215686619281769, 0.2313725501298904, 1),
                            },
                            new Label
                            {
                                Text="如何获品详情：  ",
                                FontSize=12,
                                TextColor=(Color)Application.Current.Resources["MainColor"],
                            }
                        }
                    },

                }
            };

            // Only two children are added: the header and the centred text block.
            main.Children.Add(Top);
            main.Children.Add(Title);
            return main;
        }
        #endregion

        #region 逻辑


        /// <summary>
        /// Returns a one-line countdown. span.Days is the whole-day part truncated toward zero. An
        /// ExpiredTime 2 days 20 hours ahead shows 2, while one 1 day 6 hours in the past gives −1,
        /// so the text then shows a negative count.
        /// </summary>
        StackLayout insert(TitleSponsorModel titleSponsor)
        {
            StackLayout stackLayout = new StackLayout();
            // DateTime.Now is local time. Subtracting DateTime values ignores their Kind, so both
            // are compared as plain clock values.
            DateTime time = DateTime.Now;
            // Convert.ToDateTime parses with the current culture. A value it cannot convert
            // throws, which ends Title_type in its catch because Title and Renewal call this
            // method inside that try.
            DateTime dateTime = Convert.ToDateTime(titleSponsor.Data.ExpiredTime);
            var span = dateTime - time;

            // The 66-unit left margin is the same offset the placeholder rows in
            // InitializeComponent use for their countdown. There it equals the 60-unit avatar plus
            // the default StackLayout spacing of 6.
            stackLayout.Children.Add(new StackLayout
            {
                Margin = new Thickness(66, 0, 0, 0),
                Children =
                {
                        new Label
                        {
                            // The day count is joined into fixed text. A 0 means the expiry is
                            // less than one full day away, on either side.
                            Text="距离冠名结束还有："+span.Days.ToString()+"天",
                            FontSize=12,
                            TextColor=new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                            VerticalTextAlignment=TextAlignment.Center,
                        },
                }
            });
            // The wrapper stack holds just this one line. Title and Renewal each add it as their
            // first child.
            return stackLayout;
        }
        #endregion

        #region 界面

        /// <summary>
        /// Builds the whole first view in code and sets it as Content. TopBar starts hidden,
        /// holding the back button in column 0 and the caption in column 1. Its star widths of 1, 5
        /// and 1 split a 350-wide bar into 50, 250 and 50. fansDel has three fixed-text sections
        /// separated by 1-unit dividers, and only the second section's button gets titleTapped,
        /// which runs ITitile_Tapped. Main holds TopBar and then a stack containing the scrolling
        /// fansDel card and a "没有更多了" label. Safe-area use on iOS keeps this content clear of the
        /// system areas.
        /// </summary>
        void InitializeComponent()
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

            TopbarBack = new ImageButton
            {
                Margin = new Thickness(6, 0, 0, 0),
                Source = "backIcon2.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = new Color(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            TopbarBack.Clicked += TopBarBack;

            TopBarTitle = new Label
            {
                Text = "我的冠名",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
            };

            TopBar = new Grid
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(60) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                Children =
                {
                    { TopbarBack, 0, 0 },
                    { TopBarTitle, 1, 0 },
                }
            };

            TapGestureRecognizer titleTapped = new TapGestureRecognizer();
            titleTapped.Tapped += ITitile_Tapped;

            fansDel = new StackLayout
            {
                IsVisible = true,
                Children =
                {
                    #region 冠名中
                    new StackLayout
                    {
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(0, 6, 0, 4),
                                BackgroundColor = Color.White,
                                Children =
                                {
                                    new ImageButton
                                    {
                                        WidthRequest = 60,
                                        HeightRequest = 60,
                                        CornerRadius = 8,
                                        Source = "touxiang.png",
                                        Aspect = Aspect.AspectFit,
                                    },
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                                        Children =
                                                        {
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                Spacing = 0,
                                                                Children =
                                                                {
                                                                    new Label
                                                                    {
                                                                        Text = "小酒窝",
                                                                        TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                                        FontSize = 16,
                                                                    },
                                                                    new Image
                                                                    {
                                                                        Margin = new Thickness(10, 0, 4, 0),
                                                                        Source = "badgeIcon1.png",
                                                                        HeightRequest = 16,
                                                                        WidthRequest = 14,
                                                                        VerticalOptions = LayoutOptions.End,
                                                                        Aspect = Aspect.AspectFit,
                                                                    },
                                                                    new Label
                                                                    {
                                                                        Text = "荣耀冠名",
                                                                        FontSize = 14,
                                                                        TextColor = (Color)Application.Current.Resources["MainColor"],
                                                                        VerticalTextAlignment = TextAlignment.End,
                                                                    },
                                                                }
                                                            },
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                VerticalOptions = LayoutOptions.Center,
                                                                Children =
                                                                {
                                                                    new AbsoluteLayout
                                                                    {
                                                                        Children =
                                                                        {
                                                                            new Image
                                                                            {
                                                                                Source = "sexIcon.png",
                                                                                Aspect = Aspect.AspectFit,
                                                                                HeightRequest = 14,
                                                                            },
                                                                            {
                                                                                new Label
                                                                                {
                                                                                    FontSize = 12,
                                                                                    TextColor = Color.White,
                                                                                    Text = "21",
                                                                                },
                                                                                new Rectangle(0.86, 0, 14, 14),
                                                                                AbsoluteLayoutFlags.PositionProportional
                                                                            }
                                                                        }
                                                                    },
                                                                    new Button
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
                                                                        BackgroundColor = Color.Red,
                                                                    },
                                                                }
                                                            },
                                                        }
                                                    },
                                                    new AbsoluteLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                        Children =
                                                        {
                                                            new Image
                                                            {
                                                                HeightRequest = 30,
                                                                WidthRequest = 80,
                                                                Source = "GuanIcon.png",
                                                            },
                                                            {
                                                                new Label
                                                                {
                                                                    Text = "我要冠名",
                                                                    FontSize = 12,
                                                                    TextColor = Color.White,
                                                                    VerticalTextAlignment = TextAlignment.Center,
                                                                    HeightRequest = 30,
                                                                },
                                                                new Rectangle(0.9, 0, 60, 30),
                                                                AbsoluteLayoutFlags.PositionProportional
                                                            }
                                                        }
                                                    },
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        Text = "ID:",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "123456",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "我要匿名",
                                                        TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    },
                                                }
                                            },
                                        }
                                    },
                                }
                            },
                            new Label
                            {
                                Text = "距离冠名结束还有：30天",
                                Margin = new Thickness(66, 0, 0, 0),
                                TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                FontSize = 12,
                                VerticalTextAlignment = TextAlignment.Center,
                            },
                        }
                    },
                    #endregion
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1),
                    },
                    #region 冠名结束
                    new StackLayout
                    {
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(0, 6, 0, 4),
                                BackgroundColor = Color.White,
                                Children =
                                {
                                    new ImageButton
                                    {
                                        WidthRequest = 60,
                                        HeightRequest = 60,
                                        CornerRadius = 8,
                                        Source = "touxiang.png",
                                        Aspect = Aspect.AspectFit,
                                    },
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                                        Children =
                                                        {
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                Spacing = 0,
                                                                Children =
                                                                {
                                                                    new Label
                                                                    {
                                                                        Text = "小酒窝",
                                                                        TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                                        FontSize = 16,
                                                                    },
                                                                    new Image
                                                                    {
                                                                        Margin = new Thickness(10, 0, 4, 0),
                                                                        Source = "badgeIcon1.png",
                                                                        HeightRequest = 16,
                                                                        WidthRequest = 14,
                                                                        VerticalOptions = LayoutOptions.End,
                                                                        Aspect = Aspect.AspectFit,
                                                                    },
                                                                    new Label
                                                                    {
                                                                        Text = "荣耀冠名",
                                                                        FontSize = 14,
                                                                        TextColor = (Color)Application.Current.Resources["MainColor"],
                                                                        VerticalTextAlignment = TextAlignment.End,
                                                                    },
                                                                }
                                                            },
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                VerticalOptions = LayoutOptions.Center,
                                                                Children =
                                                                {
                                                                    new AbsoluteLayout
                                                                    {
                                                                        Children =
                                                                        {
                                                                            new Image
                                                                            {
                                                                                Source = "sexIcon.png",
                                                                                Aspect = Aspect.AspectFit,
                                                                                HeightRequest = 14,
                                                                            },
                                                                            {
                                                                                new Label
                                                                                {
                                                                                    FontSize = 12,
                                                                                    TextColor = Color.White,
                                                                                    Text = "21",
                                                                                },
                                                                                new Rectangle(0.86, 0, 14, 14),
                                                                                AbsoluteLayoutFlags.PositionProportional
                                                                            }
                                                                        }
                                                                    },
                                                                    new Button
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
                                                                        BackgroundColor = Color.Red,
                                                                    },
                                                                }
                                                            },
                                                        }
                                                    },
                                                    new AbsoluteLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                        GestureRecognizers = { titleTapped },
                                                        Children =
                                                        {
                                                            new Image
                                                            {
                                                                HeightRequest = 30,
                                                                WidthRequest = 80,
                                                                Source = "labelIcon.png",
                                                            },
                                                            {
                                                                new Label
                                                                {
                                                                    Text = "我要冠名",
                                                                    FontSize = 12,
                                                                    TextColor = Color.White,
                                                                    VerticalTextAlignment = TextAlignment.Center,
                                                                    HeightRequest = 30,
                                                                },
                                                                new Rectangle(0.9, 0, 60, 30),
                                                                AbsoluteLayoutFlags.PositionProportional
                                                            }
                                                        }
                                                    },
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        Text = "ID:",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "123456",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "",
                                                        TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    },
                                                }
                                            },
                                        }
                                    },
                                }
                            },
                            new Label
                            {
                                Text = "您的冠名已经结束",
                                Margin = new Thickness(66, 0, 0, 0),
                                TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                FontSize = 12,
                                VerticalTextAlignment = TextAlignment.Center,
                            },
                        }
                    },
                    #endregion
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = new Color(0.9058823585510254, 0.9176470637321472, 0.9411764740943909, 1),
                    },
                    #region 续约冠名
                    new StackLayout
                    {
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(0, 6, 0, 4),
                                BackgroundColor = Color.White,
                                Children =
                                {
                                    new ImageButton
                                    {
                                        WidthRequest = 60,
                                        HeightRequest = 60,
                                        CornerRadius = 8,
                                        Source = "touxiang.png",
                                        Aspect = Aspect.AspectFit,
                                    },
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Children =
                                                {
                                                    new StackLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                                        Children =
                                                        {
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                Spacing = 0,
                                                                Children =
                                                                {
                                                                    new Label
                                                                    {
                                                                        Text = "小酒窝",
                                                                        TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1),
                                                                        FontSize = 16,
                                                                    },
                                                                    new Image
                                                                    {
                                                                        Margin = new Thickness(10, 0, 4, 0),
                                                                        Source = "badgeIcon1.png",
                                                                        HeightRequest = 16,
                                                                        WidthRequest = 14,
                                                                        VerticalOptions = LayoutOptions.End,
                                                                        Aspect = Aspect.AspectFit,
                                                                    },
                                                                    new Label
                                                                    {
                                                                        Text = "荣耀冠名",
                                                                        FontSize = 14,
                                                                        TextColor = (Color)Application.Current.Resources["MainColor"],
                                                                        VerticalTextAlignment = TextAlignment.End,
                                                                    },
                                                                }
                                                            },
                                                            new StackLayout
                                                            {
                                                                Orientation = StackOrientation.Horizontal,
                                                                VerticalOptions = LayoutOptions.Center,
                                                                Children =
                                                                {
                                                                    new AbsoluteLayout
                                                                    {
                                                                        Children =
                                                                        {
                                                                            new Image
                                                                            {
                                                                                Source = "sexIcon.png",
                                                                                Aspect = Aspect.AspectFit,
                                                                                HeightRequest = 14,
                                                                            },
                                                                            {
                                                                                new Label
                                                                                {
                                                                                    FontSize = 12,
                                                                                    TextColor = Color.White,
                                                                                    Text = "21",
                                                                                },
                                                                                new Rectangle(0.86, 0, 14, 14),
                                                                                AbsoluteLayoutFlags.PositionProportional
                                                                            }
                                                                        }
                                                                    },
                                                                    new Button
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
                                                                        BackgroundColor = Color.Red,
                                                                    },
                                                                }
                                                            },
                                                        }
                                                    },
                                                    new AbsoluteLayout
                                                    {
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                        Children =
                                                        {
                                                            new Image
                                                            {
                                                                HeightRequest = 30,
                                                                WidthRequest = 80,
                                                                Source = "GuanIcon.png",
                                                            },
                                                            {
                                                                new Label
                                                                {
                                                                    Text = "续约冠名",
                                                                    FontSize = 12,
                                                                    TextColor = Color.White,
                                                                    VerticalTextAlignment = TextAlignment.Center,
                                                                    HeightRequest = 30,
                                                                },
                                                                new Rectangle(0.9, 0, 60, 30),
                                                                AbsoluteLayoutFlags.PositionProportional
                                                            }
                                                        }
                                                    },
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        Text = "ID:",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "123456",
                                                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                    },
                                                    new Label
                                                    {
                                                        Text = "已经匿名",
                                                        TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1),
                                                        FontSize = 12,
                                                        VerticalTextAlignment = TextAlignment.Center,
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    },
                                                }
                                            },
                                        }
                                    },
                                }
                            },
                            new Label
                            {
                                Text = "距离冠名结束还有：30天",
                                Margin = new Thickness(66, 0, 0, 0),
                                TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1),
                                FontSize = 12,
                                VerticalTextAlignment = TextAlignment.Center,
                            },
                        }
                    },
                    #endregion
                }
            };

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = new Color(0.95686274766922, 0.9647058844566345, 0.9803921580314636, 1),
                Spacing = 0,
                Children =
                {
                    TopBar,
                    new StackLayout
                    {
                        Margin = new Thickness(0, 6, 0, 0),
                        Spacing = 0,
                        Children =
                        {
                            new ScrollView
                            {
                                Content = new StackLayout
                                {
                                    BackgroundColor = Color.White,
                                    Padding = new Thickness(10),
                                    Children =
                                    {
                                        fansDel,
                                    }
                                }
                            },
                            new Label
                            {
                                Text = "没有更多了",
                                TextColor = new Color(0.7882353067398071, 0.7882353067398071, 0.8078431487083435, 1),
                                FontSize = 14,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Margin = new Thickness(0, 30, 0, 30),
                            },
                        }
                    },
                }
            };

            Content = Main;
        }
        #endregion
    }
}
