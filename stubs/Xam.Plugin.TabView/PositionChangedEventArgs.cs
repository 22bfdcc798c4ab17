// Stand-in for the outside package Xam.Plugin.TabView: only what Voice uses, the arguments of a
// tab view's PositionChanged event that its pages' handlers take.
using System;

namespace Xam.Plugin.TabView
{
    public class PositionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }
        public int OldPosition { get; set; }
    }
}
