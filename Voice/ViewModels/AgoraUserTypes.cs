namespace Voice.ViewModels
{
    /// <summary>
    /// The signed-in user's part in a premium order room, as BossOrderViewModel.User_Type holds
    /// it: not on a seat (None, 2), the room's boss, its customer-service host, or a god on a
    /// seat.
    /// </summary>
    public enum AgoraUserTypes
    {
        Boss = 0,
        Cs = 1,
        None = 2,
        OnMic = 3
    }
}
