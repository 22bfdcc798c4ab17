/*
 * Adds IsVisible and IsChecked to the message view model. Both flags start false and raise change
 * notifications through SetProperty. The constructor only passes the id on to the base class.
 */
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public abstract class AbstractCheckedMessageViewModel : AbstractMessageViewModel
    {
        #region
        private bool _IsVisible;
        public bool IsVisible
        {
            get { return _IsVisible; }
            set { SetProperty(ref _IsVisible, value); }
        }
        #endregion
        #region
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }
        #endregion
        #region
        public AbstractCheckedMessageViewModel(int MyId) : base(MyId)
        {
        }
        #endregion
    }
}
