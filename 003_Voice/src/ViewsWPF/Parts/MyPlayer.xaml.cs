using Voice.Entity;
using Xamarin.Forms;


using Voice.Helper;
using Voice.ViewModel;

namespace Voice.ViewsWPF.Parts
{
  public partial class MyPlayer : ContentView
  {
  }
}
