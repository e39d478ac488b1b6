using GalaSoft.MvvmLight.Command;

namespace ZALVEFEN
{
    /// <summary>
    /// All shared behaviour comes from DataHistoryViewModel; this type adds only its own singleton
    /// and a command slot.
    /// </summary>
    public class DataHistoryOperationDataViewModel : DataHistoryViewModel
    {
        private static volatile DataHistoryOperationDataViewModel instance;
        private static readonly object lockObj = new object();

        public static DataHistoryOperationDataViewModel Instance
        {
            get
            {
                // The field is volatile so the unlocked check never sees a partly built instance.
                if (instance == null) // If it's not already created
                {
                    lock (lockObj) // Pad lock to only create the instance once, and prevent multithreading errors
                    {
                        if (instance == null)
                        {
                            instance = new DataHistoryOperationDataViewModel();
                        }
                    }
                }
                return instance; // If it is then we just return it, we don't want to keep creating these
            }
        }

        /// <summary>
        /// Nothing is assigned in the constructor, so this command is null until someone sets it.
        /// </summary>
        public RelayCommand<object> new_command { get; set; }

        public DataHistoryOperationDataViewModel()
        {
        }
    }
}
