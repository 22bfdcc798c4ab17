using System.Windows.Input;
using FFImageLoading.Forms;
using FFImageLoading;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.AudioRecorder;
using Voice.Business;
using Voice.Controls;
using Voice.Entity;
using Xamarin.Forms;

using Voice.Helper;
using Voice.Class;
using Voice.ViewModel;

namespace Voice.ViewsWPF.Parts
{
  public partial class MusicControl : ContentView, ICommand
  {
  }
}
