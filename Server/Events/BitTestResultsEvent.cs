using System.Collections.Generic;

namespace Server.Events
{
    /// <summary>
    /// The inputs a BIT test ran with and the outputs it measured, with an error text per output (empty when none).
    /// </summary>
    public class BitTestResultsEvent : BaseEventArgs
    {
        public List<string> Input_names { get; set; } = new List<string>();
        public List<string> Input_values { get; set; } = new List<string>();
        public List<string> Output_names { get; set; } = new List<string>();
        public List<string> Output_values { get; set; } = new List<string>();
        public List<string> Errors_messages { get; set; } = new List<string>();
    }
}
