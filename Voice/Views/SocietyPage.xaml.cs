/*
 * Shows a page bound to a SocietyViewModel whose complete button is hidden until the view model
 * sends a "hasguild" message through MessagingCenter. On each appearance the page subscribes to
 * that message, fills the nickname and avatar from the locally stored user record, and reports a
 * page start to the analytics service. On disappearing it removes its subscriptions and reports a
 * page end. Clicking the button pops the page off the navigation stack.
 */
namespace Voice.Views
{
    using System;

    using Voice.Models;
    using Voice.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Defines the <see cref="SocietyPage" />.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocietyPage : ContentPage
    {
        #region Fields

        /// <summary>
        /// Defines the _viewModel.
        /// </summary>
        private SocietyViewModel _viewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SocietyPage"/> class.
        /// </summary>
        public SocietyPage()
        {
            this.InitializeComponent();
            // The field and the BindingContext are assigned the same instance, so the commands run
            // below act on the view model the XAML binds to.
            this.BindingContext = this._viewModel = new SocietyViewModel();
            _viewModel.UserIndexCommand.Execute(null);
            // The button starts hidden, and only a true "hasguild" message makes it visible.
            this.btnComplete.IsVisible = false;
            _viewModel.UserGuidCommand.Execute(null);

        }

        #endregion

        #region Methods

        /// <summary>
        /// The OnAppearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first means appearing again does not register a second handler for the
            // same page.
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "hasguild");

            MessagingCenter.Subscribe<SocietyViewModel, bool>(this, "hasguild", (sender, arg) =>
            {
                if (arg)
                {
                    this.btnComplete.IsVisible =true;
                }
                else
                {
                    this.btnComplete.IsVisible =false;
                }
            });

            MessagingCenter.Unsubscribe<SocietyViewModel, GuildData>(this, "guildinfo");

            MessagingCenter.Subscribe<SocietyViewModel, GuildData>(this, "guildinfo", (sender, arg) =>
            {

            });

            SqlDB db = new SqlDB();

            UserInfoDB userinfoDB = db.GetUserInfo();


            if (userinfoDB!= null)
            {
                // The labels and userPhone are only set when the stored record has a non-empty
                // user name.
                if (userinfoDB.user_name.Length>0)
                {
                    lb_nickName.Text = userinfoDB.nick_name;
                    imgAvatar.Source = userinfoDB.avatar_url;
                    userPhone = userinfoDB.user_name;
                }
            }

             
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        /// <summary>
        /// The OnDisappearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removing the subscriptions here means messages sent while the page is hidden do not
            // change its controls.
            MessagingCenter.Unsubscribe<SocietyViewModel, GuildData>(this, "guildinfo");
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "hasguild");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// The btnComplete_Clicked.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void btnComplete_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        #endregion

        public int invite_id;

        public int guild_id;

        /// <summary>
        /// Holds the stored user name, copied on each appearance when that name is non-empty.
        /// </summary>
        public string userPhone;
    }
}
