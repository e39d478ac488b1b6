/*
 * Turns pairs of bound values into small parameter objects for debug filters and commands, and
 * holds the items a debug window lists. Each converter reads values[0] and values[1] from a
 * multi-binding and builds a fresh object, and converting back always throws, so the bindings work
 * one way only. DebugCommandParametersConverter also calls Server.Manager, Server.GlobalFunctions
 * and the DebugWindowViewModel singleton, so those must be usable when the binding first
 * evaluates. The remaining classes are bindable holders for rows of parameters and for robots with
 * Esb lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace ZALVEFEN.Models
{
    public class DebugRawParamFilterConverter : IMultiValueConverter
    {
        /// <summary>
        /// Not part of IMultiValueConverter; returns a shallow copy of the array, so the elements
        /// themselves are shared with the input.
        /// </summary>
        public object Convert(object[] values)
        {
            return values.Clone();
        }

        /// <summary>
        /// Needs at least two entries; a null entry leaves that field at 0 or false. For values
        /// {"12", true} the result has Param_id 12 and Is_checked true. Text that int.Parse cannot
        /// read makes it throw, and a values[1] that is not a boxed bool makes the cast throw.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DebugRawParamFilter raw_param_filter = new DebugRawParamFilter();
            if (values[0] != null)
            {
                raw_param_filter.Param_id = int.Parse(values[0].ToString());
            }
            if (values[1] != null)
            {
                raw_param_filter.Is_checked = (bool)values[1];
            }
            return raw_param_filter;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DebugRawParamFilter
    {
        public int Param_id { get; set; }
        public bool Is_checked { get; set; }
    }

    public class DebugCommandParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values)
        {
            return values.Clone();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DebugCommandParameters debug_params = new DebugCommandParameters();
            if (values[0] != null)
            {
                // shifting is the index returned for the converted name within MiscDebugType,
                // minus one; a returned 3 gives 2. A null values[0] leaves shifting and debug_id
                // at 0 and debug_name null.
                debug_params.shifting = Server.Manager.Get_index_of_enum_value("MiscDebugType", Server.GlobalFunctions.Convert_string_to_enum_item(values[0].ToString()), "") - 1;
                debug_params.debug_name = values[0].ToString();
                debug_params.debug_id = DebugWindowViewModel.Instance.Get_debug_id(Server.GlobalFunctions.Convert_string_to_enum_item(debug_params.debug_name));

            }
            // Unboxes to int, so values[1] must be a boxed int; a boxed bool here throws
            // InvalidCastException.
            if (values[1] != null)
                debug_params.is_checked = (int)values[1];
            return debug_params;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class DebugCommandParameters
    {
        public int shifting { get; set; }

        public int is_checked { get; set; }

        public string debug_name { get; set; }

        public int debug_id { get; set; }

    }

    public class DebugParametersModel : ViewModelBase
    {
        private string parameter_Name;
        public string Parameter_Name
        {
            get => parameter_Name;
            set
            {
                parameter_Name = value;
                On_property_changed("Parameter_Name");
            }
        }

        public DebugParametersModel(string name)
        {
            Parameter_Name = name;
        }
    }
    public class DebugRowsModel : ViewModelBase
    {
        public string Row_name { get; set; }

        private List<DebugParametersModel> row_params;
        /// <summary>
        /// Only assigning a new list notifies; adding to the existing List does not, because
        /// List&lt;T&gt; raises no change events.
        /// </summary>
        public List<DebugParametersModel> Row_params
        {
            get => row_params;
            set
            {
                row_params = value;
                On_property_changed("Row_params");
            }
        }

        public DebugRowsModel(string row_name)
        {
            Row_name = row_name;
            Row_params = new List<DebugParametersModel>();
        }
    }
    public class EsbModel : ViewModelBase
    {
        private string esb = string.Empty;

        public string Esb
        {
            get => esb;
            set
            {
                esb = value;
                On_property_changed("Esb");
            }
        }



        public EsbModel(string new_esb)
        {
            Esb = new_esb;
        }

    }

    public class RobotEsbModel : ViewModelBase
    {
        /// <summary>
        /// Plain auto-property, so changing the name after binding raises no notification.
        /// </summary>
        public string Robot_name { get; set; }

        /// <summary>
        /// Esb_list and Esb_list_model are separate lists that the constructor starts empty;
        /// nothing here keeps them in step.
        /// </summary>
        private List<string> esb_list;

        public List<string> Esb_list
        {
            get => esb_list;
            set
            {
                esb_list = value;
                On_property_changed("Esb_list");
            }
        }

        private List<EsbModel> esb_list_model;

        public List<EsbModel> Esb_list_model
        {
            get => esb_list_model;
            set
            {
                esb_list_model = value;
                On_property_changed("Esb_list_model");
            }
        }



        public RobotEsbModel(string robot_name)
        {
            Robot_name = robot_name;
            Esb_list_model = new List<EsbModel>();
            Esb_list = new List<string>();

        }

    }
}
