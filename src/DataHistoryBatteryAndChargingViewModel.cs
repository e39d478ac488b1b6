/*
 * Holds one lazily created, shared view model for the battery and charging history view; it adds
 * nothing to DataHistoryViewModel except that shared instance.
 */
using System;
using System.Windows;
namespace ZALVEFEN
{
    public class DataHistoryBatteryAndChargingViewModel : DataHistoryViewModel
    {

        private static readonly object lockObj = new Object();
        private static volatile DataHistoryBatteryAndChargingViewModel instance;
        /// <summary>
        /// Double-checked locking: the outer null check skips the lock once the instance exists,
        /// and the re-check under lockObj stops two threads from both constructing it.
        /// </summary>
        public static DataHistoryBatteryAndChargingViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DataHistoryBatteryAndChargingViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #region [CTOR]
        public DataHistoryBatteryAndChargingViewModel()
        {
        }
        #endregion

    }
}
