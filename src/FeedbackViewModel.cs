/*
 * Holds a feedback form (names, email, text, a three-way type choice and a send-logs flag), checks
 * it, sends it through Server.Manager.Send_Feedback and reacts to the SendFeedbackResponseEvent
 * that arrives through the Publisher subscription. Submit_feedback stops when offline, resets
 * Failed_count and calls Send_feedback, which builds the subject and a body with </br> line
 * breaks, applies the email and content rules and sends. The response handler clears the form on
 * success, resends once without a new dialog on the first failure and reports the second failure.
 * Every backing field is static, so form values belong to the class rather than to one instance.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using Server;

namespace ZALVEFEN
{
    /// <summary>
    /// Because the fields are shared, building another instance through the public constructor
    /// would also reset the form that Instance shows.
    /// </summary>
    class FeedbackViewModel : ViewModelBase
    {
        #region Constructor

        public FeedbackViewModel()
        {
            // Each constructed instance adds its own handler, so a second instance would react to
            // every feedback response as well.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // Initializing commands
            Submit_feedback_command = new RelayCommand(Submit_feedback);
            Ensure_detach_log_files_command = new RelayCommand(Ensure_detach_log_files);
            Validate_Email_address_command = new RelayCommand<object>(Validate_Email_address);
            Send_logs = true;
            // Index 0, 1 and 2 stand for Comments, Bug_report and Questions as Get_FeedbackType
            // reads them; the form starts with Comments chosen.
            Feedback_type = new bool[] { true, false, false };
            First_name = string.Empty;
            Last_name = string.Empty;
            Email = string.Empty;
            Feedback_content = string.Empty;
            Valid_email_visibilty = Visibility.Collapsed;
        }
        #endregion

        #region Singleton    

        private static readonly object lockObj = new object();
        private static volatile FeedbackViewModel instance;//singleton

        public static FeedbackViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new FeedbackViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Properties

        // Commands
        public RelayCommand Submit_feedback_command { get; set; }
        public RelayCommand Ensure_detach_log_files_command { get; set; }
        public RelayCommand<object> Validate_Email_address_command { get; set; }

        private static string describe_feedback_foreground;
        public string Describe_feedback_foreground
        {
            get { return describe_feedback_foreground; }
            set
            {
                describe_feedback_foreground = value;
                On_property_changed(nameof(Describe_feedback_foreground));
            }
        }

        private static string email_foreground;
        public string Email_foreground
        {
            get { return email_foreground; }
            set
            {
                email_foreground = value;
                On_property_changed(nameof(Email_foreground));
            }
        }

        private static string feedback_content;
        public string Feedback_content
        {
            get { return feedback_content; }
            set
            {
                feedback_content = value;
                On_property_changed(nameof(Feedback_content));
            }
        }

        /// <summary>
        /// Notification fires only when a whole new array is assigned; writing one element through
        /// the getter changes the choice without raising a change for Feedback_type.
        /// </summary>
        private static bool[] feedback_type;
        public bool[] Feedback_type
        {
            get { return feedback_type; }
            set
            {
                feedback_type = value;
                On_property_changed(nameof(Feedback_type));
            }
        }

        private static string first_name;
        public string First_name
        {
            get { return first_name; }
            set
            {
                first_name = value;
                On_property_changed(nameof(First_name));
            }
        }

        private static string last_name;
        public string Last_name
        {
            get { return last_name; }
            set
            {
                last_name = value;
                On_property_changed(nameof(Last_name));
            }
        }

        private static string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                On_property_changed(nameof(Email));
            }
        }

        private static bool send_logs;
        public bool Send_logs
        {
            get { return send_logs; }
            set
            {
                send_logs = value;
                On_property_changed(nameof(Send_logs));
            }
        }

        private static bool valid_email;
        public bool Valid_email
        {
            get { return valid_email; }
            set
            {
                valid_email = value;
                On_property_changed(nameof(Valid_email));
            }
        }
        private static Visibility valid_email_visibilty;
        public Visibility Valid_email_visibilty
        {
            get { return valid_email_visibilty; }
            set
            {
                valid_email_visibilty = value;
                On_property_changed(nameof(Valid_email_visibilty));
            }
        }

        /// <summary>
        /// Counts resends within one submission: Submit_feedback sets it to 0 and the first failed
        /// response raises it to 1.
        /// </summary>
        private static int failed_count;
        public int Failed_count
        {
            get { return failed_count; }
            set
            {
                failed_count = value;
                On_property_changed(nameof(Failed_count));
            }
        }

        #endregion

        #region Methods

        private void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            if (event_to_process is Server.Events.SendFeedbackResponseEvent)
            {
                Send_feedback_response_event(event_to_process as Server.Events.SendFeedbackResponseEvent);
            }
        }

        private async void Send_feedback_response_event(Server.Events.SendFeedbackResponseEvent send_feedback_response_event)
        {
            if (send_feedback_response_event.Success)
            {
                // The wait dialog is marked done and closed, and the 500 ms pause comes before the
                // result dialog opens with the server's message.
                Update_process_dialog(GlobalVariables.ProcesState.Succeeded);
                Close_message_dialog();
                await Task.Delay(500);
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Send feedback", send_feedback_response_event.Message, null, null, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, null, false, null, null);
                // The form is cleared only after the result dialog has been awaited; Send_logs and
                // Feedback_type keep their values for the next submission.
                First_name = string.Empty;
                Last_name = string.Empty;
                Email = string.Empty;
                Feedback_content = string.Empty;
                Valid_email_visibilty = Visibility.Collapsed;
            }
            else
            {
                // Example: the first failure sees Failed_count 0, raises it to 1 and resends with
                // resend true, reusing the still-open wait dialog; a second failure sees 1 and
                // reports, so one submission makes at most two sends.
                if (Failed_count < 1)
                {
                    Failed_count++;
                    Send_feedback(true);
                }
                else
                {
                    Update_process_dialog(GlobalVariables.ProcesState.Succeeded);
                    Close_message_dialog();
                    await Task.Delay(500);
                    await Open_message_dialog(GuiVariables.DialogType.Ok, "Send feedback", "The action has failed." + Environment.NewLine + send_feedback_response_event.Message, null, null, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, null, false, null, null);
                }
            }
        }

        /// <summary>
        /// Offline mode shows a notice and sends nothing; otherwise Failed_count is reset so each
        /// submission gets its own single retry.
        /// </summary>
        private async void Submit_feedback()
        {
            if (Server.Manager.Work_offline)
            {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Send feedback", "No connection to the remote server, please check the network connection.", null, null, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel);
                return;
            }
            Failed_count = 0;
            Send_feedback();
        }

        /// <summary>
        /// Array.IndexOf returns the first true flag, so the lowest set index wins, and with none
        /// set it is -1 and the result is empty. Example: {false, false, true} gives index 2,
        /// returns Questions and makes the email indicator visible on every such call.
        /// </summary>
        public string Get_FeedbackType()
        {
            switch (Array.IndexOf(Feedback_type, true))
            {
                case 0: return "Comments";
                case 1: return "Bug_report";
                case 2: Valid_email_visibilty = Visibility.Visible; return "Questions";
                default: return "";
            }
        }

        /// <summary>
        /// Builds the mail and sends it after validation.
        /// </summary>
        private async void Send_feedback(bool resend = false)
        {
            // Get_FeedbackType is called again in each check below, and each call with Questions
            // chosen sets the indicator visible again.
            string mail_subject = "ZalveFen Automatic " + Get_FeedbackType();
            string message = "First name: " + First_name + Environment.NewLine + "Last name: " + Last_name + Environment.NewLine + "Mail: " + Email + Environment.NewLine + "Feedback: " + Feedback_content;
            // Example: "First name: A", a newline and "Last name: B" become "First name:
            // A</br>Last name: B".
            message = message.Replace(Environment.NewLine, @"</br>");
            // The rules run after the subject and body are built and end the send silently, with
            // no dialog: empty feedback text always stops it, and Questions needs a valid email.
            if (((Get_FeedbackType() == "Questions") && (!Valid_email)) || Feedback_content == string.Empty)
                return;
            // For Comments and Bug_report the email is optional, but once the indicator is visible
            // because an email was typed, it must be valid.
            if ((Get_FeedbackType() == "Comments" || Get_FeedbackType() == "Bug_report") && !Valid_email && (Valid_email_visibilty == Visibility.Visible))
                return;
            // A first send is passed as a callback to a new wait dialog; a resend calls the server
            // directly because the wait dialog from the first attempt is still open and the
            // response handler closes it later.
            if (!resend)
                await Open_message_dialog(GuiVariables.DialogType.Process, "Send feedback", "Please wait...", null, null, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, () =>
                    Server.Manager.Send_Feedback(mail_subject, message, Send_logs, Get_FeedbackType()));
            else
                Server.Manager.Send_Feedback(mail_subject, message, Send_logs, Get_FeedbackType());
        }

        /// <summary>
        /// Only a Yes answer writes Send_logs, setting it to true; any other answer leaves it as it
        /// is.
        /// </summary>
        private async void Ensure_detach_log_files()
        {
            if (await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, "", "Are you sure? These logs will help us to improve the product.", null, null, GlobalVariables.DialogsUserButton.Yes, GlobalVariables.DialogsUserButton.Cancel) == GlobalVariables.DialogsUserButton.Yes)
                Send_logs = true;
        }

        private void Validate_Email_address(object email)
        {
            // Validity comes from the Email property, not from the parameter; the parameter only
            // tells whether any text was entered.
            Valid_email = Server.Manager.Validate_Email_address(Email);
            // For Questions, Get_FeedbackType sets the indicator visible while this condition
            // runs, but the else branch then collapses it until the next Get_FeedbackType call.
            if ((Get_FeedbackType() == "Comments" || Get_FeedbackType() == "Bug_report") && email.ToString() != "")
                Valid_email_visibilty = Visibility.Visible;
            else
                Valid_email_visibilty = Visibility.Collapsed;

        }
        #endregion
    }
}
