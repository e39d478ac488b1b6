using System.ComponentModel;
using Server;

namespace ZALVEFEN
{
    /// <summary>
    ///     Base of every view model: property change notification and the state that the view models share.
    ///     Shared properties keep their values in static fields, so a change made through one view model is
    ///     seen by all of them.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Property changed

        public event PropertyChangedEventHandler PropertyChanged;

        public void On_property_changed(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Shared state

        private static GlobalVariables.RobotType connected_robot_type = GlobalVariables.RobotType.Unknown;
        public GlobalVariables.RobotType Connected_robot_type
        {
            get { return connected_robot_type; }
            set { connected_robot_type = value; On_property_changed(nameof(Connected_robot_type)); }
        }

        private static bool robot_connected;
        public bool Robot_connected
        {
            get { return robot_connected; }
            set { robot_connected = value; On_property_changed(nameof(Robot_connected)); }
        }

        public static GlobalVariables.UserType User_type { get; set; } = GlobalVariables.UserType.Prod;

        public static bool Robot_in_charge { get; set; }

        public void Set_user_type(GlobalVariables.UserType user_type)
        {
            User_type = user_type;
        }

        #endregion
    }
}
