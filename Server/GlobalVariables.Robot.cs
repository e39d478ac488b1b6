using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// The robot link's types: the decoded replies of the robot and what is known of the robot on the link.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Robot protocol

        /// <summary>
        /// One decoded parameter of a robot reply. Text parameters also fill parameter_string.
        /// </summary>
        public class ApiParameterType
        {
            public string name;
            public long parameter;
            public string parameter_string;
        }

        /// <summary>
        /// The last reply of one API message: its parameters in the order of the message table.
        /// </summary>
        public class ResponseInfoType
        {
            public string api_name;
            public List<ApiParameterType> api_parameters = new List<ApiParameterType>();
        }

        /// <summary>
        /// What reading one frame from the link gave.
        /// </summary>
        public enum ApiMessageReceiverResults
        {
            Ok,
            Link_closed,
            Bad_checksum,
            Unknown_message,
        }

        #endregion

        #region Connected robot

        /// <summary>
        /// What is known of the robot on the link, filled when the robot is identified.
        /// </summary>
        public class RobotConfigurationInfo
        {
            public RobotType Robot_type { get; set; }
            public int Model_id { get; set; }
            public int Robot_configuration { get; set; }
            public int Software_release_id { get; set; }
            public string Robot_serial_number { get; set; } = "";
            public bool Is_connected { get; set; }
        }

        #endregion
    }
}
