/*
 * Shows a popup toolbar next to a pressed chat view and reports which action was tapped. The
 * constructor places the toolbar above the view when the view's screen Y exceeds 200, otherwise
 * below it, and shows the revoke option only when allowed. The three action tap handlers raise
 * ResultCommand with "Adduce", "Revoke" or "Copy". The remaining tap handler closes the topmost
 * popup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class MatchChatPopToolBar : PopupPage
    {
        public double toolBarX = 0.0;
        public double toolBarY = 0.0;

        /// <summary>
        /// Stays null until a caller subscribes, so every handler checks it before invoking.
        /// </summary>
        public EventHandler<string> ResultCommand; //通过触发这个传出一个字符，用来判断是拷贝，引用还是撤回 

        public MatchChatPopToolBar(Point pressLocationToView, Point viewLocationToScreen, bool canRevoke = false, double viewHeight = 0)
        {
            InitializeComponent();
            Console.WriteLine("$$$$$$$$$$$$$$: popup page :X:" + pressLocationToView.X.ToString() + ";Y:" + pressLocationToView.Y.ToString());
            Console.WriteLine("$$$$$$$$$$$$$$: popup page :X:" + viewLocationToScreen.X.ToString() + ";Y:" + viewLocationToScreen.Y.ToString());
            // Chooses above or below: with a view Y of 300 the bar goes above, with 150 it goes
            // below.
            if (viewLocationToScreen.Y > 200)
            {
                // Centres the 190-wide bar roughly on the press point: a press X of 50 in a view
                // at screen X 30 gives 50 + 30 - 100 = -20.
                toolBarX = pressLocationToView.X + viewLocationToScreen.X - 100;

                int isIos = 0;
                if (Device.RuntimePlatform == "iOS")
                {
                    isIos = 12;
                }
                // Example: a view Y of 300 gives 300 - 74 = 226 on Android and 238 on iOS.
                toolBarY = viewLocationToScreen.Y - 50 - 24 + isIos;
                AbsoluteLayout.SetLayoutBounds(CellToolBar, new Xamarin.Forms.Rectangle(toolBarX, toolBarY, 190, 46));
                AbsoluteLayout.SetLayoutBounds(jianFrame, new Xamarin.Forms.Rectangle(.5, 20, 16, 16));
                AbsoluteLayout.SetLayoutBounds(contentFrame, new Xamarin.Forms.Rectangle(0, 0, 1, 30));
            }
            else
            {
                int isIos = 0;
                if (Device.RuntimePlatform == "iOS")
                {
                    isIos = 14;
                }
                toolBarX = pressLocationToView.X + viewLocationToScreen.X - 100;
                // Example: a view Y of 150 and height 80 give 150 + 80 - 38 = 192 on Android and
                // 206 on iOS.
                toolBarY = viewLocationToScreen.Y + viewHeight - 50 + 12 + isIos;
                AbsoluteLayout.SetLayoutBounds(CellToolBar, new Xamarin.Forms.Rectangle(toolBarX, toolBarY, 190, 46));
                // The two branches differ only in the vertical offsets of jianFrame and
                // contentFrame.
                AbsoluteLayout.SetLayoutBounds(jianFrame, new Xamarin.Forms.Rectangle(.5, 4, 16, 16));
                AbsoluteLayout.SetLayoutBounds(contentFrame, new Xamarin.Forms.Rectangle(0, 1, 1, 30));
            }

            // Without the canRevoke argument, which defaults to false, the revoke option stays
            // hidden.
            layoutRevoke.IsVisible = canRevoke;
        }

        private void MatchChatPopToolBar_BackgroundClicked(object sender, EventArgs e)
        {
            Console.WriteLine(" ##################### toobar MatchChatPopToolBar_BackgroundClicked");
        }

        protected override bool OnBackgroundClicked()
        {
            System.Console.WriteLine(" ##################### toobar OnBackgroundClicked");


            // Returning false keeps the popup open when the background is clicked.
            return false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Console.WriteLine(" ##################### toobar OnAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Console.WriteLine(" ##################### toobar OnDisappearing");
        }

        private void TouchEffectAction(object sender, Controls.Touch.TouchActionEventArgs args)
        {
            Console.WriteLine(" ##################### toobar TouchEffectAction   back！！！！！！！！！！！！");
        }

        private void OnLongTouchEffectAction(object sender, Controls.Touch.TouchActionEventArgs args)
        {
            Console.WriteLine(" ##################### toobar OnLongTouchEffectAction   back！！！！！！！！！！！！");
        }

        private void ChatAdduce_Tapped(object sender, EventArgs e)
        {
            if (ResultCommand != null)
            {
                ResultCommand(this, "Adduce");
            }
        }

        private void ChatRevoke_Tapped(object sender, EventArgs e)
        {
            if (ResultCommand != null)
            {
                ResultCommand(this, "Revoke");
            }
        }

        private void ChatCopy_Tapped(object sender, EventArgs e)
        {
            if (ResultCommand != null)
            {
                ResultCommand(this, "Copy");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Console.WriteLine(" ##################### TapGestureRecognizer_Tapped！！！！！！！！！！！！");
            // Closes the topmost popup with animation.
            PopupNavigation.Instance.PopAsync(true);
        }
    }


}
