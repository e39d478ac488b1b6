using System.Collections.Generic;

namespace Server.Events
{
    /// <summary>
    /// The inputs of a BIT test with their default values.
    /// </summary>
    public class BitTestInputsEvent : BaseEventArgs
    {
        public List<string> Input_names { get; set; } = new List<string>();
        public List<string> Input_values { get; set; } = new List<string>();
    }
}
