// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events): where a subscriber is called.
namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        /// <summary>On the thread that publishes.</summary>
        PublisherThread,
        /// <summary>On the UI thread (the synchronization context the aggregator was made on).</summary>
        UIThread,
        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }
}
