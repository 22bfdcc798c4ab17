using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Recommended users, appended page by page (user/recommend, all games); a refresh starts
    /// again from the first page and a swipe removes one row.
    /// </summary>
    public class CollectionViewModel : BaseViewModel
    {
        public int PageIndex = 0;
        public ObservableCollection<UserInfoData> UsersRecommend { get; set; } = new ObservableCollection<UserInfoData>();
        private bool isRefreshing;
        public bool IsRefreshing { get { return isRefreshing; } set { SetProperty(ref isRefreshing, value); } }
        public Command LoadItemsCommand { get; set; }
        public Command RefreshCommand { get; set; }
        public Command DeleteCommand { get; set; }

        public CollectionViewModel()
        {
            LoadItemsCommand = new Command(async () => await LoadItems());
            RefreshCommand = new Command(async () =>
            {
                PageIndex = 0;
                UsersRecommend.Clear();
                await LoadItems();
                IsRefreshing = false;
            });
            DeleteCommand = new Command(item => UsersRecommend.Remove(item as UserInfoData));
        }

        async Task LoadItems()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var items = await new UserService().GetHomeRecommendAsync(0, PageIndex, 1, true, 8);
                if (items != null && items.code == 1 && items.data != null && items.data.Count > 0)
                {
                    foreach (var item in items.data)
                        UsersRecommend.Add(item);
                    PageIndex++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
