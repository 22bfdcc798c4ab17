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

        /// <summary>
        /// Each access returns a new DataTemplate, and each card it creates gets its own tap
        /// recognizer and bindings.
        /// </summary>
        public DataTemplate HobbyTemplate => new DataTemplate(CreateHobbyItem);

        private HubConnectionServices _connection;
        public AboutMePage()
        {
            InitializeComponent();
            BindingContext = new AboutMeVM();
            _connection = new HubConnectionServices(this);
            GetUserAbouts = new Command(async () => await ExecuteGetUserAbouts());

            BecomeBG = new Command(() => BecomeBgClick());

        }
        public string User_id
        {
            set
            {
                ((AboutMeVM)BindingContext).User_id = decimal.Parse(value);
                GetUserAbouts.Execute(null);
            }
        }
        async void AddMethod()
        {
            await _connection.Start();

            // Login runs after Start completes and before the invoke, because GetUserAbouts is
            // invoked on the connection right after it.
            await _connection.Login("GetUserAbouts", "ReceiveUserAboutMsg");

            // Invoke is not awaited, so the method returns before the hub call finishes; replies
            // arrive through the ReceiveUserAboutMsg name passed to Login.
            _connection.Connection.Invoke("GetUserAbouts", new
            {
                User_id = Convert.ToDecimal(((AboutMeVM)BindingContext).User_id)
            });
        }
        async Task RemoveMethod()
        {
            // Connection can still be null when Start never ran, so stopping is skipped in that
            // case.
            if (_connection.Connection != null)
            { await _connection.Connection.StopAsync(); }
        }
        async Task ExecuteGetUserAbouts()
        {
            try
            {
                // Waits half a second before connecting. AddMethod is async void, so exceptions it
                // throws after its first await do not reach this catch block.
                await Task.Delay(500);

                AddMethod();
            }
            catch (Exception e)
            {
                // A failure here is logged by adding a Procedures row through EFCore_Webs; a
                // second EFCore_Webs instance is created for the save.
                ActionExecute e2 = ActionExecute.ActionSetExecute();
                Procedures p1 = await e2.ErrorGlobal(e, "AboutMePage.ExecuteGetUserAbouts");
                var post = await new EFCore_Webs().webCore.Appdata.Procedures.AddAsync(p1);
                await new EFCore_Webs().webCore.SaveChangesAsync();
            }
        }

        async void BecomeBgClick()
        {
            // Passes the current User_id, so the value set through the query property decides
            // whose header gets uploaded.
            await Navigation.PushAsync(new OSSUploadHeaderPage(((AboutMeVM)BindingContext).User_id, "OSSUploadHeaderPage"));
        }

        /// <summary>
        /// Builds one hobby card, 210 by 140: a 90-high picture above a 50-high row holding the
        /// icon, name, price, unit and order count.
        /// </summary>
        View CreateHobbyItem()
        {
            var frame = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 20, 16),
                HasShadow = false,
                WidthRequest = 210,
                BackgroundColor = Color.White,
                HeightRequest = 140,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += hobbyOrder_Tapped;
            // The tapped item itself becomes the command parameter, so hobbyOrder_Tapped can read
            // which hobby was tapped from the recognizer.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            var card = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 210,
                HeightRequest = 140
            };

            var hobbyImage = new Image
            {
                Aspect = Aspect.AspectFill,
                WidthRequest = 210,
                HeightRequest = 90
            };
            hobbyImage.SetBinding(Image.SourceProperty, new Binding("hobby_img"));
            card.Children.Add(hobbyImage);

            var bottom = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };

            var hobbyIcon = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 36,
                WidthRequest = 36,
                Margin = new Thickness(4, 7),
                VerticalOptions = LayoutOptions.Center
            };
            hobbyIcon.SetBinding(Image.SourceProperty, new Binding("hobby_icon"));
            bottom.Children.Add(hobbyIcon);

            var details = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 7)
            };

            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                WidthRequest = 150
            };

            var nameLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromRgb(20, 20, 24),
                FontAttributes = FontAttributes.Bold
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("hobby_name"));
            priceRow.Children.Add(nameLabel);

            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 14,
                TextColor = Color.FromRgb(255, 106, 87),
                FontAttributes = FontAttributes.Bold
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("hobby_price"));
            priceRow.Children.Add(priceLabel);

            var unitLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromRgb(255, 106, 87),
                FontAttributes = FontAttributes.Bold
            };
            // The currency character is put before the unit, so a unit of "小时" shows as "币小时"
            // right after the price.
            unitLabel.SetBinding(Label.TextProperty, new Binding("hobby_unit", stringFormat: "币{0}"));
            priceRow.Children.Add(unitLabel);

            details.Children.Add(priceRow);

            var countRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                WidthRequest = 150
            };

            // This label is left empty and unbound; it fills the left side of the row so the count
            // sits at the right end.
            var infoLabel = new Label
            {
                Text = "",
                FontSize = 12,
                TextColor = Color.FromRgb(151, 151, 159)
            };
            countRow.Children.Add(infoLabel);

            var countLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 12,
                TextColor = Color.FromRgb(151, 151, 159)
            };
            // The count is wrapped in text, so a bill_count of 5 shows as "接单5次".
            countLabel.SetBinding(Label.TextProperty, new Binding("bill_count", stringFormat: "接单{0}次"));
            countRow.Children.Add(countLabel);

            details.Children.Add(countRow);
            bottom.Children.Add(details);
            card.Children.Add(bottom);

            frame.Content = card;
            return frame;
        }
    }
}
