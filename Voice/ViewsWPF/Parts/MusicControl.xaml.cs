using System.Windows.Input;
using FFImageLoading.Forms;
using FFImageLoading;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.AudioRecorder;
using Voice.Controls;
using Xamarin.Forms;


namespace Voice.ViewsWPF.Parts
{
  public partial class MusicControl : ContentView, ICommand
  {
  }
}
