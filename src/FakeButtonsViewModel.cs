/*
 * Turns a button name passed as the command parameter into a fake-button value and, for Dev users
 * only, hands it to Server.Manager.Robot_fake_button_press as a byte; one lazily created shared
 * instance owns the command.
 */
using GalaSoft.MvvmLight.Command;
using Server;

namespace ZALVEFEN
{
    public class FakeButtonsViewModel : ViewModelBase
    {
        #region Constructor

        //Constructor
        public FakeButtonsViewModel()
        {
            // The command parameter is the button name string that Fake_button matches against the
            // four case labels.
            Fake_button_command = new RelayCommand<string>(Fake_button);
        }

        #endregion

        #region Singleton    

        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile plus the lock in Instance gives double-checked creation: the outer null test
        /// skips locking once the instance exists, and the inner one stops two threads that both
        /// saw null from each building an instance.
        /// </summary>
        private static volatile FakeButtonsViewModel instance;//singlton

        public static FakeButtonsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new FakeButtonsViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Properties
        public RelayCommand<string> Fake_button_command { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Unknown names send nothing. The press goes out only when the user type is Dev.
        /// </summary>
        private void Fake_button(string button)
        {
            // This start value is either replaced by a matching case or abandoned by default's
            // return; it only makes the variable definitely assigned.
            GlobalVariables.FakeButtons fake_button = GlobalVariables.FakeButtons.Go;
            switch (button)
            {
                case "GO": fake_button = GlobalVariables.FakeButtons.Go; break;
                case "CANCEL": fake_button = GlobalVariables.FakeButtons.Cancel; break;
                case "UP": fake_button = GlobalVariables.FakeButtons.Up; break;
                case "DOWN": fake_button = GlobalVariables.FakeButtons.Down; break;
                default: return;
            }
            // The byte sent is the enum value's GetHashCode cast to byte, not the button name.
            if (User_type == GlobalVariables.UserType.Dev)
                Server.Manager.Robot_fake_button_press((byte)fake_button.GetHashCode());
        }
        #endregion

    }
}
