/*
 * Sets up a two-button navigation strip and keeps one button shown as selected. The constructor
 * sizes both scaling grids to MainPage's core TV width. It then has the main thread turn the app's
 * navigation bar white and ask the platform status-bar service for the light theme. Each click
 * handler gives its own button the filled colour pair and the other button the inverted pair.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavBar : StackLayout
    {
        public NavBar()
        {
            InitializeComponent();
            ScaleGrid.WidthRequest = MainPage.CORE_TV_WIDTH;
            In_ScaleGrid.WidthRequest = MainPage.CORE_TV_WIDTH;
            // Runs on the main thread because it changes the app-wide navigation bar and the
            // native status bar.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                NavigationPage bar = Application.Current.MainPage as NavigationPage;
                IStatusBarStyleManager set = DependencyService.Get<IStatusBarStyleManager>();
                bar.BarBackgroundColor = Color.White;
                set.SetLightTheme();
            });
        }
        public void ScheduleBtnClicked(object sender, EventArgs e)
        {
            // The null checks let the handler skip either button that the XAML has not yet
            // created.
            if (ScheduleBtn != null) {
                ScheduleBtn.TextColor = Color.FromRgb(250,250,250);
                ScheduleBtn.BackgroundColor = Color.FromRgb(146, 17, 212);
                
            }
            if (TaskBtn != null)
            {
                TaskBtn.TextColor = Color.FromRgb(204,92,248);
                TaskBtn.BackgroundColor = Color.FromRgb(250, 250, 250);
            }
        }
        public void TaskBtnClicked(object sender, EventArgs e)
        {
            if (ScheduleBtn != null)
            {
                ScheduleBtn.TextColor = Color.FromRgb(204, 92, 248);
                ScheduleBtn.BackgroundColor = Color.FromRgb(250, 250, 250);

            }
            if (TaskBtn != null)
            {
                TaskBtn.TextColor = Color.FromRgb(250, 250, 250);
                TaskBtn.BackgroundColor = Color.FromRgb(146, 17, 212);
            }
        }
    }
}
