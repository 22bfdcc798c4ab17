/*
 * ViewCell subclass with a bindable SelectedItemBackgroundColor of type Color, registered with a
 * null default; the wrapper property reads and writes only through that bindable property.
 */
using Xamarin.Forms;

namespace Voice.Controls
{
    public class ViewCellWithSelectItemBackgroundColor : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
          BindableProperty.Create("SelectedItemBackgroundColor", typeof(Color), typeof(ViewCellWithSelectItemBackgroundColor), null);

        public Color SelectedItemBackgroundColor
        {
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
        }
    }
}
