namespace Server
{
    /// <summary>
    /// The system-view panels' types.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Panels

        /// <summary>
        /// The robot panel buttons that can be pressed from the program; the value is the index
        /// that Robot_fake_button_press sends.
        /// </summary>
        public enum FakeButtons
        {
            Go,
            Cancel,
            Up,
            Down,
        }

        /// <summary>
        /// The parameters of the RK's Robot_configuration reply, in the order of the reply after the
        /// "none" member at 0 (the configuration panel finds a parameter by its position in
        /// Get_enum_as_list("RobotConfigurationParameters", false), which leaves None out).
        /// </summary>
        public enum RobotConfigurationParameters
        {
            None,
            UI_software_id,
            BLE_software_id,
            Monitor_release_id,
            Monitor_test_id,
            Wire_signal_type,
        }

        #endregion
    }
}
