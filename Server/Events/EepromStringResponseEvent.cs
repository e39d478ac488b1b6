using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The robot's EEPROM strings (serial numbers, mainboard version), in the Eeprom_string slot of Response_info.
    /// </summary>
    public class EepromStringResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info { get; set; }
        public Dictionary<string, int> Eeprom_string_dictionary { get; set; }
        public bool All_strings_returned { get; set; }
    }
}
