namespace Server.Events
{
    /// <summary>
    /// The end of writing a saved settings file back to the robot: Sucess when every value read back as written.
    /// </summary>
    public class LoadSettingsResultEvent : BaseEventArgs
    {
        public bool Sucess { get; set; }
    }
}
