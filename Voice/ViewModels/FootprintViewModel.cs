/*
 * Keeps two paged lists of visit records: profiles the user visited and users who visited them.
 * RelationService fills them and UserService deletes them. Each command returns at once if IsBusy
 * is set and clears it in finally, so these five commands don't run over each other. A failed
 * request is caught and ignored, leaving the list as it was. A fetch appends one page and moves
 * that list's own counter forward only when the page is non-null.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Pages through profiles the user visited and users who visited them. There are separate
    /// counters, and only the visit list can be refreshed.
    /// </summary>
    public class FootprintViewModel : BaseViewModel
    {
        /// <summary>
        /// Used for the paged reads, while userService below handles the two deletes.
        /// </summary>
        public RelationService DataStore;
        public UserService userService;
        public Command GetVisitCommand { get; set; }
        public Command GetVisitorCommand { get; set; }
        public Command DelVisitCommand { get; set; }
        public Command DelVisitorCommand { get; set; }
        public Command RefreshVisitCommand { get; set; }
        /// <summary>
        /// Both counters start at 0 as int defaults and name the next page to fetch. For example,
        /// after pages 0 and 1 have loaded, PageIndex_Visit is 2, so the next GetVisitCommand asks
        /// for page 2.
        /// </summary>
        private int PageIndex_Visit;
        private int PageIndex_Visitor;
        public System.Collections.ObjectModel.ObservableCollection<UserVisitData> MyVisits { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<UserVisitData> MyVisitors { get; set; }
        public FootprintViewModel()
        {
            DataStore = new RelationService();
            userService = new UserService();
            MyVisits = new System.Collections.ObjectModel.ObservableCollection<UserVisitData>();
            MyVisitors = new System.Collections.ObjectModel.ObservableCollection<UserVisitData>();
            GetVisitCommand = new Command(async () => await GetUserVisitCommand());
            GetVisitorCommand = new Command(async () => await GetUserVisitorCommand());
            DelVisitCommand = new Command(async () => await DelUserVisitCommand());
            DelVisitorCommand = new Command(async () => await DelUserVisitorCommand());
            RefreshVisitCommand = new Command(async () => await RefreshUserVisitCommand());
        }

        /// <summary>
        /// The list is cleared even when the delete reports false, so the screen empties whatever
        /// the server outcome. The success message is keyed on a new FootprintPage instance.
        /// </summary>
        async Task DelUserVisitCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await userService.DelUserVisitAsync(forceRefresh: true);
                // If the delete throws, this Clear is skipped and the old rows stay on screen.
                MyVisits.Clear();
                // The page counter isn't reset here, so a fetch after a delete asks for the page
                // after the last one loaded, not page 0.
                if (result)
                {
                    MessagingCenter.Send(new FootprintPage(), "delres", "success");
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
        /// <summary>
        /// Same as the visit delete, except the success message is keyed on a new VisitPage.
        /// </summary>
        async Task DelUserVisitorCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await userService.DelUserVisitorAsync(forceRefresh: true);
                MyVisitors.Clear();
                if (result)
                {
                    MessagingCenter.Send(new VisitPage(), "delres", "success");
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
        /// <summary>
        /// Resets to the first page and replaces MyVisits with it. Clearing happens after the
        /// fetch, so a thrown request leaves the old list on screen.
        /// </summary>
        async Task RefreshUserVisitCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // The reset comes before the await, so a thrown request leaves the counter at 0
                // under the old rows. A later GetVisitCommand then fetches page 0 again and
                // appends it to what is shown.
                PageIndex_Visit = 0;
                var result = await DataStore.GetUserVisitAsync(PageIndex_Visit, forceRefresh: true);
                MyVisits.Clear();
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        MyVisits.Add(item);
                    }
                    // After a successful refresh the counter is 1, so the next GetVisitCommand
                    // continues with the second page.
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
        async Task GetUserVisitCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Shares PageIndex_Visit with the refresh, so calls made after a refresh continue
                // from where the refresh left the counter.
                var result = await DataStore.GetUserVisitAsync(PageIndex_Visit, forceRefresh: true);
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        MyVisits.Add(item);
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
        /// <summary>
        /// The visitor list has no refresh command, so it only grows until DelVisitorCommand clears
        /// it, and PageIndex_Visitor only goes up.
        /// </summary>
        async Task GetUserVisitorCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await DataStore.GetUserVisitorAsync(PageIndex_Visitor, forceRefresh: true);
                // A null page leaves the counter unchanged, so the same page is asked for on the
                // next call.
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        MyVisitors.Add(item);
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
