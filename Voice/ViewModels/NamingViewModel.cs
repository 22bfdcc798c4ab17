/*
 * Two view models load naming data from NamingService, and user info from UserService, into
 * bindable collections and properties that Xamarin.Forms commands fill. NamingRightViewModel keeps
 * four collections: a paged history of the user's own namings, a paged history of being named, a
 * combined current list and a current being-named list. Its paging counters are public fields
 * shared across calls. NamingSelectViewModel loads one naming item, a product list and another
 * user's info by id. Every loader catches and discards exceptions, so a failed request leaves a
 * collection unchanged, or empty where it was cleared before the request.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;

using Xamarin.Forms;

namespace Voice.ViewModels
{
	public class NamingRightViewModel : BaseViewModel
	{
        public NamingService DataStore = new NamingService();
		private ObservableCollection<NamingDataItem> _naming;
		private ObservableCollection<NamingDataItem> _mynaming;
		private ObservableCollection<NamingDataItem> _benaminghistory;
		private ObservableCollection<NamingDataItem> _benaming;
		/// <summary>
		/// Page_Num is the index of the next page of the user's own history to request. Total_Num
		/// is the count reported by the last reply. Page_Num_Be is a separate counter for the
		/// being-named history, and nothing in this class resets it.
		/// </summary>
		public int Page_Size = 8;
		public int Page_Num = 0;
		public int Total_Num = 0;

		public int Page_Num_Be = 0;

		private UserInfoData userInfo;

		public bool IsRefreshing;

		public ObservableCollection<NamingDataItem> Namings
		{
			get { return _naming; }
			set { SetProperty(ref _naming, value); }
		}

		public ObservableCollection<NamingDataItem> MyNamingsHistory
		{
			get { return _mynaming; }
			set { SetProperty(ref _mynaming, value, "MyNamings"); }
		}

		public ObservableCollection<NamingDataItem> BeNamingsHistory
		{
			get { return _benaminghistory; }
			set { SetProperty(ref _benaminghistory, value); }
		}

		public ObservableCollection<NamingDataItem> BeNaming
		{
			get { return _benaming; }
			set { SetProperty(ref _benaming, value); }
		}

		public Command LoadMyNammingHistoryCommand { get; set; }
		public Command LoadBeNamingHistoryCommand { get; set; }
		public Command LoadMyNamingsCommand { get; set; }
		public Command LoadBeNamingCommand { get; set; }
		public Command LoadUserInfoCommand { get; set; }
		public System.Windows.Input.ICommand ClickNamingCommand { get; set; }

		public NamingRightViewModel()
		{
			Title = "Browse";

			MyNamingsHistory = new ObservableCollection<NamingDataItem>();
			Namings = new ObservableCollection<NamingDataItem>();
			BeNamingsHistory = new ObservableCollection<NamingDataItem>();
			BeNaming = new ObservableCollection<NamingDataItem>();


			// The command parameter is a page index; null means reload from the first page.
			LoadMyNammingHistoryCommand = new Command<object>(async (page_index) =>
		   {
			   await ExecuteLoadMyNammingHistoryCommand(page_index);
		   });

			LoadBeNamingHistoryCommand = new Command(async () => await ExecuteLoadBeNamingHistoryCommand());

			LoadMyNamingsCommand = new Command(async () => await ExecuteLoadNammingsCommand());

			LoadBeNamingCommand = new Command(async () => await ExecuteLoadBeNammingCommand());

			LoadUserInfoCommand = new Command(async () => await ExecuteLoadUserInfoCommand());
		}

		async Task ExecuteLoadMyNammingHistoryCommand(object page_index)
		{
			// The busy guard stops overlapping loads that would race on Page_Num and append pages
			// twice.
			if (IsBusy)
				return;
			IsBusy = true;
			try
			{
				// Stops once the next page would start at or past the reported total. Example: Total_Num
				// 20, Page_Size 8, Page_Num 3 gives 24 >= 20, so nothing loads. While Total_Num is
				// 0 (before the first reply) this check never fires.
				if (Page_Num * Page_Size >= Total_Num && Total_Num > 0)
				{
					IsBusy = false;
					IsRefreshing = false;
					return;
				}
				// A null index restarts at page 0 and empties the list. Any other value is parsed
				// from its string form, so a non-numeric value throws, is caught below, and the
				// finally block still clears the busy flags.
				if (page_index == null)
				{
					Page_Num = 0;
					MyNamingsHistory.Clear();
				}
				else
				{
					Page_Num = int.Parse(page_index.ToString());
				}
                var items = await DataStore.GetMyNamingHistoryAsync(2, Page_Num, Page_Size, true);
				if (items != null)
				{
					Total_Num = items.count;
					foreach (var item in items.data)
					{
						MyNamingsHistory.Add(item);
					}
					// The page advances only on a non-null reply, so a failed call requests the
					// same page again next time.
					Page_Num++;
				}

			}
			catch (Exception)
			{
			}
			finally
			{
				IsBusy = false;
				IsRefreshing = false;
			}
		}


		async Task ExecuteLoadBeNamingHistoryCommand()
		{
			try
			{
                // This loader has no busy guard and no total check; it keeps appending pages as
                // long as replies are non-null.
                var items = await DataStore.GetBeNamingHistoryAsync(2, Page_Num_Be, Page_Size, true);
				if (items != null)
				{
					// The list is emptied only on the first page, so later pages append to earlier
					// ones.
					if (Page_Num_Be == 0)
					{
						BeNamingsHistory.Clear();
					}
					foreach (var item in items)
					{
						BeNamingsHistory.Add(item);
					}
					Page_Num_Be++;
				}
			}
			catch (Exception)
			{

			}
		}


		async Task ExecuteLoadNammingsCommand()
		{

			try
			{
				// The list is cleared before both requests, so the first group of items always
				// comes before the second group after a reload.
				Namings.Clear();
				var items = await DataStore.GetNamingsAsync(1, 0, 0, 0, 20, true);
				if (items != null)
				{
					foreach (var item in items)
					{
						Namings.Add(item);
					}
				}

                var uItems = await DataStore.GetMyNamingHistoryAsync(3, 0, 50, true);
				if (uItems != null)
				{
					foreach (var item in uItems.data)
					{
						Namings.Add(item);
					}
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

		async Task ExecuteLoadBeNammingCommand()
		{
			try
			{
				BeNaming.Clear();
                var items = await DataStore.GetBeNamingAsync(0, true);
				if (items != null)
				{
					foreach (var item in items)
					{
						BeNaming.Add(item);
					}
				}

			}
			catch (Exception)
			{

			}
		}

		public UserInfoData UserInfo
		{
			get { return userInfo; }
			set { SetProperty(ref userInfo, value); }
		}



		async Task ExecuteLoadUserInfoCommand()
		{

			try
			{
                // UserInfo is replaced only on a non-null reply, so a failure keeps the previous
                // value.
                var user = await new UserService().GetUserInfoAsync(true);
				if (user != null)
				{
					UserInfo = user;
				}
			}
			catch
			{

			}
		}
	}

	public class NamingSelectViewModel : BaseViewModel
	{
        public NamingService DataStore = new NamingService();
		private NamingDataItem _naming;
		private ObservableCollection<ProductData> _moneylist;


		public NamingDataItem Naming
		{
			get { return _naming; }
			set { SetProperty(ref _naming, value); }
		}
		public ObservableCollection<ProductData> MoneyList
		{
			get { return _moneylist; }
			set { SetProperty(ref _moneylist, value); }
		}

		public Command LoadNammingCommand { get; set; }
		public Command LoadMoneyListCommand { get; set; }
		public Command LoadUserInfoCommand { get; set; }

		public NamingSelectViewModel()
		{
			Title = "Browse";
			Naming = new NamingDataItem();
			MoneyList = new ObservableCollection<ProductData>();
			LoadNammingCommand = new Command<object>((arg) =>
		   {
			   // The argument is passed through unchanged; exceptions from the load are caught
			   // inside the method.
			   ExecuteLoadNammingCommandAsync(arg);
		   });

			LoadMoneyListCommand = new Command(async () => await ExecuteLoadMoneyListCommand());

			LoadUserInfoCommand = new Command<object>(async (arg) => await ExecuteLoadUserInfoCommand(arg));
		}


		async Task ExecuteLoadNammingCommandAsync(object naming_user_id)
		{
			try
			{
                // The argument must be a boxed int; any other type throws InvalidCastException,
                // which is caught, and Naming keeps its previous value.
                var items = await DataStore.GetBeNamingAsync((int)naming_user_id, true);
				if (items != null)
				{
					// Each item overwrites Naming in turn, so the last item wins. An empty result
					// leaves the previous value.
					foreach (var item in items)
					{
						Naming = item;
					}
				}
			}
			catch (Exception)
			{
			}

		}

		async Task ExecuteLoadMoneyListCommand()
		{
			try
			{
                var items = await DataStore.GetNamingSettingsAsync(5, true);
				if (items != null)
				{
					// The list is cleared only after a non-null reply, so a failed request keeps
					// the old products on screen.
					MoneyList.Clear();
					foreach (var item in items)
					{
						MoneyList.Add(item);
					}
				}


			}
			catch (Exception)
			{
			}
		}
		private UserInfoData userInfo;
		public UserInfoData UserInfo
		{
			get { return userInfo; }
			set { SetProperty(ref userInfo, value); }
		}

		async Task ExecuteLoadUserInfoCommand(object arg)
		{

			try
			{
				// As with the naming load, a non-int argument throws on this cast and UserInfo
				// stays unchanged.
				int user_id = (int)arg;
                var user = await new UserService().GetUserInfoByUserIDAsync(user_id, true);
				if (user != null)
				{
					UserInfo = user;
				}
			}
			catch
			{

			}
		}
	}
}
