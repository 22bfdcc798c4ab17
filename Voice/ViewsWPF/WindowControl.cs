namespace Voice.ViewsWPF
{
    /// <summary>
    /// Window placement values that the desktop pages hand to IWPF.OpenWindows (the window host
    /// reads them). The numbers are those of the pages' plain calls (0, 1, 0, -1: centred
    /// application window, normal state, standard frame); maximized takes WPF's WindowState value 2.
    /// </summary>
    public static class WindowControl
    {
        public enum WindowShowPosition { 居中 = 0 }
        public enum WindowType { 窗体应用程序 = 1 }
        public enum WindowState { NormalState = 0, MaximizedState = 2 }
        public enum WindowFormStyle { 窗体样式 = -1 }
    }
}
