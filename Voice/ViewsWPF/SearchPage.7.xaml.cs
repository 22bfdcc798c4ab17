/*
 * Supplies a data template for the search page whose factory builds a label showing a fixed
 * placeholder text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Runtime.Serialization.Json;
using Voice.Model;
using Acr.UserDialogs;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        private DataTemplate CreateLoadingTemplate()
        {
            // The factory runs on each instantiation of the template, so every use gets its own
            // new Label instead of a shared one.
            return new DataTemplate(() =>
            {
				Label l = new Label();
				l.SetValue(Label.TextProperty, "加载中......");
				return (object)l;
			});
        }

    }
}
