/*
 * Defines two bindable row models. Each string property stores its value and then calls
 * On_property_changed from ViewModelBase with the property's own name, so WPF bindings on it
 * refresh. The public int fields (Row_number, Test_id, Command_id, Result_index) raise no
 * notification, so bindings do not see changes to them.
 */
namespace ZALVEFEN.Models {
    /// <summary>
    /// Setters do not compare old and new values, so assigning the same value still raises a change
    /// notification.
    /// </summary>
    public class BitsParamModel : ViewModelBase {
        public int Row_number;
        private string input_name, input_value, input_actual_value, output_name, output_value, error_message, warning_message;

        public string Input_name {
            get { return input_name; }
            set {
                input_name = value;
                // The name passed must match the property name exactly; a mismatch leaves bindings
                // to Input_name stale without any error.
                On_property_changed("Input_name");
            }
        }
        public string Input_value {
            get { return input_value; }
            set {
                input_value = value;
                On_property_changed("Input_value");
            }
        }
        public string Input_actual_value {
            get { return input_actual_value; }
            set {
                input_actual_value = value;
                On_property_changed("Input_actual_value");
            }
        }
        public string Output_name {
            get { return output_name; }
            set {
                output_name = value;
                On_property_changed("Output_name");
            }
        }
        public string Output_value {
            get { return output_value; }
            set {
                output_value = value;
                On_property_changed("Output_value");
            }
        }
        /// <summary>
        /// Error_message and Warning_message follow the same store-then-notify pattern, so each can
        /// be cleared on its own by assigning null or an empty string.
        /// </summary>
        public string Error_message {
            get { return error_message; }
            set {
                error_message = value;
                On_property_changed("Error_message");
            }
        } public string Warning_message {
            get { return warning_message; }
            set {
                warning_message = value;
                On_property_changed("Warning_message");
            }
        }
    }
    public class DiagnosticBitsParamModel : ViewModelBase {
        /// <summary>
        /// These three ints are plain fields declared in one statement, with no property wrappers.
        /// </summary>
        public int Test_id, Command_id, Result_index;
        private string test_name, command_name, result_name, result_value, result_min_value, result_max_value;

        public string Test_name {
            get { return test_name; }
            set {
                test_name = value;
                On_property_changed("Test_name");
            }
        }
        public string Command_name {
            get { return command_name; }
            set {
                command_name = value;
                On_property_changed("Command_name");
            }
        }
        public string Result_name {
            get { return result_name; }
            set {
                result_name = value;
                On_property_changed("Result_name");
            }
        }
        /// <summary>
        /// Result_value, Result_min_value and Result_max_value are all held as strings, so a caller
        /// must parse them before comparing them as numbers.
        /// </summary>
        public string Result_value {
            get { return result_value; }
            set {
                result_value = value;
                On_property_changed("Result_value");
            }
        }
        public string Result_min_value {
            get { return result_min_value; }
            set {
                result_min_value = value;
                On_property_changed("Result_min_value");
            }
        }
        public string Result_max_value {
            get { return result_max_value; }
            set {
                result_max_value = value;
                On_property_changed("Result_max_value");
            }
        }
    }
}
