namespace Voice.Models
{
    /// <summary>
    /// Version information the desktop head hands over: NewVerCode is "installed|newest",
    /// NewDesc what the newest version brings, IsQzUpdate whether the update is required.
    /// </summary>
    public class VerInfoRemote
    {
        public string NewVerCode { get; set; }
        public string NewDesc { get; set; }
        public bool IsQzUpdate { get; set; }
    }
}
