// Stands in for the robot (a device): what the system-view panels read beyond the telemetry, the RK's
// configuration reply, and where each panel button lies in the robot_buttons bitmap.
using static Server.GlobalVariables;

namespace RobotStandIn
{
    public partial class Robot_state
    {
        #region Configuration

        public int Ui_software_id { get; set; } = 12;
        public int Ble_software_id { get; set; } = 7;
        public int Monitor_release_id { get; set; } = 3;
        public int Monitor_test_id { get; set; } = 1;

        /// <summary>
        /// The active wire signal: 0 A, 1 B, 2 C.
        /// </summary>
        public int Wire_signal_type { get; set; }

        private object Get_configuration_value(string name)
        {
            switch (name)
            {
                case nameof(RobotConfigurationParameters.UI_software_id): return Ui_software_id;
                case nameof(RobotConfigurationParameters.BLE_software_id): return Ble_software_id;
                case nameof(RobotConfigurationParameters.Monitor_release_id): return Monitor_release_id;
                case nameof(RobotConfigurationParameters.Monitor_test_id): return Monitor_test_id;
                default: return Wire_signal_type;
            }
        }

        #endregion

        #region Buttons

        // The RS bitmap: go bit 0, down bit 1, up bit 2, cancel bit 3; the pressed index is a
        // FakeButtons value. RC, RX and RK keep their buttons in index order.
        private static readonly int[] rs_button_bits = { 0, 3, 2, 1 };

        /// <summary>
        /// The robot_buttons bit of the panel button pressed with that index.
        /// </summary>
        private int Button_bit(int index)
        {
            return Model == RobotType.RS && index < rs_button_bits.Length ? rs_button_bits[index] : index;
        }

        #endregion
    }
}
