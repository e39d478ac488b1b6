/*
 * Loads the last robot operations for display: Import_data asks the server manager, on a
 * thread-pool thread, to build tables for Number_of_operations entries, then takes
 * Server.Manager.Last_robot_operation_table, splits a fixed width across its columns and shows the
 * panel. The single shared instance comes from Instance.
 */
using System.Windows;
using System.Data;
using System.Globalization;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;

namespace ZALVEFEN
{
    public class LastRobotOperationViewModel : ViewModelBase
    {
        #region Constructor

        // Constructor
        public LastRobotOperationViewModel()
        {
            Import_data_command = new RelayCommand(Import_data);
            // Ten operations are requested unless the view changes this count before importing.
            Number_of_operations = 10;
            // The table panel stays hidden until an import yields a table.
            Last_operation_visibility = Visibility.Collapsed;
        }
        #endregion

        #region Singleton    

        private static readonly object lockObj = new object();
        private static volatile LastRobotOperationViewModel instance; // singleton

        public static LastRobotOperationViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new LastRobotOperationViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Properties
        public RelayCommand Import_data_command { get; set; }

        private DataTable last_robot_operation_table;
        public DataTable Last_robot_operation_table
        {
            get
            {
                return last_robot_operation_table;
            }
            set
            {
                // A null table is ignored and the previous one kept. Example: after one successful
                // import, a later import that leaves the manager's table null keeps the old table,
                // so Import_data's null check passes and the old table is shown again.
                if (value != null)
                {
                    last_robot_operation_table = value;
                    On_property_changed(nameof(Last_robot_operation_table));
                }
            }
        }
        /// <summary>
        /// Total width shared evenly among the table's columns in Import_data.
        /// </summary>
        public const int MAX_SCREEN_WIDTH = 1125;

        private Visibility last_operation_visibility;
        public Visibility Last_operation_visibility
        {
            get { return last_operation_visibility; }
            set
            {
                last_operation_visibility = value;
                On_property_changed(nameof(Last_operation_visibility));
            }
        }

        private CultureInfo time_format;

        public CultureInfo Time_format
        {
            get { return time_format; }
            set
            {
                time_format = value;
                On_property_changed(nameof(Time_format));
            }
        }

        private int column_last_operations_max_width;
        public int Column_last_operations_max_width
        {
            get { return column_last_operations_max_width; }
            set
            {
                column_last_operations_max_width = value;
                On_property_changed(nameof(Column_last_operations_max_width));
            }
        }

        private  int number_of_operations;
        public  int Number_of_operations
        {
            get { return number_of_operations; }
            set
            {
                number_of_operations = value;
                On_property_changed(nameof(Number_of_operations));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the last operations off the UI thread and shows the table the server manager filled.
        /// </summary>
        private async void Import_data()
        {
            // Copied to a local so the background work uses the count as it was when the command
            // ran, even if the property changes meanwhile.
            int number_of_operations = Number_of_operations;
            await Task.Run(() => Server.Manager.Last_robot_operation_get_tables(number_of_operations));
            // Taken from the manager only after the awaited call returns, back on the calling
            // context.
            Last_robot_operation_table = Server.Manager.Last_robot_operation_table;
            if (Last_robot_operation_table == null)
                return;
            // Integer division drops the remainder: 4 columns give 1125 / 4 = 281.
            Column_last_operations_max_width = MAX_SCREEN_WIDTH / Last_robot_operation_table.Columns.Count;
            Last_operation_visibility = Visibility.Visible;
        }
        #endregion
    }
}
