/*
 * Shows the details of one accepted list entry as rows in a swipeable card list (LsvMessage). The
 * constructor decrypts the entry's list id, seeds `itemsource` with one row and builds the fixed
 * string table `getInfoArray`. `refreshGetRole` loads that list into the view, and
 * `LsvMessage_LoadMoreAction` appends rows when the view asks for more. `LoadMoreDatas` turns
 * table columns into rows and issues HTTP requests, using the shared fields `lightStartIndex`,
 * `LongSet`, `pictureTrailing` and `getInfoProcess` to track progress. `Refreshing_Refreshing`
 * resets the view flags, clears the image disk cache and sends a fresh request.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using PCLAppConfig;
using Voice.CustomCell;
using Voice.CustomControl;
using Voice.Helpers;
using Voice.LTP.DemoApp;
using Voice.Models;
using Voice.Services;
using Voice.Tools;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    {
        public OrderCenterAcceptPage(AcceptListTable acceptInfo, string userId)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.Android>().DisableAutoPackage();
            // The decrypted id becomes both the seed row's IdCard and the value `LoadMoreDatas`
            // compares against to detect a tap on that seed row.
            lightAcceptId = SysHelpers.Decrypt(acceptInfo.ListId);
            accept = acceptInfo;
            isRefreshing = true;
            sRefreshing = true;

            detailUserShowName = userId;
            // An id without a hyphen keeps only its text from index 22 on, so a 30-character id
            // shows its last 8 characters. Such ids need at least 22 characters, because
            // `Substring` throws otherwise.
            if(!userId.Contains("-"))
                detailUserShowName =userId.Substring(22);
            
            accGoods = new List<AccOrdGoodsInfo>();
            lightShopOrders = new List<ListInfo>();

            // A list that already exists is kept, so the seed row below is appended after any rows
            // it holds.
            if (itemsource == null)
            {
                itemsource = new List<AccompanConvery>();
            }

            itemsource.Add(new AccompanConvery { IdCard = lightAcceptId, Name = lightAcceptId, Convery = "登录ID：", Type = 0, PriRight = "手机号：", PriName = "" });
            // The table is 6 by 6, so `GetLength(1)` is 6. `LoadMoreDatas` reads only rows 0 and 1
            // of a column, as a pair of values.
            getInfoArray = new string[,] { { detailUserShowName, "好友名称：", "账户余额：", "永久保留", "会话保存时间：", "开启" }, { "true", "默认开启", "是否开启好友验证：", "26", "手机型号：", "nores" },
                { "255.255.255.0", "在线", "状态：", "Voice_1.0.0", "当前软件版本：", "关闭" }, { "true", "0", "被添加消息：", "跟随系统", "音视频播放优先级：", "关闭" } ,
                { "", "活跃", "活跃度：", "0", "消红点：", "开启" }, { "", "", "签名：", "开启", "共同群聊：", "" } };
            getInfoTemp = new string[2];
            Synchronized = new object();
            // Each header height adds the status bar height to a base value, for example 44 plus
            // the value returned by `GetThreadStatuHeight`.
            NavTitle.HeightRequest = 44 + SysHelpers.GetThreadStatuHeight();
            RefreshingView.PullDistance = 95 + SysHelpers.GetThreadStatuHeight();

            MyBoxView.HeightRequest = 40 + SysHelpers.GetThreadStatuHeight();
        }

        /// <summary>
        /// Shows a loading dialog around the back navigation and hides it as soon as
        /// `OnBackButtonPressed` returns.
        /// </summary>
        private void CancelClick(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("数据加载中...");
            OnBackButtonPressed();
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Resets the card view's pan settings (no left pan, right pan and vertical control on, no
        /// header or footer cells) and then loads the whole list once.
        /// </summary>
        public void refreshGetRole(object sender, EventArgs e)
        {
            mySrReference.PcvReference.HasLeftPan = false;
            mySrReference.PcvReference.HasRightPan = true;
            mySrReference.PcvReference.HasUpAndDownControl = true;
            mySrReference.PcvReference.HeaderCount = 0;
            mySrReference.PcvReference.FooterCount = 0;

            if (itemsource != null)
            {
                // The handler is removed before it is added, so it runs once per load.
                LsvMessage.LoadMoreAction -= LsvMessage_LoadMoreAction;
                LsvMessage.LoadMoreAction += LsvMessage_LoadMoreAction;
                // The start index returns to the first row, because the list is reloaded from the
                // top.
                lightStartIndex = 0;
                LsvMessage.LoadOnce(itemsource);
            }
        }


        /// <summary>
        /// Appends two rows with IdCard "0" and "1" to the view's current items. Their Type is i *
        /// 10 + lightType, so a lightType of 3 gives 3 and 13.
        /// </summary>
        private void LsvMessage_LoadMoreAction(PanCardView.CardsView.AsyncObservableCollection<object> oldItems, int direction)
        {
            mySrReference.PcvReference.HasLeftPan = false;
            mySrReference.PcvReference.HasRightPan = true;
            mySrReference.PcvReference.HasUpAndDownControl = true;
            mySrReference.PcvReference.HeaderCount = 0;
            mySrReference.PcvReference.FooterCount = 0;

            var count = 2;

            for (int i = 0; i < count; i++)
            {
                oldItems.Add(new AccompanConvery { IdCard = i.ToString(), Name = "啦啦啦" + i.ToString(), Type = i * 10 + lightType });
            }

            LsvMessage.AddRange(oldItems);
        }

        /// <summary>
        /// Expands the row at `index` into detail rows taken from column `LongSet` of
        /// `getInfoArray`, then calls itself with `LongSet` one higher until it reaches 12.
        /// </summary>
        private void LoadMoreDatas(int index, double height, bool isOut)
        {
            mySrReference.PcvReference.HasLeftPan = false;
            mySrReference.PcvReference.HasRightPan = true;
            mySrReference.PcvReference.HasUpAndDownControl = true;
            mySrReference.PcvReference.HeaderCount = 0;
            mySrReference.PcvReference.FooterCount = 0;

            lightStartIndex = index;

            var goods = itemsource[lightStartIndex];
            var img = goods.IdCard;

            thirdPanHeight = height;

            // A tap on the seed row reloads the list instead of expanding it.
            if (img.Equals(lightAcceptId))
            {
                refreshGetRole(detailUserShowName, null);
                return;
            }
            
            // Only a positive `getInfoProcess` stops the work. The request branch below sets it to
            // -1, which does not block later calls.
            if (getInfoProcess > 0)
            {
                return;
            }

            // Work continues only when the row is within 11 rows of the end. With 20 rows, index 8
            // returns here (19 < 20), while index 9 continues (20 is not less than 20).
            if (lightStartIndex + 11 < itemsource.Count)
                return;

            // A `pictureTrailing` of 0 means no rows have been counted in this pass. With the
            // 6-column table, `GetLength(1) < 12` holds, so the `AccInfo` request branch runs.
            if (pictureTrailing == 0)
            {
                if (getInfoArray.GetLength(1) < 12)
                {
                    getInfoProcess = -1;
                    string requestUrl = AppSettings.Current.Settings["AccInfo"];
                    HttpUtils.getRequest(requestUrl, Handlers.GetInstance().GetHandler("LsvInfoGetAccompanAcceptPage"), new[] { lightAcceptId, detailUserShowName });
                }
                else
                {
                    pictureTrailing = getInfoArray.GetLength(1);

                    if (!isOut)
                    {
                        if (LsvMessage.isLeftHalf)
                        {
                            if (accClickInfo.Count - 1 >= LsvMessage.GetCurrentCell)
                            {
                                HttpUtils.getRequest(accClickInfo[LsvMessage.GetCurrentCell], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
                            }
                            else
                            {
                                HttpUtils.getRequest(AppSettings.Current.Settings["ClickInfo"], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
                            }
                        }
                        else
                        {
                            // `cntRef` cycles through 0, 1 and 2, so this request goes out only on
                            // the calls where it matches `cntPos`, at most once every three calls.
                            if (CenterPage.cntPos == CenterPage.cntRef)
                            {
                                HttpUtils.getRequest(AppSettings.Current.Settings["AccClickInfo"], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
                            }

                            CenterPage.cntRef++;
                            if (CenterPage.cntRef == 3) CenterPage.cntRef = 0;
                        }
                    }
                    else
                    {
                        if (accClickInfo.Count - 1 >= LsvMessage.GetCurrentCell)
                        {
                            HttpUtils.getRequest(accClickInfo[LsvMessage.GetCurrentCell], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
                        }
                        else
                        {
                            HttpUtils.getRequest(AppSettings.Current.Settings["ClickInfo"], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
                        }
                    }
                }
            }

            // Pass 0 rewrites the current row from column `LongSet`. Pass i ≥ 1 reads column (i -
            // 1) * 10 + LongSet. With 6 columns, only pass 1 can pass the bounds check when
            // LongSet < 6, for example LongSet 2 gives column 2, while pass 2 gives column 12 and
            // is skipped.
            for (int i = 0; i < 12; i++)
            {
                if (i == 0)
                {
                    if (getInfoArray.GetLength(1) <= LongSet) continue;
                    getInfoTemp[0] = getInfoArray[0, LongSet];
                    getInfoTemp[1] = getInfoArray[1, LongSet];

                    itemsource[lightStartIndex].Convery = getInfoArray[0, LongSet];
                    switch (getInfoArray[1, LongSet])
                    {
                        case "nores":
                            itemsource[lightStartIndex].Name = "暂无";
                            break;
                        default:
                            // Names longer than 15 characters are cut to their first 15.
                            itemsource[lightStartIndex].Name = getInfoArray[1, LongSet].Length < 15 ? getInfoArray[1, LongSet] : getInfoArray[1, LongSet].Substring(0, 15);
                            break;
                    }
                    itemsource[lightStartIndex].Type = LongSet;
                    // Updates to the view are posted to the main thread because this method can
                    // run from request callbacks.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LsvMessage.Replace(itemsource);
                        LsvMessage.ScrollToCenter(goods);
                    });
                }
                else
                {
                    if (getInfoArray.GetLength(1) <= (i - 1) * 10 + LongSet) continue;

                    // An empty value in column 4, while `pictureLeading` is false, drops the row
                    // after the current one and clears the picture lists instead of inserting a
                    // row.
                    if (string.IsNullOrEmpty(getInfoArray[0, LongSet]) && LongSet == 4 && !pictureLeading)
                    {
                        pictureLock = true;
                        pictureTrailing = 0;
                        if (lightStartIndex + 1 < itemsource.Count)
                            itemsource.RemoveAt(lightStartIndex + 1);
                        if (PictureUrl != null)
                            PictureUrl.Clear();
                        if (PictureIndex != null)
                            PictureIndex.Clear();
                        continue;
                    }

                    getInfoTemp[0] = getInfoArray[0, (i - 1) * 10 + LongSet];
                    getInfoTemp[1] = getInfoArray[1, (i - 1) * 10 + LongSet];
                    
                    // The pass number minus one is compared with the `WhichList` values to pick
                    // the rows that need special handling.
                    if (i-1 == (int)WhichList.KnowAddAccept)
                    {
                        // `GameSpriteTemp` is rewritten by replacing the first value with the
                        // second, and the rewritten string becomes the row's text.
                        if (GameSpriteTemp.Contains(getInfoTemp[0]))
                        {
                            GameSpriteTemp = GameSpriteTemp.Replace(getInfoTemp[0], getInfoTemp[1]);
                            getInfoTemp[1] = GameSpriteTemp;
                            AccIsGot = true;
                        }
                    }

                    if (i-1 == (int)WhichList.KnowNameAccept)
                    {
                        getInfoTemp[1] = getInfoTemp[1].Length < 15 ? getInfoTemp[1] : getInfoTemp[1].Substring(0, 15);
                    }

                    // Rows are inserted at `lightStartIndex + i`, so pass 1 lands directly after
                    // the expanded row. Name stays empty for passes 1 to 10, and PriUrl gets the
                    // value only on pass 10.
                    itemsource.Insert(lightStartIndex + i, new AccompanConvery
                    {
                        IdCard = i.ToString(),
                        Imagurl = getInfoTemp[0],
                        Convery = getInfoTemp[1],
                        Name = i >= 1 && i <= 10 ? "" : getInfoTemp[0],
                        Type = LongSet,
                        PriName = "￥0",
                        PriRight = "排行",
                        PriLong = "活跃度",
                        PriLog = "0%",
                        PriUrl =  i == 10 ? getInfoTemp[1] : " ",
                        GooPri = getInfoTemp[0]
                    }) ;

                    PictureLoading = false;

                    // Each inserted row adds one to `pictureTrailing`, except for rows from column
                    // 4.
                    pictureTrailing += LongSet == 4 ? 0 : 1;
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                LsvMessage.Replace(itemsource);
                LsvMessage.ScrollToCenter(goods);
            });

            if (PictureUrl != null)
                PictureUrl.Clear();
            if (PictureIndex != null)
                PictureIndex.Clear();

            sRefreshing = false;
            // Each nested call repeats the early checks with the same index. Inserted rows raise
            // `itemsource.Count`, so a nested call can return at the 11-row check. As each level
            // returns, it resets `pictureTrailing` and `LongSet` to 0.
            LongSet++;
            if (LongSet < 12) LoadMoreDatas(index, height, isOut);

            pictureTrailing = 0;
            LongSet = 0;
        }

        /// <summary>
        /// Handles a refresh of the list. It sets the same pan options as the other handlers and
        /// resets the scroll and touch flags.
        /// </summary>
        private void Refreshing_Refreshing(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("数据加载中...");
            mySrReference.PcvReference.HasLeftPan = false;
            mySrReference.PcvReference.HasRightPan = true;
            mySrReference.PcvReference.HasUpAndDownControl = true;
            mySrReference.PcvReference.HeaderCount = 0;
            mySrReference.PcvReference.FooterCount = 0;

            sRefreshing = false;
            LsvMessage.IsScrolling = true;
            LsvMessage.EvTouched = false;
            isRefreshing = false;

            // Removing the handler before adding it keeps `LoadMoreAction` bound to one copy,
            // however many refreshes happen.
            LsvMessage.LoadMoreAction -= LsvMessage_LoadMoreAction;
            LsvMessage.LoadMoreAction += LsvMessage_LoadMoreAction;

            // `InvalidateCacheAsync` is not awaited, so clearing the disk cache may still be
            // running after this method returns.
            FFImageLoading.ImageService.Instance.InvalidateCacheAsync(FFImageLoading.Cache.CacheType.Disk);

            HttpUtils.getRequest(AppSettings.Current.Settings["ClickInfo"], Handlers.GetInstance().GetHandler("AccInfoAccept"), new string[] { });
            UserDialogs.Instance.HideLoading();
        }
    }
}
