namespace Server
{
    /// <summary>
    /// The enums, data types and shared state that the program names. The enums that every area
    /// shares stand here; each area keeps its own in a GlobalVariables.&lt;Area&gt;.cs part.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Shared enums

        /// <summary>
        /// The robot models whose pictures the program names, and Unknown for no robot.
        /// </summary>
        public enum RobotType
        {
            Unknown,
            RS,
            RC,
            RX,
            RK,
        }

        /// <summary>
        /// The device whose messages the program reads: the one robot on the link.
        /// </summary>
        public enum DeviceType
        {
            Robot,
        }

        /// <summary>
        /// The link to the robot. The order is the order of the user's choice list.
        /// </summary>
        public enum ConnectionType
        {
            None,
            SocketTCP,
            USB_Serial,
            OffLine,
            BLE,
        }

        /// <summary>
        /// Who uses the program, set from the assembly name at start-up.
        /// </summary>
        public enum UserType
        {
            Prod,
            Beta,
            Dev,
        }

        /// <summary>
        /// The button the user pressed in the message dialog. The names are the captions that
        /// the dialog parses back.
        /// </summary>
        public enum DialogsUserButton
        {
            None,
            Ok,
            Cancel,
            Yes,
            No,
            Skip,
            Stop,
            Done,
            Retry,
            Ignore,
            Select,
            Timeout,
        }

        /// <summary>
        /// The state that a process dialog is moved to.
        /// </summary>
        public enum ProcesState
        {
            Initialize,
            Ready,
            Proccessing,
            Update,
            Continue_with_steps,
            Succeeded,
            Done,
            Close,
        }

        /// <summary>
        /// The state of a diagnostic or calibration test.
        /// </summary>
        public enum TestState
        {
            Running,
            Completed,
            Canceled,
        }

        #endregion
    }
}
