using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// The desktop pages' picker: a Picker with the two settings their XAML gives it. On the
    /// desktop head its renderer reads them (IsEditable: whether text can be typed; PlaceHolder:
    /// the text shown while nothing is selected).
    /// </summary>
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty IsEditableProperty =
            BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(CustomPicker), true);

        public static readonly BindableProperty PlaceHolderProperty =
            BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(CustomPicker), string.Empty);

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }
    }
}
