/*
 * Holds only a PropertyChanged event; it has no properties to raise it for.
 */
using System.ComponentModel;

namespace Voice.ViewModels
{
    public class MainTabbedViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
