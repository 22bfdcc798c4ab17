using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Places for a post's location: the places matching Query near Location ("lat,lng"), ten a
    /// page; LoadPlaceCommand loads page Page_Num afresh, LoadPlaceMoreCommand appends the next.
    /// </summary>
    public class MapLocationViewModel : BaseViewModel
    {
        public FoundService DataStore;
        public string Query = "";
        public string Location = "";
        public int Page_Num = 0;
        public ObservableCollection<ResultsItem> Place { get; set; } = new ObservableCollection<ResultsItem>();
        public Command LoadPlaceCommand { get; set; }
        public Command LoadPlaceMoreCommand { get; set; }

        public MapLocationViewModel()
        {
            Title = "所在位置";
            DataStore = new FoundService();
            LoadPlaceCommand = new Command(async () => await LoadPlace(false));
            LoadPlaceMoreCommand = new Command(async () => await LoadPlace(true));
        }

        async Task LoadPlace(bool more)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                if (more)
                    Page_Num++;
                var places = await DataStore.GetPlaceByBaiduAsync(Query ?? "", Location ?? "", Page_Num, true);
                if (!more)
                    Place.Clear();
                foreach (var place in places)
                    Place.Add(place);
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
