/*
 * Backs a discovery screen with three lists: paged recommendations in Founds, paged subscriptions
 * in SubFounds, and recommendation details in Recoms. Each list is filled by FoundService or
 * BaseService calls wrapped in Command objects that the view invokes. Recommendation paging runs
 * through the shared pageindex and hot_type fields: a load fetches the current page, appends it,
 * then advances the index. The refresh paths first reset the index to zero and empty the list.
 * Most loaders check IsBusy first, so a second trigger during a load is dropped rather than
 * queued, and praise results are broadcast through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Voice.Models;
using Voice.Views;
using Voice.Services;
using Newtonsoft.Json;
using ImageCircle.Forms.Plugin.Abstractions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Input;

namespace Voice.ViewModels
{
    /// <summary>
    /// Declares its own PropertyChanged event, which IsRefreshing raises through OnPropertyChanged.
    /// </summary>
    public class FoundViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        bool isRefreshing;
        private int itemNumber = 1;
        private const int RefreshDuration = 2;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged();
            }
        }


        readonly Random random;
        /// <summary>
        /// Waits RefreshDuration seconds, then reloads page 0 and replaces Founds with it, leaving
        /// pageindex at 1 so the next RecommendCommand appends page 1. If the fetch throws, Founds
        /// is left as it was, because removal starts only after the data arrives.
        /// </summary>
        async Task RefreshItemsAsync()
        {
            IsRefreshing = true;
            try
            {

            await Task.Delay(TimeSpan.FromSeconds(RefreshDuration));

            pageindex = 0;
            List<UserDynamicData> dyTmp = await DataStore.GetRecommendDynamicAsync(hot_type, pageindex);
            //删除所有
            for (int i = Founds.Count - 1; i >= 0; i--)
            {
                // Walking from the last index down to 0 keeps the remaining indices valid while
                // items are removed.
                UserDynamicData item = Founds[i];
                Founds.Remove(item);
            };
            Founds.Clear();
            foreach (UserDynamicData item in dyTmp)
            {
              
                Founds.Add(item);
            };
            pageindex++;

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even if the fetch throws, so the refresh indicator always stops.
                IsRefreshing = false;
            }
            

        }
        /// <summary>
        /// Each read of this property builds a new Command around RefreshItemsAsync.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await RefreshItemsAsync();
                });
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so IsRefreshing raises a change
        /// for "IsRefreshing" without passing it.
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public Command FoundCommand { get; set; }
        public Command SubFoundCommand { get; set; }
        public Command RefreshSubCommand { get; set; }
        public Command SavePraiseCommand { get; set; }
        public Command RecomCommand { get; set; }
        /// <summary>
        /// hot_type is the first argument of every GetRecommendDynamicAsync call, and rtype is
        /// passed to GetRecomAsync.
        /// </summary>
        public int hot_type = 1;
        public int rtype = 1;
        readonly IList<Monkey> source;
        public ObservableCollection<Monkey> Monkeys { get; private set; }
        public ObservableCollection<UserDynamicData> _Founds;
        public ObservableCollection<UserDynamicData> _SubFounds;
        public ObservableCollection<UserDynamicData> Founds {
            get => _Founds;
            set => SetProperty(ref _Founds, value);
        }
        public ObservableCollection<UserDynamicData> SubFounds
        {
            get => _SubFounds;
            set => SetProperty(ref _SubFounds, value);
        }
        public FoundService DataStore = null;
        public bool code = false;
        public string mobile = null;
        private SqlDB sqldb = new SqlDB();
        /// <summary>
        /// Holds the next recommendation page to request. It is advanced only after a fetch and
        /// append succeed, because an exception skips the increment, so a failed page is requested
        /// again next time.
        /// </summary>
        public int pageindex = 0;//推荐
        public int PageIndex_Sub = 0; //订阅
        /// <summary>
        /// The collections are created before the commands, so no command can run against a null
        /// list.
        /// </summary>
        public FoundViewModel()
        {

            Founds = new ObservableCollection<UserDynamicData>();
            SubFounds = new ObservableCollection<UserDynamicData>();
            Recoms = new ObservableCollection<RecomDetail>();
            DataStore = new FoundService();
            FoundCommand = new Command(async () => {
                await RecommendCommand();
            });

            //订阅
            SubFoundCommand = new Command(async () => {
                await SubRecommendCommand();
                
            });
            //刷新订阅
            RefreshSubCommand = new Command(async () => {
                await SubRefreshRecommendCommand();
                
            });
            //创建测试数据
            source = new List<Monkey>();
            CreateMonkeyCollection();

            SavePraiseCommand = new Command(async () => {
                await SaveDynamicPraiseCommand();

            });
            RecomCommand = new Command(async () => {
                await GetRecomCommand();

            });
            // The call is not awaited, so construction finishes without waiting for the online
            // registration.
            new BaseService().OnlineAsync();//服务器登记自己在线;
        }


        public ObservableCollection<RecomDetail> _Recoms;

        public ObservableCollection<RecomDetail> Recoms
        {
            get => _Recoms;
            set => SetProperty(ref _Recoms, value);
        }

        /// <summary>
        /// Appends every returned item to Recoms without clearing it, so each run adds to the
        /// existing entries. It sets IsBusy but does not check it first.
        /// </summary>
        async Task GetRecomCommand()
        {
            IsBusy = true;
            try
            {
                var res = await new BaseService().GetRecomAsync(rtype);
                foreach (var item in res)
                {
                    Recoms.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// 点赞作品
        /// </summary>
        /// <returns>The dynamic praise command.</returns>
        async Task SaveDynamicPraiseCommand()
        {
            // Uses praiseDynamicId, which must be set before SavePraiseCommand executes. A
            // negative result sends "delsuccess", and zero or more sends "success". For example,
            // -1 sends "delsuccess" and 0 sends "success".
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                int praiseint = await DataStore.SaveDynamicPraiseBoolAsync(praiseDynamicId,true);

                if (praiseint < 0)
                {
                    //取消成功
                    MessagingCenter.Send<FoundPage, string>(new FoundPage(), "praiseres", "delsuccess");

                }
                else
                {
                    MessagingCenter.Send<FoundPage, string>(new FoundPage(), "praiseres", "success");
                }

                //通知成功
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Written by the caller to pick which item SaveDynamicPraiseCommand praises.
        /// </summary>
        public long praiseDynamicId;
        //刷新推荐
        async Task RefreshFoundCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                pageindex = 0;
                // Resets to page 0 and fetches before touching Founds, so a failed request leaves
                // the current list in place.
                List<UserDynamicData> dyTmp =await DataStore.GetRecommendDynamicAsync(hot_type, pageindex);
                
                //删除所有
                foreach (UserDynamicData item in Founds.ToList())
                {
                   
                    // ToList takes a snapshot, because removing items while enumerating the
                    // ObservableCollection itself would throw.
                    Founds.Remove(item);
                };
                foreach (UserDynamicData item in dyTmp)
                {

                    Founds.Add(item);
                };
                


                // After a refresh the next page to load is 1.
                pageindex++;



            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        //加载已收藏
        public void LoadDynamic()
        {
            var db = new SqlDB();
            // Reads from the local SqlDB with the arguments 1, 10 and 0.
            db.GetFoundSub(1, 10, 0);
        }

        //推荐
        async Task RecommendCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Appends the current page without clearing. With pageindex 1, this call fetches
                // page 1, appends it and leaves pageindex at 2.
                List<UserDynamicData> dataGet = await DataStore.GetRecommendDynamicAsync(hot_type, pageindex);
                foreach (UserDynamicData item in dataGet)
                {
                    Founds.Add(item);
                };
                pageindex++;
            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 获取订阅数据
        /// </summary>
        /// <returns>The get sub command.</returns>
        async Task SubRecommendCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var subtmp = await DataStore.GetUserSubDynamicAsync(PageIndex_Sub);
                // When PageIndex_Sub is 0, this is the first page, so earlier subscription items
                // are cleared before the new ones are added. Later pages only append.
                if (PageIndex_Sub == 0)
                    SubFounds.Clear();
                foreach (UserDynamicData item in subtmp)
                {
                    SubFounds.Add(item);
                };
                PageIndex_Sub++;
            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SubRefreshRecommendCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Fetches at the current PageIndex_Sub without resetting it or clearing SubFounds,
                // so it behaves as a load of the next page.
                var subtmp = await DataStore.GetUserSubDynamicAsync(PageIndex_Sub);
                foreach (UserDynamicData item in subtmp)
                {
                    SubFounds.Add(item);
                };
                PageIndex_Sub++;
            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        void CreateMonkeyCollection()
        {
            // Fills source with two fixed sample entries that share one image.
            source.Add(new Monkey
            {
                Name = "王大美人是最美哒王大美人是最美哒王大美人是最美哒",
                Location = "Africa & Asia",
                Details = "我想去召唤师峡谷我想去看看看我想去召唤师峡谷我想去看看看我想去召唤师峡谷我想去看看看我想去召唤师峡谷我想去看看看",
                ImageUrl = "image02.png"
            });

            source.Add(new Monkey
            {
                Name = "王大美人是最美哒",
                Location = "Central & South America",
                Details = "我想去召唤师峡谷我想去看看看",
                ImageUrl = "image02.png"
            });
            // The ObservableCollection constructor copies the items from source, so later changes
            // to source do not reach Monkeys.
            Monkeys = new ObservableCollection<Monkey>(source);
        }
 
    }
}
