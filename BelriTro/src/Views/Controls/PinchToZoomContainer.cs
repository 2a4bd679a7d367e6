/*
 * Zooms its content with a pinch, kept between 1 and 4 times, around the point where the pinch
 * started. A pan moves the zoomed content within limits. Returning to scale 1 resets any offset,
 * and panning does nothing while the content is not enlarged.
 */
using System;
using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    /// <summary>
    /// ピンチで中身を拡大縮小し、拡大中はパンで移動できるコンテナ
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        /// <summary>
        /// 最大倍率
        /// </summary>
        private const double MAX_SCALE = 4;

        /// <summary>
        /// Offset when the current pan began. Running updates add the pan's total movement to it,
        /// because TotalX and TotalY count from the start of the pan.
        /// </summary>
        private double _startX;
        private double _startY;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;

            if (e.Status == GestureStatus.Started)
            {
                // Zooms about the point between the fingers.
                Content.AnchorX = e.ScaleOrigin.X;
                Content.AnchorY = e.ScaleOrigin.Y;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // e.Scale is relative to the last update; the result stays between 1 and MAX_SCALE.
                Content.Scale = Math.Min(MAX_SCALE, Math.Max(1, Content.Scale * e.Scale));
                // Clearing the offset at scale 1 stops the content from staying shifted once it
                // can no longer be panned.
                if (Content.Scale == 1)
                {
                    Content.TranslationX = 0;
                    Content.TranslationY = 0;
                }
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null || Content.Scale <= 1)
                return;

            if (e.StatusType == GestureStatus.Started)
            {
                _startX = Content.TranslationX;
                _startY = Content.TranslationY;
            }
            else if (e.StatusType == GestureStatus.Running)
            {
                // The image may move only as far as its enlarged part reaches beyond the frame.
                var maxX = Content.Width * (Content.Scale - 1);
                var maxY = Content.Height * (Content.Scale - 1);
                // For example, width 100 at scale 2 gives a maxX of 100, so a start of 80 plus a
                // drag of 50 is held at 100.
                Content.TranslationX = Math.Min(maxX, Math.Max(-maxX, _startX + e.TotalX));
                Content.TranslationY = Math.Min(maxY, Math.Max(-maxY, _startY + e.TotalY));
            }
        }
    }
}
