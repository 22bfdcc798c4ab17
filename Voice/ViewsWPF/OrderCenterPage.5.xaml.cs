namespace Voice.ViewsWPF
{
	using System.Resources;
	using System.Runtime.CompilerServices;
	using Xamarin.Forms.Xaml;
	
	
	[Xamarin.Forms.Xaml.XamlFilePathAttribute("ViewsWPF\\OrderCenterPage.xaml")]
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class OrderCenterPage : Xamarin.Forms.ContentPage
	{
	}
}
