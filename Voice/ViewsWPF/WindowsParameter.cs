using Voice.Models;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// Placement of the next window that a desktop page opens through IWPF.OpenWindows: the
    /// pages set these just before the call, and the desktop window host reads them.
    /// </summary>
    public static class WindowsParameter
    {
        public static bool IsWinLeft { get; set; }

        public static WinFlagsEnum WinFlags { get; set; }
    }
}
