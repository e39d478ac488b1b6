/*
 * Shows or collapses each panel of the system view according to the connected robot type, as a
 * lazily created singleton. The constructor subscribes to Publisher events and starts in the RS
 * layout. Each ConnectedRobotChangeEvent then applies that type's fixed set of seven visibilities
 * and, for RX and RK, a lift row number. Every setter raises a change notification, so the bound
 * panels update as soon as an event is handled.
 */
#region

using Server;
using Server.Events;
using System.Windows;
using System.Windows.Input;

#endregion

namespace ZALVEFEN
{
    /// <summary>
    ///     This class holds the visibility of the robot system view sections according to the connected robot type
    /// </summary>
    public class SystemViewViewModel : ViewModelBase
    {
        //variables to hold the singleton class instance
        private static readonly object lockObj = new object();
        /// <summary>
        /// Read outside the lock in Instance; volatile lets a thread there see a fully built object
        /// once another thread has assigned it.
        /// </summary>
        private static volatile SystemViewViewModel instance;
        /// <summary>
        /// Each of these seven fields backs one panel's Visibility and is written only through its
        /// property, so the view is notified of every change.
        /// </summary>
        private Visibility handleViewVisibility;

        private Visibility bumperViewVisibility;
        private Visibility irViewVisibility;
        private Visibility frontWheelViewVisibility;
        private Visibility systemSwitchViewVisibility;
        private Visibility rainSensorViewVisibility;
        private Visibility lift_View_Visibility;

        /// <summary>
        /// This parameter used for UI changes related to system hardware definition. e.g.: in to_40 different number of rows should be 
        /// displayed according to the type of the hardware connected to the tool.  
        /// </summary>
        private int lift_row_number;

        /// <summary>
        /// This is a singleton class
        /// </summary>
        public static SystemViewViewModel Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each building one.
                if (instance == null)
                    lock (lockObj)
                    {
                        if (instance == null) instance = new SystemViewViewModel();
                    }

                return instance;
            }
        }

        /// <summary>
        /// This setter, like the others in this class, notifies even when the value has not
        /// changed, so every robot change event re-notifies each panel it sets.
        /// </summary>
        public Visibility HandleViewVisibility
        {
            get { return handleViewVisibility; }
            set
            {
                handleViewVisibility = value;
                On_property_changed("HandleViewVisibility");
            }
        }

        public Visibility BumperViewVisibility
        {
            get { return bumperViewVisibility; }
            set
            {
                bumperViewVisibility = value;
                On_property_changed("BumperViewVisibility");
            }
        }

        public Visibility IrViewVisibility
        {
            get { return irViewVisibility; }
            set
            {
                irViewVisibility = value;
                On_property_changed("IrViewVisibility");
            }
        }

        public Visibility FrontWheelViewVisibility
        {
            get { return frontWheelViewVisibility; }
            set
            {
                frontWheelViewVisibility = value;
                On_property_changed("FrontWheelViewVisibility");
            }
        }

        public Visibility SystemSwitchViewVisibility
        {
            get { return systemSwitchViewVisibility; }
            set
            {
                systemSwitchViewVisibility = value;
                On_property_changed("SystemSwitchViewVisibility");
            }
        }

        public Visibility RainSensorViewVisibility
        {
            get { return rainSensorViewVisibility; }
            set
            {
                rainSensorViewVisibility = value;
                On_property_changed("RainSensorViewVisibility");
            }
        }

        public Visibility Lift_View_Visibility
        {
            get { return lift_View_Visibility; }
            set
            {
                lift_View_Visibility = value;
                On_property_changed("Lift_View_Visibility");
            }
        }

        /// <summary>
        /// Set to 1 for RK and 0 for RX and at construction. Other robot types leave it
        /// unchanged.
        /// </summary>
        public int Lift_row_number
        {
            get { return lift_row_number; }
            set
            {
                lift_row_number = value;
                On_property_changed("Lift_row_number");
            }
        }

        private SystemViewViewModel()
        {
            // Subscribes before the defaults are set, so events that arrive from now on go to
            // Process_event_core for the life of the singleton.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            //publish if something got changed
            BumperViewVisibility = Visibility.Visible;
            HandleViewVisibility = Visibility.Visible;
            IrViewVisibility = Visibility.Visible;
            FrontWheelViewVisibility = Visibility.Visible;
            SystemSwitchViewVisibility = Visibility.Visible;
            RainSensorViewVisibility = Visibility.Visible;
            // Until a robot change event arrives, the layout matches RS: all sensor panels are
            // shown and the lift panel is collapsed.
            Lift_View_Visibility = Visibility.Collapsed;
            Lift_row_number = 0;
        }


        /// <summary>
        /// process event
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Only robot changes affect this view; every other event type is ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
        }

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // The switch has no default branch, so a robot type other than the four listed leaves
            // every panel as it was.
            switch (selected_robot_change_event.Robot_type)
            {
                // RS and RC do not set Lift_row_number, so it keeps its last value. For example,
                // RK followed by RS leaves it at 1 while the lift panel is collapsed.
                case GlobalVariables.RobotType.RS:
                    {
                        BumperViewVisibility = Visibility.Visible;
                        HandleViewVisibility = Visibility.Visible;
                        IrViewVisibility = Visibility.Visible;
                        FrontWheelViewVisibility = Visibility.Visible;
                        SystemSwitchViewVisibility = Visibility.Visible;
                        RainSensorViewVisibility = Visibility.Visible;
                        Lift_View_Visibility = Visibility.Collapsed;
                        break;
                    }
                // RC hides the bumper, handle and IR panels that RS shows, and keeps the front
                // wheel, system switch and rain sensor panels.
                case GlobalVariables.RobotType.RC:
                    {
                        BumperViewVisibility = Visibility.Collapsed;
                        HandleViewVisibility = Visibility.Collapsed;
                        IrViewVisibility = Visibility.Collapsed;
                        FrontWheelViewVisibility = Visibility.Visible;
                        SystemSwitchViewVisibility = Visibility.Visible;
                        RainSensorViewVisibility = Visibility.Visible;
                        Lift_View_Visibility = Visibility.Collapsed;
                        break;
                    }
                case GlobalVariables.RobotType.RX:
                    {
                        BumperViewVisibility = Visibility.Collapsed;
                        HandleViewVisibility = Visibility.Collapsed;
                        IrViewVisibility = Visibility.Collapsed;
                        FrontWheelViewVisibility = Visibility.Collapsed;
                        SystemSwitchViewVisibility = Visibility.Collapsed;
                        RainSensorViewVisibility = Visibility.Collapsed;
                        Lift_View_Visibility = Visibility.Visible;
                        // RX shows only the lift panel, with row number 0.
                        Lift_row_number = 0;
                        break;
                    }
                // RK is the only type that shows the bumper panel together with the lift panel. It
                // also hides the handle, IR and rain sensor panels.
                case GlobalVariables.RobotType.RK:
                    {
                        BumperViewVisibility = Visibility.Visible;
                        HandleViewVisibility = Visibility.Collapsed;
                        IrViewVisibility = Visibility.Collapsed;
                        FrontWheelViewVisibility = Visibility.Visible;
                        SystemSwitchViewVisibility = Visibility.Visible;
                        RainSensorViewVisibility = Visibility.Collapsed;
                        Lift_View_Visibility = Visibility.Visible;
                        // RK shows the lift panel with row number 1, together with the bumper,
                        // front wheel and system switch panels.
                        Lift_row_number = 1;
                        break;
                    }
            }
        }


        private void test(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
