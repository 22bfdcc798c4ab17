/*
 * Shows a page whose list holds two fixed entries, which the constructor builds in Items and binds
 * as the list's items after the page's XAML has loaded.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListViewPage : ContentPage
	{
		public IList<datas> Items { get; set; }
		public class datas
		{
			public string id { get; set; }
			public string name { get; set; }
		}
		public ListViewPage ()
		{
			// This must run before the binding below, or MyListView is still null.
			InitializeComponent ();
			Items = new List<datas>();
			Items.Add(new datas { id = "1", name = "A" });
			Items.Add(new datas { id = "2", name = "B" });
			MyListView.ItemsSource = Items;
		}

        void MyListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
	}
}
