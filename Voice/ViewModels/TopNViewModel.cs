/*
 * Loads leaderboards in three families: ranks by typeid, ranks by a type passed as the command
 * argument, and ranks for a chosen hobby. Each family has a current-period list and a
 * previous-period list. Every current-period load puts the first three entries into a Top
 * collection and the rest into the main collection, while previous-period loads keep only the
 * first three. A hobby list is also loaded. The collections are created once and refilled in
 * place, so existing bindings keep working. Each load sets IsBusy, but none of them checks it
 * first.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

using System.Collections.ObjectModel;

namespace Voice.ViewModels
{
    public class TopNViewModel : BaseViewModel
    {
        public UserService DataStore;
        /// <summary>
        /// Second argument to GetUserRankAsync for the typeid rankings and the argument-typed
        /// rankings. The hobby rankings pass their own id in this position instead.
        /// </summary>
        public int hbid;
        public int user_id;
        /// <summary>
        /// Ranking type used by GetRankCommand and GetLastRankCommand. It defaults to 1.
        /// </summary>
        public int typeid = 1;

        /// <summary>
        /// Current-period entries from fourth place on. The first three are held in _RankTop.
        /// </summary>
        private ObservableCollection<RankData> _Rank;
        private ObservableCollection<RankData> _RankTop;
        /// <summary>
        /// At most the first three entries of the previous period for typeid.
        /// </summary>
        private ObservableCollection<RankData> _LastRank;

        /// <summary>
        /// The Give collections follow the same Top/rest/Last split, for a rank type given as the
        /// command argument.
        /// </summary>
        private ObservableCollection<RankData> _GiveRankTop;
        private ObservableCollection<RankData> _GiveRank;
        private ObservableCollection<RankData> _GiveLastRank;

        /// <summary>
        /// The Pick collections follow the same split, for rankings of a single hobby.
        /// </summary>
        private ObservableCollection<RankData> _PickRank;
        
        private ObservableCollection<RankData> _PickRankTop;
        
        private ObservableCollection<RankData> _PickLastRank;

        private ObservableCollection<HobbyData> _Hobbys;


        public ObservableCollection<RankData> Rank
        {
            get { return _Rank; }
            set { SetProperty(ref _Rank, value); }
        }
        public ObservableCollection<RankData> RankTop
        {
            get { return _RankTop; }
            set { SetProperty(ref _RankTop, value); }
        }
        public ObservableCollection<RankData> LastRank
        {
            get { return _LastRank; }
            set { SetProperty(ref _LastRank, value); }
        }

        public ObservableCollection<RankData> GiveRankTop
        {
            get { return _GiveRankTop; }
            set { SetProperty(ref _GiveRankTop, value); }
        }
        public ObservableCollection<RankData> GiveRank
        {
            get { return _GiveRank; }
            set { SetProperty(ref _GiveRank, value); }
        }
        public ObservableCollection<RankData> GiveLastRank
        {
            get { return _GiveLastRank; }
            set { SetProperty(ref _GiveLastRank, value); }
        }

        public ObservableCollection<RankData> PickRank
        {
            get { return _PickRank; }
            set { SetProperty(ref _PickRank, value); }
        }
        public ObservableCollection<RankData> PickRankTop
        {
            get { return _PickRankTop; }
            set { SetProperty(ref _PickRankTop, value); }
        }
        public ObservableCollection<RankData> PickLastRank
        {
            get { return _PickLastRank; }
            set { SetProperty(ref _PickLastRank, value); }
        }
        
        public ObservableCollection<HobbyData> Hobbys
        {
            get { return _Hobbys; }
            set { SetProperty(ref _Hobbys, value); }
        }

        public Command GetRankCommand { get; set; }
        public Command GetLastRankCommand { get; set; }

        public Command GetGiveRankCommand { get; set; }
        public Command GetGiveLastRankCommand { get; set; }

        public Command GetPickRankCommand { get; set; }
        public Command GetPickLastRankCommand { get; set; }
        public Command GetHobbyCommand { get; set; }

        public TopNViewModel()
        {
            DataStore = new UserService();

            Rank = new ObservableCollection<RankData>();
            RankTop = new ObservableCollection<RankData>();
            LastRank = new ObservableCollection<RankData>();

            GiveRank = new ObservableCollection<RankData>();
            GiveRankTop = new ObservableCollection<RankData>();
            GiveLastRank = new ObservableCollection<RankData>();

            PickRank = new ObservableCollection<RankData>();
            PickRankTop = new ObservableCollection<RankData>();
            PickLastRank = new ObservableCollection<RankData>();

            Hobbys = new ObservableCollection<HobbyData>();

            GetRankCommand = new Command(async () => await GetUserRankCommand());
            GetLastRankCommand = new Command(async () => await GetUserLastRankCommand());

            // The rank-type commands unbox their argument with (int), so it must be a boxed int.
            // Anything else throws InvalidCastException, which is logged, and the lists are left
            // unchanged.
            GetGiveRankCommand = new Command<object>(async (arg) => await GetUserGiveRankCommand(arg));
            GetGiveLastRankCommand = new Command<object>(async (arg) => await GetUserGiveLastRankCommand(arg));

            // The hobby commands use Convert.ToInt32 instead, which also accepts a numeric string
            // and turns null into 0.
            GetPickRankCommand = new Command<object>(async (arg) => await GetUserPickRankCommand(arg));
            GetPickLastRankCommand = new Command<object>(async (arg) => await GetUserPickLastRankCommand(arg));

            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
        }


        /// <summary> 获取本期榜单 </summary>
        /// <returns></returns>
        private async Task GetUserRankCommand()
        {
            IsBusy = true;
            try
            {
                // A third argument of 0 asks for the current period, as the summary states. The
                // last-rank methods pass 1 for the previous period.
                var results = await DataStore.GetUserRankAsync(typeid, hbid, 0,true);
                // Both lists are cleared before the null check, so a null result leaves them empty
                // rather than showing old entries. If the call throws, they keep their previous
                // contents.
                Rank.Clear();
                RankTop.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        // For example, ten results put items 0 to 2 into RankTop and items 3 to 9
                        // into Rank. Two results fill only RankTop and leave Rank empty.
                        if (i < 3)
                        {
                            RankTop.Add(item);
                        }
                        else
                        {
                            Rank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary> 获取上期榜单前三名 </summary>
        /// <returns></returns>
        private async Task GetUserLastRankCommand()
        {
            IsBusy = true;
            try
            {
                // A new UserService is created for this call instead of reusing DataStore.
                var results = await new UserService().GetUserRankAsync(typeid, hbid, 1, true);
                LastRank.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        // Entries past the third are read but dropped, so LastRank holds at most
                        // three items.
                        if (i < 3)
                        {
                            LastRank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }



        /// <summary> 按榜单类型获取本期榜单 </summary>
        /// <returns></returns>
        private async Task GetUserGiveRankCommand(object rankType)
        {
            IsBusy = true;
            try
            {
                // rankType takes the place of typeid here. The Give lists are cleared only after
                // the service call returns.
                var results = await DataStore.GetUserRankAsync((int)rankType, hbid, 0, true);
                GiveRank.Clear();
                GiveRankTop.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        if (i < 3)
                        {
                            // Same split as GetUserRankCommand: the first three entries go to
                            // GiveRankTop and the rest to GiveRank.
                            GiveRankTop.Add(item);
                        }
                        else
                        {
                            GiveRank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary> 按榜单类型获取上期榜单前三名 </summary>
        /// <returns></returns>
        private async Task GetUserGiveLastRankCommand(object rankType)
        {
            IsBusy = true;
            try
            {
                // Previous period for the argument's rank type. Only the first three entries are
                // kept in GiveLastRank.
                var results = await new UserService().GetUserRankAsync((int)rankType, hbid, 1, true);
                GiveLastRank.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        if (i < 3)
                        {
                            GiveLastRank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary> 按兴趣获取本期榜单 </summary>
        /// <returns></returns>
        private async Task GetUserPickRankCommand(object hobbyId)
        {
            IsBusy = true;
            try
            {
                // The ranking type is fixed at 3, and the hobby id takes the place of hbid. For
                // example, an argument of "7" requests type 3 with id 7.
                var results = await DataStore.GetUserRankAsync(3, Convert.ToInt32(hobbyId), 0, true);
                PickRank.Clear();
                PickRankTop.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        if (i < 3)
                        {
                            // The first three entries of the hobby ranking go to PickRankTop and
                            // the rest to PickRank.
                            PickRankTop.Add(item);
                        }
                        else
                        {
                            PickRank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary> 按兴趣获取上期榜单前三名 </summary>
        /// <returns></returns>
        private async Task GetUserPickLastRankCommand(object hobbyId)
        {
            IsBusy = true;
            try
            {
                var results = await new UserService().GetUserRankAsync(3, Convert.ToInt32(hobbyId), 1, true);
                PickLastRank.Clear();
                if (results != null)
                {
                    var i = 0;
                    foreach (var item in results)
                    {
                        // Keeps at most three previous-period entries for the hobby in
                        // PickLastRank.
                        if (i < 3)
                        {
                            PickLastRank.Add(item);
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task ExecuteGetHobbyDataCommand()
        {
            IsBusy = true;
            try
            {
                // Requests hobbies with the arguments 200 and true through a new BaseService. The
                // results are copied into the existing Hobbys collection, which is emptied first,
                // so a null result leaves it empty.
                var hobby = await new BaseService().GetHobbyAsync(200, true);
                Hobbys.Clear();

                if (hobby != null)
                {
                    foreach (var item in hobby)
                    {
                        Hobbys.Add(item);
                    }                    
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }


    }
}
