/*
 * Supplies a lazily created, shared data-history view model for the settings view; it adds no
 * behaviour of its own and reads the history, preview and visibility values that the base class
 * keeps in static fields.
 */
using GalaSoft.MvvmLight.Command;


namespace ZALVEFEN
{
    public class DataHistorySettingsViewModel : DataHistoryViewModel
    {
        #region Variables

        #region Singleton Instance

        private static volatile DataHistorySettingsViewModel instance;
        /// <summary>
        /// This hides the base Instance, so it returns an object separate from
        /// DataHistoryViewModel.Instance. The volatile field and the second null check inside the
        /// lock stop two concurrent first calls from each creating one.
        /// </summary>
        public static DataHistorySettingsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DataHistorySettingsViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        //locker for thread safety
        private static readonly object lockObj = new object();

        #endregion Singleton Instance

        #region Commands

        public RelayCommand<object> new_command { get; set; }


        #endregion Commands
        #endregion Variables


        #region Constructor

        public DataHistorySettingsViewModel()
        {
            
        }
        #endregion Constructor
    }
}
