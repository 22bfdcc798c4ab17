/*
 * Shows an update prompt for the VerInfoRemote given to the constructor, and fills DescrMsg with a
 * numbered list built from its '|'-separated NewDesc when the page appears. The button handlers go
 * through the IWPF dependency service: updating calls CheckUpdate, while closing either closes
 * this page or takes another path, depending on what
 * SetOrGetIsNormalStartupApplicationAndStartup(3, "") returns. When IsQzUpdate is set, the cancel
 * and later buttons are hidden and closing starts the update instead.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Linq;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatingPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor and read by every handler, so it must be non-null before the
        /// page appears.
        /// </summary>
        VerInfoRemote VerInfoRemoteF;
        public UpdatingPage(VerInfoRemote VerInfoRemote)
        {
            InitializeComponent();
            VerInfoRemoteF = VerInfoRemote;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Device.BeginInvokeOnMainThread(() =>
            {
                string NewDesc = string.Empty;
                try
                {
                    if (VerInfoRemoteF.IsQzUpdate)
                    {                        
                        BtnCancel.IsVisible = false;
                        BtnAfter.IsVisible = false;
                    }

                    if (VerInfoRemoteF.NewDesc.Split('|').Count() > 0)
                    {
                        // Each '|' segment gets a 1-based number and a line break, so "Fix A|Add
                        // B" becomes "1.Fix A\r\n2.Add B\r\n".
                        for (int i = 0; i < VerInfoRemoteF.NewDesc.Split('|').Count(); i++)
                        {
                            NewDesc += (i + 1).ToString() + "." + VerInfoRemoteF.NewDesc.Split('|')[i] + "\r\n";
                        }
                    }
                    else
                    {
                        if (!VerInfoRemoteF.NewDesc.Trim().Equals(""))
                        {
                            NewDesc = "1." + VerInfoRemoteF.NewDesc;
                        }
                    }
                }
                catch
                {
                    // If building the list threw, the whole description is shown as a single entry
                    // numbered 1.
                    if (!VerInfoRemoteF.NewDesc.Trim().Equals(""))
                    {
                        NewDesc = "1." + VerInfoRemoteF.NewDesc;
                    }
                }

                // Assigned after the try/catch, so the label is set even when building the list
                // failed.
                this.DescrMsg.Text = NewDesc;                                            
            });
        }
        void BtnOff(object sender, EventArgs e)
        {
            // A true result closes only this page by its title; otherwise the main window is
            // closed.
            if (DependencyService.Get<IWPF>().SetOrGetIsNormalStartupApplicationAndStartup(3, ""))
            {
                DependencyService.Get<IWPF>().Close(this.Title, this, true);
            }
            else
            {
                DependencyService.Get<IWPF>().MainClose();
            }
        }
        void BtnClose(object sender, EventArgs e)
        {
            //强制更新，不接受关闭选项
            if (VerInfoRemoteF.IsQzUpdate)
            {
                DependencyService.Get<IWPF>().CheckUpdate(VerInfoRemoteF, true);//升级强制
                return;
            }

            if (DependencyService.Get<IWPF>().SetOrGetIsNormalStartupApplicationAndStartup(3, ""))
            {
                DependencyService.Get<IWPF>().Close(this.Title, this, true);
            }
            else
            {
                // When the mode 3 check is false, nothing is closed; mode 2 is called with "true"
                // and then mode 1.
                DependencyService.Get<IWPF>().SetOrGetIsNormalStartupApplicationAndStartup(2, "true");
                DependencyService.Get<IWPF>().SetOrGetIsNormalStartupApplicationAndStartup(1, "");
            }
        }

        void Updating_Clicked(object sender, EventArgs e)
        {
            // Passes true, as the forced branch of BtnClose does.
            DependencyService.Get<IWPF>().CheckUpdate(VerInfoRemoteF, true);
        }



        void Button_Clicked(object sender, EventArgs e)
        {
        }
    }
}
