/*
 * Shows message, success, error and warning toasts, choosing a path for each platform. On iOS each
 * method resolves an IPlunginToast through Xamarin.Forms DependencyService and passes the message,
 * a fixed background colour and #ffffff text. The toastLength argument is not forwarded there, so
 * the implementation's bLong default of false applies. On other platforms the call is passed
 * unchanged to Plugin.Toast.CrossToastPopUp.Current, a separate type in another namespace. Callers
 * reach these methods through the static Current field, and the class keeps no other state.
 */
namespace Plugins.Toast
{
    /// <summary>
    /// Cross toast popUp.
    /// </summary>
	public class CrossToastPopUp
    {
        public CrossToastPopUp()
        {
        }

        public void Inint()
        {
                
        }

        #region + message toast
        /// <summary>
        /// Shows the toast message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="toastLength">Toast length.</param>
        public void ShowToastMessage(string message, Abstractions.ToastLength toastLength = Abstractions.ToastLength.Short)
        {
            // The platform is checked on every call. If no IPlunginToast implementation is
            // registered, DependencyService.Get returns null and the call throws
            // NullReferenceException.
            if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.iOS)
            {
                Xamarin.Forms.DependencyService.Get<IPlunginToast>().ShowToastMessage(message, "#000000", "#ffffff");

            }
            else
            {
                // Plugin.Toast, without the s, is a different namespace from Plugins.Toast, so
                // this call does not re-enter this method.
                Plugin.Toast.CrossToastPopUp.Current.ShowToastMessage(message, toastLength);
            }
        }

        #endregion

        #region + message toast
        /// <summary>
        /// Shows the toast success.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="toastLength">Toast length.</param>
        public void ShowToastSuccess(string message, Abstractions.ToastLength toastLength = Abstractions.ToastLength.Short)
        {
            if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.iOS)
            {
                // The four methods differ only in their background colour string and in which
                // method they call off iOS.
                Xamarin.Forms.DependencyService.Get<IPlunginToast>().ShowToastMessage(message, "#70B771", "#ffffff");

            }
            else
            {
                Plugin.Toast.CrossToastPopUp.Current.ShowToastSuccess(message, toastLength);
            }
        }

        #endregion

        #region + message toast
        /// <summary>
        /// Shows the toast error.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="toastLength">Toast length.</param>
        public void ShowToastError(string message, Abstractions.ToastLength toastLength = Abstractions.ToastLength.Short)
        {
            if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.iOS)
            {
                Xamarin.Forms.DependencyService.Get<IPlunginToast>().ShowToastMessage(message, "#9f333c", "#ffffff");

            }
            else
            {
                Plugin.Toast.CrossToastPopUp.Current.ShowToastError(message, toastLength);
            }
        }

        #endregion

        #region + message toast
        /// <summary>
        /// Shows the toast warning.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="toastLength">Toast length.</param>
        public void ShowToastWarning(string message, Abstractions.ToastLength toastLength = Abstractions.ToastLength.Short)
        {
            if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.iOS)
            {
                Xamarin.Forms.DependencyService.Get<IPlunginToast>().ShowToastMessage(message, "#faaa1d", "#ffffff");

            }
            else
            {
                Plugin.Toast.CrossToastPopUp.Current.ShowToastWarning(message, toastLength);
            }
        }

        #endregion

        /// <summary>
        /// Shared instance created when the type is initialized. Because it is a public field
        /// rather than a read-only property, callers can replace it.
        /// </summary>
        public static CrossToastPopUp Current = new CrossToastPopUp();
    }
}
