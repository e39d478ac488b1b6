#region

using Server;
using System.Windows.Controls;
#endregion

namespace ZALVEFEN
{
    /// <summary>
    ///     This class is the view model of the robot diagnostic test view
    /// </summary>
    public class RobotDiagnosticTestViewModel : ViewModelBase
    {
        //variables to hold the singleton class instance
        private static readonly object lockObj = new object();
        private static volatile RobotDiagnosticTestViewModel instance;

        /// <summary>
        ///     This is a singleton class
        /// </summary>
        public static RobotDiagnosticTestViewModel Instance
        {
            get
            {
                // Double-checked locking on the volatile field builds at most one instance.
                if (instance == null)
                    lock (lockObj)
                    {
                        if (instance == null) instance = new RobotDiagnosticTestViewModel();
                    }

                return instance;
            }
        }

        /// <summary>
        /// The empty private constructor leaves Instance as the only way to get this view model.
        /// </summary>
        private RobotDiagnosticTestViewModel()
        {
        }
    }
}
