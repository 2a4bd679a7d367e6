/*
 * Prism event-aggregator event that carries a scanned QR result as a plain string.
 */
using Prism.Events;
using Xamarin.Forms;

namespace BelriTro.Events
{
    public class QRScanResultEvent : PubSubEvent<string> { }
}
