/*
 * Tracks front and rear infrared detection for a connected robot and exposes it, together with the
 * view's image paths, background layout and border height, as bindable properties. The shared
 * instance subscribes in its constructor to Publisher.Instance.Raise_custom_event.
 * Process_event_core passes only telemetry responses to Handle_telemetry_response_event, which
 * reads the two detection parameters and sets the flags and State. A double-click command switches
 * the border between automatic height and a fixed minimum. Setters raise On_property_changed so
 * that bound controls refresh.
 */
namespace ZALVEFEN
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;
    using System.Net.Mime;
    using Server.Events;

    using Server;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Data.SqlClient;

    using GalaSoft.MvvmLight.Command;





    public class IrViewViewModel : ViewModelBase
    {

        #region Singleton

        /// <summary>
        /// volatile makes sure that a thread seeing a non-null instance outside the lock also sees
        /// a fully constructed object.
        /// </summary>
        private static volatile IrViewViewModel instance;
    

        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips taking lockObj once the object exists,
        /// and the inner test stops two threads that both passed the outer test from each building
        /// an instance. The constructor is public, so new can still create more objects, and each
        /// of them would also subscribe to Publisher events.
        /// </summary>
        public static IrViewViewModel Instance
        {

            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new IrViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Private Members

        private string ir_border_height;

        private string ir_image_path;

        /// <summary>
        /// state and the grid_default_* fields are static, unlike the other backing fields. They
        /// are shared by every IrViewViewModel object, so a write through one object changes what
        /// all of them return.
        /// </summary>
        private static GuiVariables.ComponentState state;

        /// <summary>
        /// The two detection flags become true when the matching telemetry parameter is non-zero,
        /// and they are set only while the connected robot type is RS.
        /// </summary>
        private bool ir_detect_front;

        private bool ir_detect_rear;

        private string background_image_path; //背景图像

        private static System.Windows.Media.AlignmentX grid_default_background_image_alignment_x; //默认背景x偏移

        private static System.Windows.Media.AlignmentY grid_default_background_image_alignment_y; //默认背景y偏移

        private static System.Windows.Media.Stretch grid_default_background_image_stretch; //默认背景图像的拉伸模式

        private static System.Windows.Media.TileMode grid_default_background_tile_mode; //默认背景图像的填补方式

        private static double grid_default_background_opacity; //背景透明度
        #endregion


        #region Propertys

        public RelayCommand<object> Border_double_click_command
        {
            get; set;
        }
        /// <summary>
        /// Never returns null: before any value is set, or after null is assigned, the getter
        /// reports "Auto". Border_resize tests the backing field, not this property.
        /// </summary>
        public string Ir_border_height
        {
            get
            {
                if (ir_border_height is null)
                {
                    return "Auto";
                }
                
                return ir_border_height; 
            }
            set
            {
                ir_border_height = value;
                On_property_changed("Ir_border_height");
            }
             
        }

        public string Ir_image_path   //图片位置
        {
            get
            {
                return ir_image_path;
            }
            set
            {
                ir_image_path = value;
                On_property_changed("Ir_image_path");
            }
        }

        /// <summary>
        /// Starts as Disable from the constructor, then becomes Work or Enable on each RS telemetry
        /// response.
        /// </summary>
        public GuiVariables.ComponentState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        public bool Ir_detect_front
        {
           get
            {
                return ir_detect_front; 
            }
            set
            {
                ir_detect_front = value;
                On_property_changed("Ir_detect_front");
                
            }
        }

        public bool Ir_detect_rear
        {
            get
            {
                return ir_detect_rear;
            }
            set
            {
                ir_detect_rear = value;
                On_property_changed("Ir_detect_rear");

            }
        }

        /// <summary>
        /// Assigning null still stores null but raises no change notification, so bound controls
        /// keep the previous image.
        /// </summary>
        public string Background_image_path  //背景图像
        {
            get
            {
                
                return background_image_path;
            }
            set
            {
                background_image_path = value;
                if(!(value is null))
                {
                    On_property_changed("Background_image_path");
                }
              
            }
        }

        public System.Windows.Media.AlignmentX Grid_default_background_image_alignment_x //默认背景x偏移
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        public System.Windows.Media.AlignmentY Grid_default_background_image_alignment_y //默认背景y偏移
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }

        public System.Windows.Media.Stretch Grid_default_background_image_stretch  //默认背景图像的拉伸模式
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }

        public System.Windows.Media.TileMode Grid_default_background_image_tile_mode  //默认背景图像的填补方式
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }

        public double Grid_default_background_image_opacity //背景透明度
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        #endregion

        #region Construction


        /// <summary>
        /// The subscription happens before the defaults are set. Until the first RS telemetry
        /// response arrives, State stays Disable and both detection flags stay false.
        /// </summary>
        public IrViewViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // Each execution runs Border_resize, which switches the border height between its two
            // values.
            Border_double_click_command = new RelayCommand<object>(Border_resize, false);

            Background_image_path = "/SystemView Background/RS IR.png";

            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Center;
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = System.Windows.Media.Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;


            State = GuiVariables.ComponentState.Disable;

            Ir_border_height = "Auto";


            Ir_image_path= "/Icons/RS IR.gif";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Events of any type other than TelemetryResponseEvent are ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if(event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
        }

        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the event's response list into a new collection, which is then indexed by
                // the telemetry message id.
                var response_info = new ObservableCollection<Server.GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                // The id selects the telemetry entry in response_info, and
                // telemetry_data_dictionary maps each parameter name to its position in that
                // entry's api_parameters.
                int telemetry_api_message_id = Manager.Get_api_message_id("Telemetry");
                var telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Only RS is handled; for any other type the flags and State keep
                // their last values.
                switch (Connected_robot_type)
                {
                    case Server.GlobalVariables.RobotType.RS:
                        // Any non-zero parameter counts as a detection for these flags.
                        Ir_detect_front = response_info[telemetry_api_message_id].api_parameters[telemetry_data_dictionary["ds_ir_detect_front"]].parameter != 0;
                        Ir_detect_rear = response_info[telemetry_api_message_id].api_parameters[telemetry_data_dictionary["ds_ir_detect_rear"]].parameter != 0;

                       // State uses a stricter test than the flags, because only a value of
                       // exactly 1 on either sensor gives Work. Example: front = 2 and rear = 0
                       // make Ir_detect_front true but leave State at Enable, while front = 0 and
                       // rear = 1 give Work.
                       if(response_info[telemetry_api_message_id].api_parameters[telemetry_data_dictionary["ds_ir_detect_front"]].parameter == 1 
                            || response_info[telemetry_api_message_id].api_parameters[telemetry_data_dictionary["ds_ir_detect_rear"]].parameter == 1)
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;

                        break;
                }
            }
            catch (Exception e)
            {
                // A missing dictionary key or an index out of range ends up here. Properties
                // already set earlier in the block keep their new values, and the exception goes
                // to Server.Manager.Catch_exception tagged with this method's name.
                Server.Manager.Catch_exception(e, "Handle_telemetry_response_event");
            }
        }
        /// <summary>
        /// Switches on the backing field: "Auto" becomes GuiVariables.MIN_BORDER_HEIGHT, and any
        /// other value, including null, becomes "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (ir_border_height == "Auto")
                Ir_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Ir_border_height = "Auto";
        }


        #endregion

    }
}
