/*
 * Prism event-aggregator event that carries a scanned card's CreditCardModel to subscribers.
 */
using Prism.Events;
using BelriTro.Models;

namespace BelriTro.Events
{
    public class CreditCardScanResultEvent : PubSubEvent<CreditCardModel> { }
}
