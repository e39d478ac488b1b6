using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// One result of a test command, with its limits.
    /// </summary>
    public class UpdateTestTreeEvent : BaseEventArgs
    {
        public bool Is_test { get; set; }
        public bool Is_calibration { get; set; }
        public TestTreeType Test_tree { get; set; }
    }
}
