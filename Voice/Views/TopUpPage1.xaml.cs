/*
 * Code-behind for a top-up page. The constructor fills four fixed amount entries and binds them to
 * the ITitle collection view. A selection change shows a marker button on the chosen item and
 * hides it on the previous one. Two tap handlers switch which payment icon is visible, and the
 * other handlers navigate back or open BillAllPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using Plugin.Settings;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Plugins.Toast;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopUpPage1 : ContentPage
    {
        /// <summary>
        /// Bound as ITitle's ItemsSource, and the selection handler takes each item's index here as
        /// the index of its layout among ITitle's logical children.
        /// </summary>
        public List<IWantTitleModel> IWantTitle { get; set; } = new List<IWantTitleModel>();
        public TopUpPage1()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Title holds the shown amount with two decimals and Pic the same amount as a whole
            // number, e.g. "6.00" and "6".
            IWantTitle.Add(new IWantTitleModel() { Image = "jbIcon.png", Title = "6.00" ,Pic="6"});
            IWantTitle.Add(new IWantTitleModel() { Image = "jbIcon.png", Title = "18.00",Pic="18" });
            IWantTitle.Add(new IWantTitleModel() { Image = "jbIcon.png", Title = "30.00", Pic = "30" });
            IWantTitle.Add(new IWantTitleModel() { Image = "jbIcon.png", Title = "68.00",Pic="68" });
            ITitle.ItemsSource = IWantTitle;
        }
        private void ITitle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var child = ITitle.LogicalChildren;
            // The first child of the matching AbsoluteLayout is taken as the Button that marks the
            // selected item.
            var current = IWantTitle.IndexOf((IWantTitleModel)(e.CurrentSelection.FirstOrDefault()));
            ((Button)((AbsoluteLayout)child[current]).Children[0]).IsVisible = true;
            // On the first selection PreviousSelection is empty, so there is no marker to hide.
            if (e.PreviousSelection.Count > 0)
            {
                var old = IWantTitle.IndexOf((IWantTitleModel)(e.PreviousSelection.FirstOrDefault()));
                ((Button)((AbsoluteLayout)child[old]).Children[0]).IsVisible = false;
            }
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        //微信支付
        private void Wechat_Tapped(object sender, EventArgs e)
        {
            // Each tap handler shows its own icon and hides the other, so one payment method is
            // marked at a time.
            WechatSelectIcon.IsVisible = true;
            PaySelectIcon.IsVisible = false;
        }
        //支付宝支付
        private void Pay_Tapped(object sender, EventArgs e)
        {
            WechatSelectIcon.IsVisible = false;
            PaySelectIcon.IsVisible = true;
        }
        //账单
        private void BillAll_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BillAllPage());
        }
        public class IWantTitleModel
        {
            //小鱼干图片
            public string Image { get; set; }
            //小鱼干标题
            public String Title { get; set; }
            public string Pic { get; set; }
        }
    }
}
