/*
 * Hosts a SocietyViewModel and loads the user's index data when the page is constructed. While the
 * page is visible, a true "hasguild" message makes it run the guild command. Each time the page
 * appears, it reloads the stored user name from the local database into userPhone. The window
 * buttons hand minimize and close to a platform service.
 */
namespace Voice.ViewsWPF
{
  using Microsoft.AspNetCore.SignalR.Client;
  using System;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;


  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class SocietyPage : ContentPage
  {
    ViewModels.SocietyViewModel _viewModel;
    public int invite_id = 0;
    public int guild_id = 0;
    public string userPhone;
    public SocietyPage()
    {
      InitializeComponent();
      // The same instance serves as the binding context and runs the commands.
      BindingContext = _viewModel = new ViewModels.SocietyViewModel();
      _viewModel.UserIndexCommand.Execute(null);
    }


    protected override void OnAppearing()
    {
      base.OnAppearing();

      // Removing the handler before adding it stops repeat appearances from stacking duplicate
      // handlers.
      MessagingCenter.Unsubscribe<ViewModels.SocietyViewModel, bool>(this, "hasguild");
      MessagingCenter.Subscribe<ViewModels.SocietyViewModel, bool>(this, "hasguild", (sender, arg) => {
        if (arg)
        {
          _viewModel.UserGuidCommand.Execute(null);
        }
      });

      MessagingCenter.Unsubscribe<ViewModels.SocietyViewModel, Models.GuildData>(this, "guildinfo");
      MessagingCenter.Subscribe<ViewModels.SocietyViewModel, Models.GuildData>(this, "guildinfo", (sender, arg) => {
      });


      Models.SqlDB db = new Models.SqlDB();
      Models.UserInfoDB user_info = db.GetUserInfo();
      // With no record or an empty name, userPhone keeps its previous value.
      if (user_info != null && user_info.user_name.Length > 0) {
        userPhone = user_info.user_name;
      }
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // Dropping both subscriptions means a hidden page no longer reacts to messages.
      MessagingCenter.Unsubscribe<ViewModels.SocietyViewModel, Models.GuildData>(this, "guildinfo");
      MessagingCenter.Unsubscribe<ViewModels.SocietyViewModel, bool>(this, "hasguild");
    }




    void btnComplete_Clicked(System.Object sender, System.EventArgs e)
    {
      Navigation.PopAsync();
    }

    void BtnMin(object sender, EventArgs e)
    {
      // Minimize passes the same window title as the close button.
      DependencyService.Get<IWPF>().Mini("我的设置", this);
    }

    void BtnClose(object sender, EventArgs e)
    {
      DependencyService.Get<IWPF>().Close("我的设置", this);
    }
  }
}
