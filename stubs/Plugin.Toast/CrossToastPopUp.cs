// Stand-in for CrossToastPopUp of the outside package Plugin.Toast: the phone's toast.
namespace Plugin.Toast
{
    public class CrossToastPopUp
    {
        public static CrossToastPopUp Current { get; } = new CrossToastPopUp();

        public void ShowToastMessage(string message, Plugins.Toast.Abstractions.ToastLength toastLength) { }
        public void ShowToastSuccess(string message, Plugins.Toast.Abstractions.ToastLength toastLength) { }
        public void ShowToastError(string message, Plugins.Toast.Abstractions.ToastLength toastLength) { }
        public void ShowToastWarning(string message, Plugins.Toast.Abstractions.ToastLength toastLength) { }
    }
}
