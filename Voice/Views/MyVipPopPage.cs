using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Voice.Views
{
    /// <summary>
    /// The membership page's detail popup (我的会员): MyVipPage opens it with the key of the
    /// privilege tapped and it shows that privilege's name and, for the ones MyVipPage checks, the
    /// membership level from which it is given. 知道了 closes it.
    /// </summary>
    public class MyVipPopPage : PopupPage
    {
        static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            { "headframe", "头像框" },
            { "cardframe", "名片框" },
            { "nickcolor", "彩色昵称" },
            { "cs", "专属客服" },
            { "discount", "优惠券" },
            { "birth", "生日礼包" },
            { "viprule", "会员规则" },
            { "month", "月度福利" },
            { "privilege", "尊贵特权" },
        };

        /// <summary>
        /// The levels MyVipPage compares vip_level with before opening each privilege.
        /// </summary>
        static readonly Dictionary<string, int> Levels = new Dictionary<string, int>
        {
            { "headframe", 1 },
            { "cardframe", 2 },
            { "nickcolor", 2 },
            { "cs", 5 },
            { "discount", 5 },
            { "birth", 8 },
        };

        public MyVipPopPage(string type)
        {
            Names.TryGetValue(type ?? string.Empty, out string name);
            Title = name ?? type;
            var body = new StackLayout { Padding = new Thickness(20), Spacing = 12 };
            body.Children.Add(new Label { Text = Title, FontSize = 18, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            if (Levels.TryGetValue(type ?? string.Empty, out int level))
                body.Children.Add(new Label { Text = "VIP" + level + "及以上会员可享", FontSize = 14, TextColor = Color.FromHex("#5F5F6B"), HorizontalTextAlignment = TextAlignment.Center });
            var close = new Button { Text = "知道了", TextColor = Color.White, BackgroundColor = Color.FromHex("#2C9EFF"), CornerRadius = 20 };
            close.Clicked += Close_Clicked;
            body.Children.Add(close);
            Content = new Frame
            {
                CornerRadius = 14,
                Padding = new Thickness(0),
                Margin = new Thickness(30),
                HasShadow = false,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Content = body,
            };
        }

        /// <summary>
        /// MyVipPage shows it as a popup; the desktop page pushes it modally.
        /// </summary>
        async void Close_Clicked(object sender, System.EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0 && PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 1] == this)
                await PopupNavigation.Instance.PopAsync();
            else if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
        }
    }
}
