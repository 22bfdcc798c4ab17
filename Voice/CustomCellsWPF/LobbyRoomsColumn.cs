/*
 * A Xamarin.Forms StackLayout whose layout comes from compiled XAML and which exposes lobby data
 * and a lobby id as one-way bindable properties. When the binding context changes, it reads the
 * lobby id from the bound lobby data and, for ids below 10, parses the id's first character.
 */
using Voice.Models;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml.Internals;

namespace Voice.CustomCellsWPF      
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LobbyRoomsColumn : StackLayout
    {
        #region Properties Binding
        /// <summary>
        /// LobbysData is Lobby Data.
        /// </summary>
        public static readonly BindableProperty LobbysDataProperty = BindableProperty.Create("LobbysData", typeof(Voice.Models.LobbysDataItem), typeof(LobbyRoomsColumn), new LobbysDataItem { }, BindingMode.OneWay);
        /// <summary>
        /// LobbyID is Lobby Id.
        /// </summary>
        public static readonly BindableProperty LobbyIDProperty = BindableProperty.Create("LobbyID", typeof(int), typeof(LobbyRoomsColumn), 0, BindingMode.OneWay);



        /// <summary>
        /// LobbysData is Lobby Data.
        /// </summary>
        public Voice.Models.LobbysDataItem LobbysData
        {
            // Until a value is set, this returns the default LobbysDataItem, which is created once
            // in the static field and is therefore shared by every control.
            get { return (Voice.Models.LobbysDataItem)GetValue(LobbysDataProperty); }
            set { SetValue(LobbysDataProperty, value); }
        }
        /// <summary>
        /// LobbyID is Lobby Id.
        /// </summary>
        public int LobbyID
        {
            // Defaults to 0. Nothing in this class reads it.
            get { return (int)GetValue(LobbyIDProperty); }
            set { SetValue(LobbyIDProperty, value); }
        }
        #endregion
        /// <summary>
        /// LobbyRoomsColumn
        /// </summary>
        public LobbyRoomsColumn()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            {
                if (BindingContext != null)
                {
                    // The id comes from LobbysData, not from BindingContext itself.
                    int lobby_id_tweet = LobbysData.lobby_id;
                    if (lobby_id_tweet < 10)
                    {
                        // For id 7, "7".Substring(0, 1) parses to 7. A negative id such as -3
                        // yields "-", and int.Parse throws a FormatException.
                        int.Parse(LobbysData.lobby_id.ToString().Substring(0, 1));
                    }
                   
                }
            }
        }          

    }
}
