using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// Progress of a long operation (percent 0-100) and, with Proces_state Ready, its result message.
    /// </summary>
    public class UpdateProgressBarEvent : BaseEventArgs
    {
        public ProcesState Proces_state { get; set; }
        public double Status_bar_percent { get; set; }
        public string Message { get; set; }
    }
}
