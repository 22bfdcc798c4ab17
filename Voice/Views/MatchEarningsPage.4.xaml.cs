/*
 * Builds an earnings list page whose constructor wires a code-built row template, localized
 * labels, a toolbar action and an empty-state view, then binds a MatchEarningsViewModel.
 * Pull-to-refresh calls GetData, which awaits the view model's DataInit to reload the list. The
 * toolbar action fetches the user's name from CommonAPIProvider and opens ExcelView with that name
 * and the view model's month_id.
 */
using System;
using Acr.UserDialogs;
using PullToRefresh;
using Voice.CustomControl;
using Voice.Extensions;
using Voice.M;
using Voice.Models;
using Voice.Sevices;
using Voice.Utils;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MatchEarningsPage : ContentPage
  {
    public MatchEarningsPage()
    {
      InitializeComponent();
      // Each row gets a fresh ViewCell from CreateItemCell, since the template is built in code
      // rather than XAML.
      playerList.ItemTemplate = new DataTemplate(() => CreateItemCell());
            title.Text = AppResources.Income;
      NavigationPage.SetBackButtonTitle(this, "");
      // The toolbar delegate and GetData both cast this binding context back to
      // MatchEarningsViewModel.
      this.BindingContext = new MatchEarningsViewModel();
            procedure.BorderColor = Color.FromHex("#c7c7d4");
            toreceive.BorderColor = Color.FromHex("#c7c7d4");

            NavigationBarUtil.SetRightItem(this, AppResources.statement, "#fa9b50", onRuleClick: delegate
            {
                MatchEarningsViewModel listVM = BindingContext as MatchEarningsViewModel;
                // The async lambda awaits the user lookup before pushing the page, so navigation
                // waits for the API reply.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    CommonAPIProvider usserapi = new CommonAPIProvider();
                    ShowDetailsResult userr = await usserapi.ShowDetails(null, false);
                    // A null result, RespData or user_name falls back to an empty name, so the
                    // page still opens.
                    string name = userr?.RespData?.user_name ?? "";
                    // If the view model or its data is null, recordId is passed as null.
                    await Navigation.PushAsync(new ExcelView() { userName = name, recordId = listVM?.data?.month_id });
                });
            });
            // GetData is async void, so the refresh command returns before DataInit completes.
            playerList.RefreshCommand = new Command(GetData);
      ContextMenuExtension.SetShow(playerList, false);
      playerList.Footer = new Rye();
      procedure.Text = AppResources.ExpectedSettlement;
      toreceive.Text = AppResources.ToReceive;
      Image image = new Image()
      {
        Source = "",
        HeightRequest = 100,
        WidthRequest = 100,
        Margin = new Thickness(0, 20),
        HorizontalOptions = LayoutOptions.CenterAndExpand
      };
      // Shown when the list has no items: an image above a centered localized message.
      playerList.EmptyView = new StackLayout()
      {
        Children = {
            image,
            new Label()
            {
              Text  = AppResources.IncomeInTheMonth,
              FontSize = 16,
              HorizontalTextAlignment = TextAlignment.Center
            }
          },
        VerticalOptions = LayoutOptions.Center
      };
    }
    /// <summary>
    /// Bindings use property-name strings, so each row object must expose bill_desc, plus_minus and
    /// create_time; a missing name leaves that label blank without an error.
    /// </summary>
    private ViewCell CreateItemCell()
    {
      Label billDesc = new Label()
      {
        FontSize = 14,
        TextColor = Color.FromHex("#141418")
      };
      billDesc.SetBinding(Label.TextProperty, "bill_desc");
      Label plusMinus = new Label()
      {
        FontSize = 14,
        TextColor = Color.FromHex("#50b674"),
        HorizontalOptions = LayoutOptions.EndAndExpand
      };
      plusMinus.SetBinding(Label.TextProperty, "plus_minus");
      Label createTime = new Label()
      {
        FontSize = 12,
        TextColor = Color.FromHex("#5f5f6b"),
        VerticalTextAlignment = TextAlignment.Center
      };
      createTime.SetBinding(Label.TextProperty, "create_time");
      // The top row puts the description on the left with the amount pushed right by EndAndExpand,
      // and the time sits below it.
      return new ViewCell()
      {
        View = new StackLayout()
        {
          Orientation = StackOrientation.Horizontal,
          Margin = new Thickness(0, 10, 0, 10),
          Spacing = 0,
          VerticalOptions = LayoutOptions.Center,
          Children = {
            new StackLayout()
            {
              HorizontalOptions = LayoutOptions.FillAndExpand,
              Children = {
                new StackLayout()
                {
                  Orientation = StackOrientation.Horizontal,
                  HeightRequest = 30,
                  Children = { billDesc, plusMinus }
                },
                createTime
              }
            }
          }
        }
      };
    }
    public async void GetData()
    {
      // The direct cast throws InvalidCastException if the binding context is replaced with
      // another type.
      MatchEarningsViewModel VM = (MatchEarningsViewModel)BindingContext;
      await VM.DataInit();
    }
    protected override void OnAppearing()
    {
      if (this.BindingContext != null && this.BindingContext is PlayerStatisticsViewModel) (this.BindingContext as PlayerStatisticsViewModel).Activate();
    }
    protected override void OnDisappearing()
    {
      if (this.BindingContext != null && this.BindingContext is PlayerStatisticsViewModel) (this.BindingContext as PlayerStatisticsViewModel).Deactivate();
    }
  }
}
