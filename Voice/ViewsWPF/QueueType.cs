namespace Voice.ViewsWPF
{
    /// <summary>
    /// Which queue LobbyQueueWPFPage opens on, as its callers pass it: 0 the companions' (play)
    /// queue, 1 the bosses' queue (MCPopPage, after GODINLOBBYQUEUE / BOSSINLOBBYQUEUE).
    /// </summary>
    public enum QueueType
    {
        WARD = 0,
        Boss = 1
    }

    /// <summary>
    /// LobbyViewModel.User_Type as LobbyQueueWPFPage reads it: 0 a user, 1 a companion, 3 the
    /// room's host (the values MCPopPage, LobbyPage and CardPopPage give and read).
    /// </summary>
    public enum UserType
    {
        NORMAL = 0,
        TEACHER = 1,
        ASSISTANT = 3
    }
}
