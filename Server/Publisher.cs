using System;
using Server.Events;

namespace Server
{
    /// <summary>
    /// The one channel through which Server hands every result to the view models.
    /// Handlers may be called off the UI thread.
    /// </summary>
    public class Publisher
    {
        #region Singleton

        private static readonly Publisher instance = new Publisher();

        public static Publisher Instance
        {
            get { return instance; }
        }

        private Publisher()
        {
        }

        #endregion

        #region Event

        public event EventHandler<BaseEventArgs> Raise_custom_event;

        public void Raise(BaseEventArgs event_args)
        {
            Raise_custom_event?.Invoke(this, event_args);
        }

        #endregion
    }
}
