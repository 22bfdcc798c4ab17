namespace Voice.ViewsWPF
{
    /// <summary>
    /// Game ids that a desktop page opens the order page with: System is the order page opened
    /// from the action menu when no system room is open; it takes the order page's default game (1).
    /// </summary>
    public static class NavPage
    {
        public const int System = 1;
    }
}
