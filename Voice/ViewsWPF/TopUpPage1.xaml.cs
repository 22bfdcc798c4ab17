/*
 * Shows four fixed top-up amounts in the ITitle list and lets the user mark one amount and one of
 * two payment choices. Picking an amount reveals the first Button inside that item's
 * AbsoluteLayout and hides the one for the previous pick. This relies on the list's logical
 * children being in the same order as IWantTitle. The other handlers move back or forward on the
 * navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopUpPage1 : ContentPage
    {
        /// <summary>
        /// Filled in the constructor before it is bound as ItemsSource. List&lt;T&gt; raises no
        /// change notifications, so items added after binding would not appear.
        /// </summary>
        public List<IWantTitleModel> IWantTitle { get; set; } = new List<IWantTitleModel>();
        public TopUpPage1()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            

            IWantTitle.Add(new IWantTitleModel
            {
                Image = "jbIcon.png",
                Title = "6.00",
                Pic = "¥6",
            });
            IWantTitle.Add(new IWantTitleModel
            {
                Image = "jbIcon.png",
                Title = "18.00",
                Pic = "¥18",
            });
            IWantTitle.Add(new IWantTitleModel
            {
                Image = $"jbIcon.png",
                Title = "30.00",
                Pic = "¥30",
            });
            IWantTitle.Add(new IWantTitleModel
            {
                Image = "jbIcon.png",
                Title = $"68.00",
                Pic = "¥68",
            });

            ITitle.ItemsSource = IWantTitle;
        }

        private void ITitle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var one = ITitle.LogicalChildren;
            // The selected model's position in IWantTitle is used as an index into the rendered
            // children. For example, picking the 30.00 item gives index 2 and the third
            // AbsoluteLayout.
            var oneAbsoluteLayout = one[IWantTitle.IndexOf(e.CurrentSelection.FirstOrDefault() as IWantTitleModel)] as AbsoluteLayout;

            var two = oneAbsoluteLayout.Children[0] as Button;
            two.IsVisible = true;

            // PreviousSelection is empty on the first pick, so nothing is hidden then.
            if (e.PreviousSelection.Count>0)
            {
                var oneAbsoluteLayoutPrevious = one[IWantTitle.IndexOf(e.PreviousSelection.FirstOrDefault() as IWantTitleModel)] as AbsoluteLayout;
                var twoPrevious = oneAbsoluteLayoutPrevious.Children[0] as Button;
                twoPrevious.IsVisible = false;
            }

           

        }

        public class IWantTitleModel
        {
            public string Image { get; set; }
            public string Title { get; set; }
            public string Pic { get; set; }
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void Wechat_Tapped(object sender, EventArgs e)
        {
            // Each payment handler shows its own mark and hides the other, so after any tap only
            // one is visible.
            WechatSelectIcon.IsVisible = true;
            PaySelectIcon.IsVisible = false;
        }

        private void Pay_Tapped(object sender, EventArgs e)
        {
            WechatSelectIcon.IsVisible = false;
            PaySelectIcon.IsVisible = true;
        }

        private void BillAll_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new BillAllPage());
        }


    }
}
