using System;
using Xamarin.Forms;

namespace Voice.Services
{
    /// <summary>
    /// Lets the user zoom (pinch, 1x to 5x) and move (pan) one view of a page, such as a picture
    /// in an AbsoluteLayout; layoutElements fits the view to the page's width, centred.
    /// </summary>
    public class PanZoom
    {
        const double MaxScale = 5;
        ContentPage page;
        View view;
        double startScale = 1;
        double startX, startY;

        public void Setup(ContentPage page, View view)
        {
            this.page = page;
            this.view = view;
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            view.GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            view.GestureRecognizers.Add(pan);
            page.SizeChanged += (sender, e) => layoutElements();
        }

        /// <summary>Fits the view to the page's width at its own aspect ratio, centred, unzoomed.</summary>
        public void layoutElements()
        {
            if (page == null || view == null || page.Width <= 0 || view.WidthRequest <= 0 || view.HeightRequest <= 0)
                return;
            double width = page.Width;
            double height = view.HeightRequest * width / view.WidthRequest;
            double top = height < page.Height ? (page.Height - height) / 2 : 0;
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, top, width, height));
            view.Scale = 1;
            view.TranslationX = 0;
            view.TranslationY = 0;
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = view.Scale;
                    view.AnchorX = e.ScaleOrigin.X;
                    view.AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    double scale = view.Scale + (e.Scale - 1) * startScale;
                    view.Scale = Math.Max(1, Math.Min(MaxScale, scale));
                    break;
                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    if (view.Scale <= 1)
                    {
                        view.TranslationX = 0;
                        view.TranslationY = 0;
                    }
                    break;
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    startX = view.TranslationX;
                    startY = view.TranslationY;
                    break;
                case GestureStatus.Running:
                    // The view may move by as much as it overflows the page.
                    double maxX = Math.Max(0, view.Width * view.Scale - page.Width);
                    double maxY = Math.Max(0, view.Height * view.Scale - page.Height);
                    view.TranslationX = Math.Max(-maxX, Math.Min(maxX, startX + e.TotalX));
                    view.TranslationY = Math.Max(-maxY, Math.Min(maxY, startY + e.TotalY));
                    break;
            }
        }
    }
}
