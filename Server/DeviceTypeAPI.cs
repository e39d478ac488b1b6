using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot as a device on the link: its type and sending messages by their wire ids.
    /// </summary>
    public class DeviceTypeAPI
    {
        public RobotType Robot_type => Manager.Robot_info.Robot_type;

        /// <summary>
        /// Sends the miscellaneous message of that id with its data bytes. Blocking (none_block_flag
        /// false) waits for the robot's answer; returns whether it was sent, or when blocking, done.
        /// </summary>
        public bool Robot_send_miscellaneous(int id, List<byte> data, bool none_block_flag = true)
        {
            object[] values = { id, data.Count, RobotAPI.Get_text(data) };
            if (none_block_flag)
                return RobotAPI.Send("Miscellaneous", values);
            ResponseInfoType reply = RobotAPI.Request("Miscellaneous", Manager.ROBOT_REPLY_TIME_OUT, values);
            return reply != null && reply.api_parameters.Count == 2 && reply.api_parameters[0].parameter == id && reply.api_parameters[1].parameter == 1;
        }

        /// <summary>
        /// Sends the API message of that wire id with its payload bytes; false for an unknown id or no link.
        /// </summary>
        public bool Robot_send_api_message(int id, List<byte> data)
        {
            int index = id < 0 || id > 255 ? -1 : RobotAPI.Get_message_index((byte)id);
            if (index < 0)
                return false;
            RobotAPI.Api_message message = RobotAPI.Messages[index];
            return RobotAPI.Send(message.Name, RobotAPI.Get_values(message.Request, data));
        }
    }
}
