using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// A full read of the robot's EEPROM parameters: first Get_settings_init (All_params_returned false) when the read starts, then
    /// All_params_requested with All_params_returned (every parameter answered) and the values read.
    /// </summary>
    public class EepromParametersResponseEvent : BaseEventArgs
    {
        public bool Get_settings_init { get; set; }
        public bool All_params_requested { get; set; }
        public bool? All_params_returned { get; set; }
        public List<EepromParamValueType> Eeprom_param_values { get; set; } = new List<EepromParamValueType>();
    }
}
