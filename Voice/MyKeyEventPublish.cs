using System;

namespace Voice
{
    /// <summary>
    /// Passes the key presses of the desktop head to the pages that subscribe to OnKeyDown.
    /// The head hands its instance to new App(...); without one (on the phone) an instance with
    /// no key source stands in, so pages can subscribe all the same.
    /// </summary>
    public class MyKeyEventPublish
    {
        static MyKeyEventPublish current;
        public static MyKeyEventPublish myKeyEventPublish
        {
            get { return current ?? (current = new MyKeyEventPublish()); }
            set { current = value; }
        }

        /// <summary>Raised with the key code of each key pressed.</summary>
        public event Action<int> OnKeyDown;

        public void KeyDown(int keyCode)
        {
            OnKeyDown?.Invoke(keyCode);
        }
    }
}
