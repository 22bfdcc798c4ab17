/*
 * Holds one message's text, a timestamp kept as a string, and a private flag; each setter goes
 * through SetProperty so bound views refresh when a value changes.
 */
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class MessageViewModel : BaseViewModel
    {
        /// <summary>
        /// Protected so subclasses can read the fields, but writing them directly skips change
        /// notification.
        /// </summary>
        protected bool _IsPrivate;
        protected string _MessageDateTime;
        protected string _Message;

        public bool IsPrivate
        {
            get { return _IsPrivate; }
            set { SetProperty(ref _IsPrivate, value); }
        }

        public string MessageDateTime
        {
            get { return _MessageDateTime; }
            set { SetProperty(ref _MessageDateTime, value); }
        }

        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }
    }
}
