/*
 * Popup for muting a chat partner: each tapped option's parameter becomes a duration, which is
 * sent with the partner's id through the match chat view model's command before the popup closes
 * and a short toast appears.
 */
using System;
using System.Collections.Generic;

using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchChatStopPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private ViewModels.MatchChatViewModel viewModel;
        public int to_user_id;

        public MatchChatStopPopPage(object roomViewModel, int _to_user_id )
        {
            InitializeComponent();
            // Both fields are set only when the passed object is a MatchChatViewModel; otherwise
            // they keep their defaults.
            if (roomViewModel is ViewModels.MatchChatViewModel)
            {
                viewModel = (roomViewModel as ViewModels.MatchChatViewModel);
                to_user_id = _to_user_id;
            }
        }

        void cancel_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopAllPopupAsync( );
        }


        void diable_Tapped(object sender, System.EventArgs e)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("user_id", to_user_id);
            // The tap parameter must be an integer string, so "30" yields time 30; anything else
            // makes int.Parse throw.
            dic.Add("time", int.Parse(((TappedEventArgs)e).Parameter.ToString()));
            viewModel.setChatDisableCommand.Execute(dic);

            // Only the top popup is popped, unlike cancel.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("禁言成功", Plugins.Toast.Abstractions.ToastLength.Short);
        }
    }
}
