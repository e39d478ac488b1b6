using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The files on the robot's SD card after a command: the listed files (the same objects from one
    /// listing to the next), the number of files the robot reported, and the content just read.
    /// </summary>
    public class SdCardEvent : BaseEventArgs
    {
        public SdCardCommand Sd_card_command { get; set; }
        public List<SdFileType> Sd_files { get; set; }
        public int Files_count { get; set; }
        public string File_content { get; set; }
    }
}
