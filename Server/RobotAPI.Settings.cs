namespace Server
{
    public static partial class RobotAPI
    {
        #region Factory default

        /// <summary>
        /// What a factory default resets in the robot's EEPROM; the value is sent to the robot. None is
        /// no reset (the robot refuses it).
        /// </summary>
        public enum FactoryDefaultType
        {
            None,
            Software,
            Hardware,
            Out_of_box,
            Erase,
            Release,
            SW_Upgrade,
            EngineeringYield,
            Rk_robot,
            apply_factory_default,
        }

        #endregion
    }
}
