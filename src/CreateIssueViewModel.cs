namespace ZALVEFEN
{
    #region CreateIssueViewModel

    /// <summary>
    /// View model of CreateIssueUserControl (singleton). The view has no fields yet, so it holds
    /// nothing but the instance.
    /// </summary>
    public class CreateIssueViewModel : ViewModelBase
    {
        private static volatile CreateIssueViewModel instance;
        private static readonly object lockObj = new object();

        public static CreateIssueViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new CreateIssueViewModel();
                        }
                    }
                }
                return instance;
            }
        }
    }

    #endregion
}
