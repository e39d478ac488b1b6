using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The end (or the next step) of a diagnostic test or calibration: what to tell the user.
    /// </summary>
    public class TestResultEvent : BaseEventArgs
    {
        public string Image_path { get; set; } = string.Empty;
        public string User_message { get; set; } = string.Empty;
        public DialogsUserButton Ok_button_text { get; set; } = DialogsUserButton.Ok;
        public DialogsUserButton Cancel_button_text { get; set; } = DialogsUserButton.None;
        public TestRunType Test { get; set; }
    }
}
