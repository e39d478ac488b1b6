namespace Server
{
    /// <summary>
    /// The enums, data types and shared state that the program names.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Enums

        public enum RobotType
        {
            Unknown,
            RS,
            RC,
            RX,
            RK,
        }

        public enum UserType
        {
            Prod,
            Beta,
            Dev,
        }

        #endregion
    }
}
