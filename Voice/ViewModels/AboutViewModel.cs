/*
 * Supplies a fixed page title, a Count property that raises change notifications, and a command
 * that opens a fixed web address through the device.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        private int _count;
        public AboutViewModel()
        {
            Title = "About";
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://xamarin.com/platform")));
        }

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        public ICommand OpenWebCommand { get; }
    }
}
