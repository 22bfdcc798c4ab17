/*
 * Code-behind for a Xamarin.Forms page that fills a list with two fixed id/name rows and binds
 * them to the XAML-defined listView. Tapping an image inside a row enlarges that row and
 * re-measures its cell.
 */
using System;

using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListViewPage : ContentPage {

		public IList<datas> Items { get; set; }
        public class datas
        {
            public string id { get; set; }
            public string name { get; set; }
        }
        public ListViewPage()
		{
            InitializeComponent();
            Items = new List<datas>();
            Items.Add(new datas { id = "1", name = "A"});
            Items.Add(new datas { id = "2", name = "B" });

            // Items is fully filled before binding because a plain List raises no change
            // notifications, so later additions would not appear.
            listView.ItemsSource = Items;
        }

        void MyListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
             
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            
        }

        void OnImageTapped(object sender, EventArgs args)
        {
            var gridImage = sender as Image;
            // The casts assume the XAML nesting of image inside StackLayout inside ViewCell.
            var tappedViewCell = (gridImage.Parent.Parent as ViewCell);
            if (gridImage.HeightRequest < 100000.00)
            {
                ((StackLayout)gridImage.Parent).HeightRequest = 200;
                gridImage.HeightRequest = 100;
                // Re-measures the cell so the new heights show in the list.
                tappedViewCell.ForceUpdateSize(); 
            }
        }
    }
}
