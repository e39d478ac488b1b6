using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZALVEFEN
{
    #region LayoutUpdatedCommandParameters

    /// <summary>
    /// The measured sizes of the tabs, handed to TabControlViewModel.Tab_information_size_changed_command
    /// when the tab control changes size.
    /// </summary>
    public class LayoutUpdatedCommandParameters
    {
        public double Tab_information_actual_height;
        public double Tab_setting_actual_height;
        public double Tab_service_procedure_actual_height;
        public double Tab_test_actual_height;
        public double Tab_system_view_actual_width;
        public double Tab_debug_actual_height;
        public double Tab_debug_actual_width;
        public double Tab_data_history_actual_height;
        public double Tab_data_history_actual_width;
    }

    /// <summary>
    /// Builds LayoutUpdatedCommandParameters from the 9 sizes of the MultiBinding in
    /// TabControlUserControl.xaml, in the order of the fields above. A size not yet known (an
    /// element not found or not measured) counts as 0.
    /// </summary>
    public class LayoutUpdatedCommandParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double Size(int index) => values != null && index < values.Length && values[index] is double size ? size : 0;
            return new LayoutUpdatedCommandParameters
            {
                Tab_information_actual_height = Size(0),
                Tab_setting_actual_height = Size(1),
                Tab_service_procedure_actual_height = Size(2),
                Tab_test_actual_height = Size(3),
                Tab_system_view_actual_width = Size(4),
                Tab_debug_actual_height = Size(5),
                Tab_debug_actual_width = Size(6),
                Tab_data_history_actual_height = Size(7),
                Tab_data_history_actual_width = Size(8)
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion
}
