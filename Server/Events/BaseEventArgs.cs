using System;

namespace Server.Events
{
    /// <summary>
    /// Base of every event that Server publishes through Publisher.Instance.Raise_custom_event.
    /// </summary>
    public class BaseEventArgs : EventArgs
    {
    }
}
