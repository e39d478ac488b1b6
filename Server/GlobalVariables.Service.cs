namespace Server
{
    /// <summary>
    /// The service procedures' types: a result row of a test and the state of a running test.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Tests

        /// <summary>
        /// One result of one command of a test, as shown in the test tree (values as text).
        /// </summary>
        public class TestTreeType
        {
            public int Test_id { get; set; }
            public int Command_id { get; set; }
            public int Result_index { get; set; }
            public string Test_Name { get; set; } = "";
            public string Command_Name { get; set; } = "";
            public string Result_Name { get; set; } = "";
            public string Result_value { get; set; } = "";
            public string Result_min_value { get; set; } = "";
            public string Result_max_value { get; set; } = "";
        }

        /// <summary>
        /// The test that runs (or ran) and its state.
        /// </summary>
        public class TestRunType
        {
            public int Test_id { get; set; }
            public TestState Test_state { get; set; }
        }

        #endregion
    }
}
