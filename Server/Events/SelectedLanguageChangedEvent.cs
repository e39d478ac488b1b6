namespace Server.Events
{
    /// <summary>
    /// The selected language was saved and its translations were read; they show after a restart.
    /// </summary>
    public class SelectedLanguageChangedEvent : BaseEventArgs
    {
    }
}
