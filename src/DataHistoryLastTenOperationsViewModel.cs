/*
 * Keeps the operation schema controls shown by the data history view, shared through a lazily
 * created singleton; Set_Last_ten_operation replaces the whole collection and notifies bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Command;


namespace ZALVEFEN
{
    public class DataHistoryLastTenOperationsViewModel : DataHistoryViewModel
    {
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile so the unlocked check sees a fully published reference.
        /// </summary>
        static volatile DataHistoryLastTenOperationsViewModel instance;
        /// <summary>
        /// Static, so every instance shares one collection, though only the instance whose setter
        /// runs raises the notification.
        /// </summary>
        static ObservableCollection<DataHistoryOperationSchemaUserControl> last_ten_operation_source;
        public static DataHistoryLastTenOperationsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Rechecked inside the lock so two threads that both saw null create one
                        // instance.
                        if (instance == null)
                        {
                            instance = new DataHistoryLastTenOperationsViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        public RelayCommand<object> new_command { get; set; }

        public ObservableCollection<DataHistoryOperationSchemaUserControl> Last_ten_operation_source
        {
            get { return last_ten_operation_source; }
            set
            {
                last_ten_operation_source = value;
                On_property_changed("Last_ten_operation_source");
            }
        }

        public DataHistoryLastTenOperationsViewModel() { }
        public void Set_Last_ten_operation(List<DataHistoryOperationSchemaUserControl> collection)
        {
            // Copies the list, so later edits to the caller's list don't show; a null list throws.
            Last_ten_operation_source = new ObservableCollection<DataHistoryOperationSchemaUserControl>(collection);
        }

    }
}
