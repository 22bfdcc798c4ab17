using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 选择一个聊天: the tournament chat rooms the signed-in user has joined (kept in SQLite when a
    /// room is entered), to share a match room into.
    /// </summary>
    public class MatchChatSelectViewModel : BaseViewModel
    {
        public ObservableCollection<LobbysDataItem> Lobbys { get; set; } = new ObservableCollection<LobbysDataItem>();
        public Command GetChatRoomListCommand { get; set; }

        public MatchChatSelectViewModel()
        {
            Title = "选择一个聊天";
            GetChatRoomListCommand = new Command(async () => await GetChatRoomList());
        }

        Task GetChatRoomList()
        {
            return Task.Run(() =>
            {
                try
                {
                    var rooms = new SqlDB().GetChatRooms();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Lobbys.Clear();
                        foreach (var room in rooms)
                        {
                            if (int.TryParse(room.lobby_id, out int lobby_id))
                                Lobbys.Add(new LobbysDataItem { lobby_id = lobby_id, lobby_name = room.lobby_name });
                        }
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
    }
}
