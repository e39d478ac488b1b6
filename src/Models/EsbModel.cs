using System.Collections.Generic;

namespace ZALVEFEN.Models
{
    public class EsbModel : ViewModelBase
    {
        private string esb = string.Empty;

        public string Esb
        {
            get => esb;
            set
            {
                esb = value;
                On_property_changed("Esb");
            }
        }



        public EsbModel(string new_esb)
        {
            Esb = new_esb;
        }

    }

    /// <summary>
    /// Per-robot ESB entries, held both as raw strings and as bindable EsbModel items; nothing here
    /// keeps the two lists in step.
    /// </summary>
    public class RobotEsbModel : ViewModelBase
    {
        public string Robot_name { get; set; }

        private List<string> esb_list;

        public List<string> Esb_list
        {
            get => esb_list;
            set
            {
                esb_list = value;
                On_property_changed("Esb_list");
            }
        }

        private List<EsbModel> esb_list_model;

        public List<EsbModel> Esb_list_model
        {
            get => esb_list_model;
            set
            {
                esb_list_model = value;
                On_property_changed("Esb_list_model");
            }
        }



        /// <summary>
        /// Both lists start empty and not null, so callers can add to them right away.
        /// </summary>
        public RobotEsbModel(string robot_name)
        {
            Robot_name = robot_name;
            Esb_list_model = new List<EsbModel>();
            Esb_list = new List<string>();

        }

    }
}
