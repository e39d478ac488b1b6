using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// What a line chart is given to plot (dragged from the history parameters and the log analyser
    /// onto a chart), and the pairing of x and y values.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Graphs

        /// <summary>
        /// One plotted quantity: its title and one graph per x-axis variant (e.g. by operation id and by
        /// date), named in X_axis_names in the same order.
        /// </summary>
        public class GraphType
        {
            public string Title { get; set; }
            public List<Graph> Graphs { get; set; }
            public List<string> X_axis_names { get; set; }

            public GraphType(string title, List<Graph> graphs, List<string> x_axis_names = null)
            {
                Title = title;
                Graphs = graphs;
                X_axis_names = x_axis_names ?? new List<string>();
            }

            public class Graph
            {
                public List<Parameter> Parameters { get; set; }

                public Graph(List<Parameter> parameters)
                {
                    Parameters = parameters;
                }
            }

            /// <summary>
            /// One point: a date or a text label on x (X_axis_type tells which) and its value.
            /// </summary>
            public class Parameter
            {
                public Type X_axis_type { get; set; }
                public DateTime X_value_date_time { get; set; }
                public string X_value_string { get; set; }
                public double Y_value { get; set; }
                public string Date_time_format { get; set; }
                public string Tooltip { get; set; }

                public Parameter(DateTime x_value_date_time, double y_value, string date_time_format = null, string tooltip = "")
                {
                    X_axis_type = typeof(DateTime);
                    X_value_date_time = x_value_date_time;
                    Y_value = y_value;
                    Date_time_format = date_time_format;
                    Tooltip = tooltip;
                }

                public Parameter(string x_value_string, double y_value, string date_time_format = null, string tooltip = "")
                {
                    X_axis_type = typeof(string);
                    X_value_string = x_value_string;
                    Y_value = y_value;
                    Date_time_format = date_time_format;
                    Tooltip = tooltip;
                }
            }
        }

        /// <summary>
        /// Pairs the two sequences to the length of the longer one; the shorter one is padded with
        /// default values.
        /// </summary>
        public static IEnumerable<TResult> ZipAll<TFirst, TSecond, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> result_selector)
        {
            using (IEnumerator<TFirst> first_items = first.GetEnumerator())
            using (IEnumerator<TSecond> second_items = second.GetEnumerator())
            {
                bool has_first = first_items.MoveNext(), has_second = second_items.MoveNext();
                while (has_first || has_second)
                {
                    yield return result_selector(has_first ? first_items.Current : default(TFirst), has_second ? second_items.Current : default(TSecond));
                    has_first = has_first && first_items.MoveNext();
                    has_second = has_second && second_items.MoveNext();
                }
            }
        }

        #endregion
    }
}
