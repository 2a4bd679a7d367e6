using System;
using Xamarin.Forms;

namespace BelriTro.Common
{
    /// <summary>
    /// 一度だけ時間切れを通知するタイマー
    /// </summary>
    public class DeviceTimer
    {
        private readonly TimeSpan _interval;
        private object _running;

        /// <summary>
        /// 時間切れの通知
        /// </summary>
        public event Action<EventArgs> TimeOutEvent;

        public DeviceTimer(int minute, int second)
        {
            _interval = new TimeSpan(0, minute, second);
        }

        /// <summary>
        /// 計測を始めます（計測中なら始めからやり直します）
        /// </summary>
        public void Start()
        {
            var running = new object();
            _running = running;
            Device.StartTimer(_interval, () =>
            {
                // A Stop or a later Start replaces _running, so this countdown then ends silently.
                if (_running == running)
                {
                    _running = null;
                    TimeOutEvent?.Invoke(EventArgs.Empty);
                }
                return false;
            });
        }

        /// <summary>
        /// 計測を止めます
        /// </summary>
        public void Stop() => _running = null;
    }
}
