namespace Server.Events
{
    /// <summary>
    /// Whether a settings file was loaded into the robot.
    /// </summary>
    public class LoadSettingsResultEvent : BaseEventArgs
    {
        public bool Sucess { get; set; }
    }
}
