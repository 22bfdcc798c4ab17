/*
 * Shows a user's "about" page: Shell navigation sets the user_id query value, which is parsed into
 * the view model and triggers the GetUserAbouts command. That command waits briefly, starts the
 * hub connection, logs in, and invokes "GetUserAbouts" with the user id. Errors are turned into a
 * Procedures record by ActionExecute and saved through EFCore_Webs.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using PanCardView;
using PanCardView.EventArgs;
using Refractored.XamForms.PullToRefresh;
using Voice.Controls.Card;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using System.Net.Http;
using Acr.UserDialogs;
using Voice.API;
using Color = Xamarin.Forms.Color;
using Voice.Serivces;
using Voice.Model;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(User_id), "user_id")]
    public partial class AboutMePage : ContentPage
    {
        public Command GetUserAbouts { get; set; }
        public Command BecomeBG { get; set; }

        private HubConnectionServices _connection;
        public AboutMePage()
        {
            InitializeComponent();
            BindingContext = new AboutMeVM();
            _connection = new HubConnectionServices(this);
            // The command is built after the BindingContext is set, because running it reads
            // User_id from the view model.
            GetUserAbouts = new Command(async () => await ExecuteGetUserAbouts());

            BecomeBG = new Command(() => BecomeBgClick());

        }
        public string User_id
        {
            // Write-only; decimal.Parse throws FormatException on a non-numeric value such as
            // "abc", before the command runs.
            set
            {
                ((AboutMeVM)BindingContext).User_id = decimal.Parse(value);
                GetUserAbouts.Execute(null);
            }
        }
        async void AddMethod()
        {
            try
            {
            await _connection.Start();

            // The hub must be started before Login and Invoke are called on it.
            await _connection.Login("GetUserAbouts", "ReceiveUserAboutMsg");

            _connection.Connection.Invoke("GetUserAbouts", new
            {
                User_id = Convert.ToDecimal(((AboutMeVM)BindingContext).User_id)
            });
            }
            catch (Exception e)
            {
                // The nested try keeps a failure while saving the error record from leaving this
                // async void method.
                try
                {
                    ActionExecute e2 = ActionExecute.ActionSetExecute();
                    Procedures p1 = await e2.ErrorGlobal(e, "AboutMePage.AddMethod");
                    var post = await new EFCore_Webs().webCore.Appdata.Procedures.AddAsync(p1);
                    await new EFCore_Webs().webCore.SaveChangesAsync();
                }
                catch (Exception)
                {
                }
            }
        }
        async Task RemoveMethod()
        {
            // Stops only a connection that has been created.
            if (_connection.Connection != null)
            { await _connection.Connection.StopAsync(); }
        }
        async Task ExecuteGetUserAbouts()
        {
            try
            {
                // Waits 500 ms before connecting.
                await Task.Delay(500);

                // AddMethod is async void, so this returns before the hub call finishes, and
                // AddMethod's errors are handled inside it rather than by this catch.
                AddMethod();
            }
            catch (Exception e)
            {
                ActionExecute e2 = ActionExecute.ActionSetExecute();
                Procedures p1 = await e2.ErrorGlobal(e, "AboutMePage.ExecuteGetUserAbouts");
                var post = await new EFCore_Webs().webCore.Appdata.Procedures.AddAsync(p1);
                await new EFCore_Webs().webCore.SaveChangesAsync();
            }
        }

        async void BecomeBgClick()
        {
            // Opens the upload page for the same user id shown here.
            await Navigation.PushAsync(new OSSUploadHeaderPage(((AboutMeVM)BindingContext).User_id, "OSSUploadHeaderPage"));
        }
    }
}
