/*
 * Xamarin.Forms page code-behind whose constructor only loads the layout declared in its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// XAML から生成されたクラスに中身を追加する場合は、
    /// 部分クラスとして用意してください。
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        public OrderCenterCSPage ()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent ();
        }
    }
}
