/*
 * Builds an entry banner for one message, showing the item's entry-frame image and the user's name
 * with a fixed suffix, then slides the layout sideways.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]     // Compiles XAML to C#, instead of having to parse it at run-time
    public partial class EnterFrameViewCell : AbsoluteLayout
    {
        public MessageData Item;
        public EnterFrameViewCell(MessageData item)
        {
            InitializeComponent();
            // With a null item no content is set, Item stays null and the view does not move.
            if (item != null)
            {
                Item = item;
                approachBImg.Source = (ImageSource)item.Enter_frame;
                labelText.Text = item.User_name + " 来了";
                this.Opacity = 1;
                
                // Moves the view 120 units right over 300 ms; the returned task isn't awaited, so
                // the constructor returns while the animation runs.
                this.TranslateTo(120, 0, 300, Easing.Linear);
            }
        }

          
        private void UserGift_Clicked(object sender, EventArgs e)
        {

        }
    }
}
