/*
 * Extends the Xamarin.Forms ListView with scroll-to-end loading: when the last item of an IList
 * source appears, it runs LoadMoreCommand after a short delay. The bindable LoadStatus drives the
 * footer. Each change goes through OnLoadStatusChanged to NotifyLoadStatus, which shows one of the
 * prebuilt footer layouts or clears the footer on the main thread. CanLoadMore, LoadStatus and
 * LastItem together decide whether an appearing item may start a load.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;

namespace Voice
{
	public class LoadMoreListView : Xamarin.Forms.ListView
	{
		private readonly StackLayout LoadingContent;
		private readonly StackLayout LoadMoreContent;
		private readonly StackLayout NoDataContent;

		/// <summary>
		/// Last item that started a load. If that item appears again, for example after scrolling
		/// away and back while the list still has 20 items, no new load starts until a different
		/// last item appears.
		/// </summary>
		private object LastItem;

		/// <summary>
		/// Rows are recycled, and on iOS separators run the full width. The three footers are built
		/// once here and reused by NotifyLoadStatus.
		/// </summary>
		public LoadMoreListView() : base(ListViewCachingStrategy.RecycleElement)
		{
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.ListView.SetSeparatorStyle(this, SeparatorStyle.FullWidth);

			LoadingContent = CreateFooter("正在加载中...");
			LoadMoreContent = CreateFooter("上拉加载更多");
			NoDataContent = CreateFooter("没有更多了");

			ItemAppearing += LoadMoreListView_ItemAppearing;

			LoadStatus = LoadMoreStatus.StatusDefault;
		}

		private void LoadMoreListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			// Only IList sources can be indexed here. A load already running, StatusNoData or
			// CanLoadMore being false ends the handler.
			if (!(ItemsSource is IList list) || LoadStatus == LoadMoreStatus.StatusNoData || LoadStatus == LoadMoreStatus.StatusLoading || !CanLoadMore)
			{
				return;
			}

			// Triggers only for the final item, only when the command can run, and never for the
			// item that started the previous load.
			if (e.Item == list[list.Count - 1] && LoadMoreCommand != null && LoadMoreCommand.CanExecute(null) && LastItem != e.Item)
			{
				Footer = null;
				LastItem = e.Item;
				// Setting Loading shows LoadingContent through OnLoadStatusChanged, and the guard
				// above then blocks further triggers.
				LoadStatus = LoadMoreStatus.StatusLoading;

				// After 600 ms the command runs on the main thread. The status then returns to
				// Default, which clears the footer and allows the next trigger.
				Task.Delay(600).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
				{
					Console.WriteLine("------ItemAppearing: begin load more--------");
					LoadMoreCommand.Execute(null);
					LoadStatus = LoadMoreStatus.StatusDefault;
				}));
			}
		}

		private StackLayout CreateFooterContent(string content, bool indicator = false)
		{
			StackLayout stackLayout = new StackLayout
			{
				Spacing = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.Transparent
			};
			// The footer content is a centered 40×40 animated image loaded from the gif file.
			CachedImage layout = new CachedImage()
			{
				Source = ImageSource.FromFile("loding.gif"),
				Aspect = Aspect.AspectFill,
				WidthRequest=40,
				BackgroundColor = Color.Transparent,
				HeightRequest=40,
				VerticalOptions=LayoutOptions.Center,
				HorizontalOptions=LayoutOptions.Center
				
			};
			stackLayout.Children.Add(layout);
			return stackLayout;
		}

		private StackLayout CreateFooter(string content, bool hasIndicator = false)
		{
			var layout = new StackLayout()
			{
				Spacing = 0,
				BackgroundColor = Color.Transparent,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 50
			};

			// On WPF the centered 50-high row is replaced by a plain 1-high horizontal row.
			if (Device.RuntimePlatform == Device.WPF)
			{
				layout = new StackLayout
				{
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					HeightRequest = 1
				};
			}

			var footer = CreateFooterContent(content, hasIndicator);
			layout.Children.Add(footer);

			return layout;
		}

		public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(LoadMoreListView), null, BindingMode.OneWay);

		public ICommand LoadMoreCommand
		{
			get
			{
				return (ICommand)base.GetValue(LoadMoreCommandProperty);
			}

			set
			{
				base.SetValue(LoadMoreCommandProperty, value);
			}
		}

		public static readonly BindableProperty CanLoadMoreProperty = BindableProperty.Create(nameof(CanLoadMore), typeof(bool), typeof(LoadMoreListView), false, BindingMode.OneWay);

		public bool CanLoadMore
		{
			get
			{
				return (bool)GetValue(CanLoadMoreProperty);
			}

			set
			{
				base.SetValue(CanLoadMoreProperty, value);
			}
		}

		/// <summary>
		/// Every change to this value calls OnLoadStatusChanged, so setting it from a binding or
		/// from code updates the footer.
		/// </summary>
		public static readonly BindableProperty LoadStatusProperty = BindableProperty.Create(propertyName: nameof(LoadStatus), returnType: typeof(LoadMoreStatus), declaringType: typeof(LoadMoreListView), defaultValue: LoadMoreStatus.StatusDefault, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnLoadStatusChanged);

		public LoadMoreStatus LoadStatus
		{
			get
			{
				return (LoadMoreStatus)GetValue(LoadStatusProperty);
			}

			set
			{
				SetValue(LoadStatusProperty, value);
			}
		}

		private static void OnLoadStatusChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var loadMoreListView = (LoadMoreListView)bindable;
			loadMoreListView.NotifyLoadStatus((LoadMoreStatus)newValue);
		}

        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(propertyName: nameof(Name), returnType: typeof(string), declaringType: typeof(LoadMoreListView), defaultValue: "", defaultBindingMode: BindingMode.OneWay);

        public string Name
        {
            get
            {
                return (string)GetValue(ItemsProperty);
            }

            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public void NotifyLoadStatus(LoadMoreStatus loadStatus)
		{
			// Footer is changed on the main thread, so the status may be set from any thread.
			// HasData shows LoadMoreContent and Loading shows LoadingContent; Default, NoData and
			// any other value remove the footer.
			Device.BeginInvokeOnMainThread(() =>
			{
				switch (loadStatus)
				{
					case LoadMoreStatus.StatusDefault:
						Footer = null;
						break;
					case LoadMoreStatus.StatusLoading:
						Footer = LoadingContent;
						break;
					case LoadMoreStatus.StatusHasData:
						Footer = LoadMoreContent;
						break;
					case LoadMoreStatus.StatusNoData:
						Footer = null;
						break;
					default:
						Footer = null;
						break;
				}
			});
		}
	}
}
