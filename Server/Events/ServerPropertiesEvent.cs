using System.Collections.Generic;

namespace Server.Events
{
    /// <summary>
    /// What the remote server answered to a registration or a connection test: the connection state,
    /// the tables it sent, and the progress of a download. A null field did not change.
    /// </summary>
    public class ServerPropertiesEvent : BaseEventArgs
    {
        public bool? Remote_server_connection { get; set; }
        /// <summary> The server cannot be reached and the tables saved from an earlier answer are used. </summary>
        public bool Work_offline { get; set; }
        /// <summary> The steps of the connection test, one a line. </summary>
        public string Test_connection_messages { get; set; }
        /// <summary> The notification that goes with the connection state, empty when there is none. </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary> True while files are downloaded, false when the download has ended. </summary>
        public bool? Download_files { get; set; }
        public int? Download_files_count { get; set; }
        /// <summary> The download is a new release table or test table. </summary>
        public bool Is_table_update { get; set; }
        public List<GlobalVariables.SoftwareVerions> Software_verions_table { get; set; }
        public List<GlobalVariables.TestType> Tests_type_table { get; set; }
    }
}
