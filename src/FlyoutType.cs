namespace ZALVEFEN
{
    /// <summary>
    /// The flyouts of the main window that MainWindowViewModel.Handle_flyouts opens and closes;
    /// at most one of them is open at a time.
    /// </summary>
    public enum FlyoutType
    {
        Notification,
        Test_connection,
        Get_settings
    }
}
