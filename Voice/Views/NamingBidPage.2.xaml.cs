/*
 * A bid page for a named product that lets the user pick a rental period and shows the price and a
 * remaining amount, and that also builds list rows for products. The constructor fills the period
 * picker and the tslist price table from TaldeMex and Setting data, then computes the first price
 * text. Later picker changes recompute the text through RentalPrice, which maps a picker index
 * back to a price string. Rows built by LoadDataTemplate pass their bound ProductData to
 * ITitle_SelectionChanged when tapped, and their icon follows product_owntype through data
 * triggers.
 */
using Refractored.XamForms.PullToRefresh;
using System;
using System.Collections.Generic;
using Voice.API;
using Voice.Models;
using Voice.VModels;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class NamingBidPage : ContentPage
    {
        /// <summary>
        /// Price strings with a "￥" suffix, one per picker entry after the two fixed ones and in
        /// the same order, so picker index k maps to tslist[k - 2].
        /// </summary>
        List<string> tslist;
        /// <summary>
        /// Builds the rental-period picker and the price text from TaldeMex.bid_info[0], so that
        /// list must hold at least one entry before this page is constructed.
        /// </summary>
        public NamingBidPage()
        {
            InitializeComponent();
            tslist = new List<string>();
            // Clearing first keeps the index layout that RentalPrice relies on: two fixed entries,
            // then one entry per tslist item.
            pickAdd.Items.Clear();
            pickAdd.Items.Add("一天");
            pickAdd.Items.Add("一周");
            pickAdd.SelectedIndex = 0;
            for (int i = 1; i < Setting.RentalTime.Length; i++)
            {
                // For owntype "2" only indices that are multiples of 7 (7, 14, ...) are kept, so
                // both tslist and the picker get only those periods.
                if (TaldeMex.bid_info[0].product_owntype == "2" && i % 7 != 0)
                    continue;
                tslist.Add(TaldeMex.RentalTime[i] + "￥");
                pickAdd.Items.Add(Setting.RentalTime[i]);
            }

            if (TaldeMex.bid_info[0].product_owntype == "2")
            {
                pickAdd.SelectedIndex = 1;
            }
            else
                pickAdd.SelectedIndex = 0;

            // The back button pops this page off the navigation stack.
            TopbarBack.Command = new Command(async () =>
            {
                //返回原来界面
                await Navigation.PopAsync();
            });
            int price;
            if (TaldeMex.bid_info[0].product_owntype == "2")
            {
                // Price is read from TaldeMex.RentalTime at the picker's index, not from the
                // filtered tslist, and owntype "2" multiplies it by 7. For example, a
                // RentalTime[1] of "10" gives 70.
                price = int.Parse(TaldeMex.RentalTime[pickAdd.SelectedIndex])*7;
            }
            else
                price = int.Parse(TaldeMex.RentalTime[pickAdd.SelectedIndex]);
            
            // The text holds the price and then product_cost minus that price. For example, a cost
            // of "100" and a price of 70 give "70 币<br>30 币". int.Parse throws FormatException if
            // either string is not an integer.
            pricePicker.Text = price+" 币<br>"+(int.Parse(TaldeMex.bid_info[0].product_cost) - price) +" 币";

            TopBar.BackgroundColor = Color.White;
            ICheckBox.Color = Color.White;
            // The handler is attached only after SelectedIndex has been set, so it does not run
            // during construction. The starting price is computed inline above for that reason.
            pickAdd.SelectedIndexChanged += PickAdd_SelectedIndexChanged;
        }
        //选择名单
        private async void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            // Hides any loading indicator still showing before the view request for the tapped
            // row's product, then shows a new one while the list view loads.
            App.gop.HideLoading();
            // The parameter is the row's bound item, supplied by the CommandParameter binding on
            // "." in LoadDataTemplate. The cast therefore expects that item to be a ProductData.
            TaldeMex.IMe("view", 3, ((ProductData)((TappedEventArgs)e).Parameter).product_id);
            App.gop.ShowLoading("加载中...");
        }


        //改变标价
        private void PickAdd_SelectedIndexChanged(object sender, EventArgs e)
        {
            int price;
            if (TaldeMex.bid_info[0].product_owntype == "2")
            {
                // Unlike the constructor, this path reads the price through RentalPrice, so
                // indices of 2 and above come from the filtered tslist.
                price = int.Parse(RentalPrice(pickAdd.SelectedIndex)) * 7;
            }
            else
                price = int.Parse(RentalPrice(pickAdd.SelectedIndex));


            pricePicker.Text = price + " 币<br>" + (int.Parse(TaldeMex.bid_info[0].product_cost) - price) + " 币";
        }

        private string RentalPrice(int index)
        {
            // Indices 0 and 1 read TaldeMex.RentalTime directly. Higher indices strip the "￥" from
            // tslist. For example, with owntype "2", index 2 returns tslist[0], which holds
            // RentalTime[7].
            if (index < 2)
                return TaldeMex.RentalTime[index];
            return tslist[index - 2].TrimEnd('￥');
        }

        //名单条目模板
        private object LoadDataTemplate()
        {
            // Each row is an AbsoluteLayout whose tap gesture passes the bound item to
            // ITitle_SelectionChanged.
            var item = new AbsoluteLayout();

            var tap = new TapGestureRecognizer();
            tap.Tapped += ITitle_SelectionChanged;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            item.GestureRecognizers.Add(tap);

            // The button is hidden and disabled. It is added before the row, so the row is drawn
            // above it.
            var button = new Button
            {
                Padding = new Thickness(0),
                CornerRadius = 8,
                IsEnabled = false,
                IsVisible = false,
                BackgroundColor = Color.FromRgba(255, 197, 130, 26),
                BorderWidth = 1,
                BorderColor = Color.FromRgb(44, 158, 255)
            };
            button.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // x stays absolute at 0, y is proportional at 0, the width is proportional at 1 (the
            // full row), and the height is a fixed 40.
            AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 0, 1, 40));
            AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            item.Children.Add(button);

            var row = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(row, new Rectangle(0, 0, 1, 40));
            AbsoluteLayout.SetLayoutFlags(row, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            var icon = new Image
            {
                Source = ImageSource.FromFile("Assets/Naming_Day02.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 10, 0),
                Aspect = Aspect.AspectFit
            };
            // The default source covers owntype values other than "1" to "4". Each trigger swaps
            // the image when product_owntype equals its value.
            icon.Triggers.Add(OwnTypeTrigger("1", "Assets/Naming_Day02.png"));
            icon.Triggers.Add(OwnTypeTrigger("2", "Assets/Naming_Week02.png"));
            icon.Triggers.Add(OwnTypeTrigger("3", "Assets/Naming_Month02.png"));
            icon.Triggers.Add(OwnTypeTrigger("4", "Assets/Naming_Year02.png"));
            row.Children.Add(icon);

            var name = new Label
            {
                TextColor = Color.FromRgb(20, 20, 24),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, new Binding("product_name"));
            row.Children.Add(name);

            var cost = new Label
            {
                TextColor = Color.FromRgb(226, 68, 43),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The product cost is formatted as "{0}币", so a cost of 50 shows as "50币".
            cost.SetBinding(Label.TextProperty, new Binding("product_cost", stringFormat: "{0}币"));
            row.Children.Add(cost);

            item.Children.Add(row);
            return item;
        }

        /// <summary>
        /// Builds an Image trigger that sets Source to the given file whenever the bound
        /// product_owntype equals value.
        /// </summary>
        private static DataTrigger OwnTypeTrigger(string value, string source)
        {
            var trigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("product_owntype"),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(source) });
            return trigger;
        }
    }
}
