/*
 * Page code-behind that wires two pickers to labels and a row of selectable frames. Tapping an
 * area focuses a picker, each picker's selection is copied into its label as text, and tapping a
 * frame makes it the only highlighted one among its siblings.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextNeedsPage : ContentPage
    {
        public TextNeedsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = new TextNeddsViewModel();
        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its list, so tapping the wrapper behaves like tapping the
            // picker.
            ServicePicker.Focus();
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            selser.Text = ServicePicker.SelectedItem.ToString();
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
           PlatformPicker.Focus();
        }

        private void PlatformPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            platser.Text = PlatformPicker.SelectedItem.ToString();
        }

        public string[] datas = new string[] {"1", "2", "3","4","5","6","7"};

        private void Games_Tapped(object sender, EventArgs e)
        {
            // All sibling frames are reset to unselected colours first, so only the tapped frame
            // ends up highlighted; every child must be a Frame whose first child is a Label.
            foreach (var item in ((FlexLayout)((Frame)sender).Parent).Children)
            {
                ((Frame)item).BackgroundColor = Color.FromHex("e7eaf0");
                ((Label)((Frame)item).Children[0]).TextColor= Color.FromHex("141418");
            }

            var frame=(Frame)sender;
            frame.BackgroundColor = Color.FromHex("9f87fc");
            ((Label)frame.Children[0]).TextColor = Color.FromHex("ffffff");
        }

        class SampleClass
        {
            public int Id { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Returning Name makes the object show as its name wherever it is displayed as text.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }


        }
    }
}
