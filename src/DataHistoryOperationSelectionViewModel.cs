
namespace ZALVEFEN
{
    /// <summary>
    /// Kept as a type separate from the data view model so that each has its own singleton and
    /// state.
    /// </summary>
    public class DataHistoryOperationSelectionViewModel : DataHistoryViewModel
    {
        #region Instance_creation
        /// <summary>
        /// The field is volatile so the unlocked check in Instance cannot see a partly built
        /// instance.
        /// </summary>
        private static volatile DataHistoryOperationSelectionViewModel instance;
        private static readonly object lockObj = new object();

        public static DataHistoryOperationSelectionViewModel Instance
        {
            get
            {
                if (instance == null) // If it's not already created
                {
                    lock (lockObj) // Pad lock to only create the instance once, and prevent multithreading errors
                    {
                        // Checked again under the lock so that two threads racing past the first
                        // check create only one instance.
                        if (instance == null)
                        {
                            instance = new DataHistoryOperationSelectionViewModel();
                        }
                    }
                }
                return instance; // If it is then we just return it, we don't want to keep creating these
            }
        }
        #endregion
    }
}
