/*
 * Shows two paged user lists, the users followed and the fans, and follows or unfollows one user.
 * Each list has its own page counter starting at 0. A load appends the returned page and moves
 * that counter on only when the service returns data, so the next load asks for the next page.
 * Following or unfollowing updates the matching entries in MyFans and reports the outcome through
 * MessagingCenter under "setresult".
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.ViewModels
{
    public class FansViewModel : BaseViewModel
    {
        public RelationService DataStore;
        public Command GetFocusCommand { get; set; }
        public Command GetFansCommand { get; set; }
        public Command SetFocusCommand { get; set; }
        /// <summary>
        /// The user to follow or unfollow; SetFocusCommand reads it, so the caller sets it first.
        /// </summary>
        public int user_id;
        /// <summary>
        /// Next page to load for MyFocus; it is public, so a caller can reset it, for example to 0
        /// together with clearing the list.
        /// </summary>
        public int PageIndex_Visit;
        /// <summary>
        /// Next page to load for MyFans; it is private, so only GetUserFansCommand moves it.
        /// </summary>
        private int PageIndex_Visitor;
        public System.Collections.ObjectModel.ObservableCollection<UserVisitData> MyFocus { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<UserVisitData> MyFans { get; set; }
        public FansViewModel()
        {
            DataStore = new RelationService();
            MyFocus = new System.Collections.ObjectModel.ObservableCollection<UserVisitData>();
            MyFans = new System.Collections.ObjectModel.ObservableCollection<UserVisitData>();
            GetFocusCommand = new Command(async () => await GetUserFocusCommand());
            GetFansCommand = new Command(async () => await GetUserFansCommand());
            SetFocusCommand = new Command(async () => await SetUserFocusCommand());
        }
        async Task SetUserFocusCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // The service answers 1 after a follow and 2 after an unfollow; any other value is
                // reported as "failed". If the call throws, no message is sent at all.
                var result = await new UserService().SaveUserFocusAsync(user_id, forceRefresh: true);
                if(result == 1)
                {
                    // Every fan entry with this user_id is marked, so duplicate entries stay
                    // consistent; MyFocus is not changed here.
                    MyFans.ForEach(m=> {
                        if(m.user_id == user_id)
                        {
                            m.isfocused = 1;
                        }
                    });

                    MessagingCenter.Send(this, "setresult", "success");
                }
                else if(result == 2)
                {
                    MyFans.ForEach(m => {
                        if (m.user_id == user_id)
                        {
                            m.isfocused = 0;
                        }
                    });

                    MessagingCenter.Send(this, "setresult", "cancelsuccess");
                }
                else
                {
                    MessagingCenter.Send(this, "setresult", "failed");
                }
            }
            catch (Exception ex)
            {
  
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task GetUserFocusCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // A null result leaves the counter unchanged, so the same page is asked for again
                // next time. Exceptions are caught and ignored.
                var mRes = await DataStore.GetUserFocusAsync(PageIndex_Visit, forceRefresh: true);
                if(mRes != null)
                {
                    foreach (var item in mRes)
                    {
                        MyFocus.Add(item);
                    }
                    PageIndex_Visit++;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task GetUserFansCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Same paging rule as the followed list, but with the fans counter.
                var mRes = await DataStore.GetUserFansAsync(PageIndex_Visitor, forceRefresh: true);
                if (mRes != null)
                {
                    foreach (var item in mRes)
                    {
                        MyFans.Add(item);
                    }
                    PageIndex_Visitor++;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
