using Xamarin.Forms;



namespace Voice.ViewsWPF.Parts
{
  public partial class MyPlayer : ContentView
  {
  }
}
