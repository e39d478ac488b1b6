/*
 * Supplies a lazily created, shared data-history view model for the system view; it adds no
 * behaviour of its own, and the base setters raise change notifications on this instance by name.
 */
using GalaSoft.MvvmLight.Command;


namespace ZALVEFEN
{
    public class DataHistorySystemViewViewModel : DataHistoryViewModel
    {
        #region Variables

        #region Singleton Instance

        private static volatile DataHistorySystemViewViewModel instance;
        /// <summary>
        /// This returns its own object rather than the base singleton. Its construction runs the
        /// base constructor, which resets the static visibility values that every data-history view
        /// model shares.
        /// </summary>
        public static DataHistorySystemViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DataHistorySystemViewViewModel();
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

        public DataHistorySystemViewViewModel()
        {
            
        }
        #endregion Constructor
    }
}
