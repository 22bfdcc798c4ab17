/*
 * Backs a popup for one dynamic post identified by dynamic_id. It pages comments, praises and
 * gifts into three bindable collections, posts a new comment or toggles a praise, and checks or
 * sets a follow on user_id. Each command awaits a service call and then reports back, either by
 * appending to a collection or by broadcasting a MessagingCenter message. All commands share the
 * single IsBusy flag, so while any one is in flight every other command returns at once and the
 * tap is dropped, not queued. The caller sets dynamic_id, user_id and content before the matching
 * command runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Services;
using Voice.Models;
using Xamarin.Forms;
using Voice.Views;

namespace Voice.ViewModels
{
    public class FoundePopViewModel: BaseViewModel
    {
        public FoundService DataStore;
        public long dynamic_id;
        /// <summary>
        /// Each list keeps its own zero-based page counter, advanced only after a page loads
        /// without an exception. For example, two successful comment loads fetch pages 0 and 1 and
        /// leave pageindex at 2.
        /// </summary>
        public int pageindex = 0;
        public int pageindex_praise = 0;
        public int pageindex_gift = 0;
        public ObservableCollection<UserDynamicCommentData> _Founds;
        public ObservableCollection<UserDynamicPraiseData> _Praise;
        public ObservableCollection<UserDynamicGiftData> _Gift;
        public ObservableCollection<UserDynamicCommentData> Founds { get { return _Founds; } set { SetProperty(ref _Founds, value); } }
        public ObservableCollection<UserDynamicPraiseData> Praise { get { return _Praise; } set { SetProperty(ref _Praise, value); } }
        public ObservableCollection<UserDynamicGiftData> Gift { get { return _Gift; } set { SetProperty(ref _Gift, value); } }
        public Command GetCommentCommand { get; set; }
        public Command SaveCommentCommand { get; set; }
        public Command GetPraiseCommand { get; set; }
        public Command SavePraiseCommand { get; set; }
        public Command GetGiftCommand { get; set; }
        /// <summary>
        /// Text posted by SaveCommentCommand; the caller fills it first.
        /// </summary>
        public string content = "";
        public int user_id;
        /// <summary>
        /// Plain auto-property without SetProperty, so assigning it raises no change notification;
        /// the value reaches views only through the "isFocused" message.
        /// </summary>
        public bool isFocused { get; set; }
        public Command SetFocusCommand { get; set; }
        public Command IsFocusedCommand { get; set; }
        public int _sexuality = 1;
        public int sexuality { get { return _sexuality; } set { SetProperty(ref _sexuality, value); } }
        public int _age;
        public int age { get { return _age; } set { SetProperty(ref _age, value); } }
        public int _vip_level;
        public int vip_level { get { return _vip_level; } set { SetProperty(ref _vip_level, value); } }
        

        public FoundePopViewModel()
        {
            isFocused = false;
            // The collections are created once here and only appended to, so items accumulate
            // across pages for the life of the view model.
            Founds = new ObservableCollection<UserDynamicCommentData>();
            Praise = new ObservableCollection<UserDynamicPraiseData>();
            Gift = new ObservableCollection<UserDynamicGiftData>();
            // SetUserFocusCommand and IsFocusedCommand create their own UserService on each call;
            // only the list and save commands go through DataStore.
            DataStore = new FoundService();

            GetCommentCommand = new Command(async () => await GetDynamicCommentCommand());
            SaveCommentCommand = new Command(async () => await SaveDynamicCommentCommand());

            GetPraiseCommand = new Command(async () => await GetDynamicPraiseCommand());
            SavePraiseCommand = new Command(async () => await SaveDynamicPraiseCommand());

            GetGiftCommand = new Command(async () => await GetDynamicGiftCommand());
            
            SetFocusCommand = new Command(async () => await SetUserFocusCommand());
            IsFocusedCommand = new Command(async () => await IsUserFocusedCommand());
        }

        async Task IsUserFocusedCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Stores the follow state before broadcasting it, with a FoundVideoPage as sender.
                isFocused = await new UserService().IsFocusedAsync(user_id, true);
                MessagingCenter.Send(new FoundVideoPage(), "isFocused", isFocused);

            }
            catch (Exception ex)
            {

                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SetUserFocusCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                int isfocused = await new UserService().SaveUserFocusAsync(user_id, true);
                
                // 1 is "success", 2 is "cancelsuccess", and all other values are "failed".
                if (isfocused == 1)
                {
                    // These messages use a FoundePopPage sender, while IsUserFocusedCommand and
                    // SaveDynamicPraiseCommand send from a FoundVideoPage. Because MessagingCenter
                    // delivers by sender type, each reaches a different set of subscribers.
                    MessagingCenter.Send(new FoundePopPage(), "setresult", "success");
                }
                else if (isfocused == 2)
                {
                    MessagingCenter.Send(new FoundePopPage(), "setresult", "cancelsuccess");
                }
                else
                {
                    MessagingCenter.Send(new FoundePopPage(), "setresult", "failed");
                }
            }
            catch (Exception ex)
            {

                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetDynamicGiftCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var result = await DataStore.GetDynamicGiftAsync(dynamic_id, pageindex_gift, true);
                // A null result makes foreach throw, and the catch then returns before
                // pageindex_gift++ runs, so the same page is requested next time.
                foreach (var item in result)
                {
                    Gift.Add(item);
                }

                pageindex_gift++;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetDynamicCommentCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var result = await DataStore.GetDynamicCommentAsync(dynamic_id, pageindex, true);
                foreach (var item in result)
                {
                    Founds.Add(item);
                }

                pageindex++;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SaveDynamicCommentCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The saved comment returned by the service is appended to the end of Founds; a
                // null result adds nothing and sends no message.
                UserDynamicCommentData result = await DataStore.SaveDynamicCommentAsync(dynamic_id, content, true);

                if (result != null)
                {
                    Founds.Add(result);
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetDynamicPraiseCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var result = await DataStore.GetDynamicPraiseAsync(dynamic_id, pageindex_praise, true);
                foreach (var item in result)
                {
                    Praise.Add(item);
                }

                pageindex_praise++;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SaveDynamicPraiseCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var praiseResult = await DataStore.SaveDynamicPraiseBoolAsync(dynamic_id, true);

                // A negative result is reported as "delsuccess"; zero or any positive value is
                // reported as "success".
                if(praiseResult < 0)
                {
                    MessagingCenter.Send(new FoundVideoPage(), "praiseres", "delsuccess");
                }
                else
                {
                    MessagingCenter.Send(new FoundVideoPage(), "praiseres", "success");
                }
                
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
