using System;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// An entry of the desktop side menu: MainPage opens a new TargetType page as its detail when
    /// the entry is selected.
    /// </summary>
    public class MasterPageItem
    {
        public Type TargetType { get; set; }
    }
}
