/*
 * Prism event-aggregator event with no payload, so subscribers receive no arguments.
 */
using Prism.Events;

namespace BelriTro.Events
{
    public class InitializeAsyncEvent : PubSubEvent { }
}
