/*
 * Checks that Manager.Publish delivers an event to handlers on
 * Publisher.Instance.Raise_custom_event. A private event type is used, and the handler is removed
 * in finally.
 */
using System;
using System.Collections.Generic;
using Server;
using Server.Events;
using Xunit;

// The tests share Manager's static state (application folder, robot link, settings): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Server.Tests
{
    public class PublisherTests
    {
        private class Probe_event : BaseEventArgs
        {
        }

        [Fact]
        public void Published_event_reaches_subscriber()
        {
            var received = new List<BaseEventArgs>();
            EventHandler<BaseEventArgs> handler = (sender, e) => received.Add(e);
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                var probe = new Probe_event();
                Manager.Publish(probe);
                // No wait precedes this check: the handler has run by the time Publish returns.
                Assert.Contains(probe, received);
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
            }
        }
    }
}
