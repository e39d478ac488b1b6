using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for TabControlUserControl.xaml
    /// </summary>
    public partial class TabControlUserControl : UserControl
    {
        // The system-view part pressed with the left button and where, until the press ends or its drag starts.
        private UserControl pressed_part;
        private Point press_point;

        public TabControlUserControl()
        {
            InitializeComponent();
            // All instances of this control share the single tab view model instance.
            this.DataContext = TabControlViewModel.Instance;

            // A system-view part can be dragged onto the drag icon or the system-view flyout, which show it
            // there (TabControlViewModel.DropTarget_Drop).
            PreviewMouseLeftButtonDown += System_view_part_pressed;
            PreviewMouseMove += System_view_part_drag;
            MouseDown += System_view_part_mouse_down;
        }

        /// <summary>
        /// The system-view part (a UserControl placed in the system view) that holds the element, or null.
        /// </summary>
        private UserControl Get_system_view_part(DependencyObject element)
        {
            UserControl part = null;
            while (element != null && element != Tab_system_view)
            {
                if (element is UserControl user_control) part = user_control;
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element == null ? null : part;
        }

        private void System_view_part_pressed(object sender, MouseButtonEventArgs e)
        {
            pressed_part = Get_system_view_part(e.OriginalSource as DependencyObject);
            press_point = e.GetPosition(this);
        }

        /// <summary>
        /// A press on a part may start its drag, so the main window does not move with it.
        /// </summary>
        private void System_view_part_mouse_down(object sender, MouseButtonEventArgs e)
        {
            if (Get_system_view_part(e.OriginalSource as DependencyObject) != null) e.Handled = true;
        }

        /// <summary>
        /// Starts the drag of the pressed part once the mouse has moved the system drag distance, unless a
        /// control inside the part holds the mouse (a slider, a button, a text box).
        /// </summary>
        private void System_view_part_drag(object sender, MouseEventArgs e)
        {
            if (pressed_part == null) return;
            if (e.LeftButton != MouseButtonState.Pressed) { pressed_part = null; return; }
            Vector moved = e.GetPosition(this) - press_point;
            if (Mouse.Captured != null || (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                                           System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)) return;

            UserControl part = pressed_part;
            pressed_part = null;
            TabControlViewModel view_model = TabControlViewModel.Instance;
            view_model.Drag_and_drop_type = part.GetType();
            view_model.Drag_drop_icon_animation = true;
            DragDrop.DoDragDrop(part, part.GetType().Name, DragDropEffects.Move);
            view_model.Drag_drop_icon_animation = false;
            view_model.Drag_and_drop_type = null;
        }
    }

}
