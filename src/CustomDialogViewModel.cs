/*
 * Drives a single shared message dialog: callers set text, images, button labels, visibilities,
 * progress values and combo box items through bindable properties, and the view binds to them.
 * Each setter raises On_property_changed with the property's own name, so the binding path in the
 * view must match that string exactly. Buttons, the Enter and Escape keys, a custom content pick
 * or a combo box selection all set Pressed_button. A button press passes it to
 * Bounce_dialog_button_press. A custom pick or selection sets it to None and calls
 * Close_message_dialog. Every backing field is static, so all instances share one dialog state.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZALVEFEN
{
    /// <summary>
    /// The constructor is public even though Instance exists, so constructing another instance is
    /// possible; because the backing fields are static, a new instance does not get separate state
    /// and its constructor overwrites the shared values.
    /// </summary>
    public class CustomDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Declared volatile so that, with the double check below, a thread that sees a non-null
        /// reference does not see an instance whose construction is not yet visible to it.
        /// </summary>
        private static volatile CustomDialogViewModel instance;
        private static readonly object lockObj = new object();

        public static CustomDialogViewModel Instance
        {
            get
            {
                // The first check skips the lock on every call after the instance exists.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The second check is needed because two threads can both pass the first
                        // check; only the one that enters the lock first creates the instance.
                        if (instance == null)
                        {
                            instance = new CustomDialogViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Created in the constructor and bound by the view; each plain command calls the matching
        /// private handler with no parameter.
        /// </summary>
        public RelayCommand Cancle_button_command { get; set; }
        public RelayCommand Ok_button_command { get; set; }
        public RelayCommand Skip_button_command { get; set; }
        public RelayCommand<object> Custom_content_handler_command { get; set; }
        public RelayCommand<SelectionChangedEventArgs> Selection_change_command { get; set; }

        /// <summary>
        /// Static, so every instance reads and writes the same values; state set for one dialog
        /// stays until something overwrites it.
        /// </summary>
        private static string title;
        private static string main_Text;
        private static string properties_text;
        private static string properties_text_untranslated;
        private static string sub_text_const;
        private static string sub_Text;
        private static string image_path;
        private static string gif_image_path;
        private static string cancel_button_content;
        private static string ok_button_content;
        private static string skip_button_content;
        private static string input_text_box_content;
        /// <summary>
        /// Nullable only so a caller can pass null to mean "leave as is"; the setters below never
        /// store null.
        /// </summary>
        private static int? main_text_Font_Size;
        private static int? sub_text_Font_Size;
        private static double message_dialog_max_height;
        private static string custom_content_selected_item;
        private static Visibility ok_button_visibility;
        private static Visibility cancel_button_visibility;
        private static Visibility skip_button_visibility;
        private static bool progressbar_indeterminate;
        private static double progress_bar_value;
        private static Visibility progress_values_visibility;
        private static Visibility progressbar_Visiblity;
        private static Visibility input_Visiblity;
        private static Visibility combobox_Visiblity;
        private static Visibility content_control_visibility;
        private static object dialog_custom_content;

        // We can bound the items sourse of the combo box
        private static List<string> selection_combobox_items_source;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                On_property_changed("Title");
            }
        }

        public string Main_Text
        {
            get { return main_Text; }
            set
            {
                main_Text = value;
                On_property_changed("Main_Text");
            }
        }

        public string Properties_text
        {
            get { return properties_text; }
            set
            {
                properties_text = value;
                On_property_changed("Properties_text");
            }
        }

        //In case we want the properties test untranslated, put the pure text of the properties here
        public string Properties_text_untranslated
        {
            get { return properties_text_untranslated; }
            set
            {
                properties_text_untranslated = value;
                On_property_changed("Properties_text_untranslated");
            }
        }

        public string Sub_text_const
        {
            get { return sub_text_const; }
            set
            {
                sub_text_const = value;
                On_property_changed("Sub_text_const");
            }
        }

        public string Sub_Text
        {
            get { return sub_Text; }
            set
            {
                sub_Text = value;
                On_property_changed("Sub_Text");
            }
        }

        public string Image_path
        {
            get { return image_path; }
            set
            {
                image_path = value;
                On_property_changed("Image_path");
            }
        }

        public string Gif_image_path
        {
            get { return gif_image_path; }
            set
            {
                gif_image_path = value;
                On_property_changed("Gif_image_path");
            }
        }

        public string Cancel_button_content
        {
            get { return cancel_button_content; }
            set
            {
                cancel_button_content = value;
                On_property_changed("Cancel_button_content");
            }
        }
        public string Ok_button_content
        {
            get { return ok_button_content; }
            set
            {
                ok_button_content = value;
                On_property_changed("Ok_button_content");
            }
        }
        public string Skip_button_content
        {
            get { return skip_button_content; }
            set
            {
                skip_button_content = value;
                On_property_changed("Skip_button_content");
            }
        }
        public string Input_text_box_content
        {
            get { return input_text_box_content; }
            set
            {
                input_text_box_content = value;
                On_property_changed("Input_text_box_content");
            }
        }

        public int? Main_text_Font_Size
        {
            get { return main_text_Font_Size; }
            set
            {
                // A null assignment is ignored and raises no notification, so the previous size,
                // at first the default from the constructor, stays in effect.
                if (value != null)
                {
                    main_text_Font_Size = value;
                    On_property_changed("Main_text_Font_Size");
                }
            }
        }
        public int? Sub_text_Font_Size
        {
            get { return sub_text_Font_Size; }
            set
            {
                // Same null rule as Main_text_Font_Size.
                if (value != null)
                {
                    sub_text_Font_Size = value;
                    On_property_changed("Sub_text_Font_Size");
                }
            }
        }


        public double Message_dialog_max_height
        {
            get { return message_dialog_max_height; }
            set
            {
                message_dialog_max_height = value;
                On_property_changed("Message_dialog_max_height");
            }
        }
        public string Custom_content_selected_item
        {
            get { return custom_content_selected_item; }
            set
            {
                custom_content_selected_item = value;
                On_property_changed("Custom_content_selected_item");
            }
        }
        public Visibility Ok_button_visibility
        {
            get { return ok_button_visibility; }
            set
            {
                ok_button_visibility = value;
                On_property_changed("Ok_button_visibility");
            }
        }
        public Visibility Cancel_button_visibility
        {
            get { return cancel_button_visibility; }
            set
            {
                cancel_button_visibility = value;
                On_property_changed("Cancel_button_visibility");
            }
        }

        public Visibility Skip_button_visibility
        {
            get { return skip_button_visibility; }
            set
            {
                skip_button_visibility = value;
                On_property_changed("Skip_button_visibility");
            }
        }

        public bool Progressbar_indeterminate
        {
            get { return progressbar_indeterminate; }
            set
            {
                progressbar_indeterminate = value;
                On_property_changed("Progressbar_indeterminate");
            }
        }
        public double Progress_bar_value
        {
            get { return progress_bar_value; }
            set
            {
                progress_bar_value = value;
                On_property_changed("Progress_bar_value");
            }
        }
        // Whether the percent is written next to the bar
        public Visibility Progress_values_visibility
        {
            get { return progress_values_visibility; }
            set
            {
                progress_values_visibility = value;
                On_property_changed("Progress_values_visibility");
            }
        }
        public Visibility Progressbar_Visiblity
        {
            get { return progressbar_Visiblity; }
            set
            {
                progressbar_Visiblity = value;
                On_property_changed("Progressbar_Visiblity");
            }
        }
        public Visibility Input_Visiblity
        {
            get { return input_Visiblity; }
            set
            {
                input_Visiblity = value;
                On_property_changed("Input_Visiblity");
            }
        }
        public Visibility Combobox_Visiblity
        {
            get { return combobox_Visiblity; }
            set
            {
                combobox_Visiblity = value;
                On_property_changed("Combobox_Visiblity");
            }
        }
        public Visibility Content_control_visibility
        {
            get { return content_control_visibility; }
            set
            {
                content_control_visibility = value;
                On_property_changed("Content_control_visibility");
            }
        }

        public object Dialog_custom_content
        {
            get { return dialog_custom_content; }
            set
            {
                dialog_custom_content = value;
                On_property_changed("Dialog_custom_content");
            }
        }


        public List<string> Selection_combobox_items_source
        {
            get { return selection_combobox_items_source; }
            set
            {
                selection_combobox_items_source = value;
                On_property_changed("Selection_combobox_items_source");
            }
        }

        /// <summary>
        /// Sets the defaults every dialog starts from: OK and Cancel shown, Skip, custom content
        /// and the combo box hidden, and Pressed_button None.
        /// </summary>
        public CustomDialogViewModel()
        {
            Cancle_button_command = new RelayCommand(Cancel_button_pressed);
            Ok_button_command = new RelayCommand(Ok_button_pressed);
            Skip_button_command = new RelayCommand(Skip_button_pressed);
            Custom_content_handler_command = new RelayCommand<object>(Custom_content_handler);
            Selection_change_command = new RelayCommand<SelectionChangedEventArgs>(Selection_change);

            // Initialize dialog state
            Pressed_button = GlobalVariables.DialogsUserButton.None;
            Main_text_Font_Size = GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE;
            Sub_text_Font_Size = GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE;
            Ok_button_visibility = Visibility.Visible;
            Cancel_button_visibility = Visibility.Visible;
            Skip_button_visibility = Visibility.Collapsed;
            // Assigns the backing field rather than the property, so no change notification is
            // raised for this value here.
            content_control_visibility = Visibility.Collapsed;
            Combobox_Visiblity = Visibility.Collapsed;
            // Button labels start as the enum member names, which is what lets the button handlers
            // below turn the label back into a DialogsUserButton value.
            Ok_button_content = GlobalVariables.DialogsUserButton.Ok.ToString();
            Cancel_button_content = GlobalVariables.DialogsUserButton.Cancel.ToString();
            Skip_button_content = GlobalVariables.DialogsUserButton.Skip.ToString();
            // The dialog's maximum height is a third of the main window's height, read once here;
            // for example a height of 900 gives 300, and later window resizes do not change it.
            Message_dialog_max_height = Main_window_actual_height / 3;
            // Starts with an empty list so a binding to the combo box never sees null before a
            // caller supplies items.
            Selection_combobox_items_source = new List<string>();
            Custom_content_selected_item = string.Empty;
            Progressbar_indeterminate = false;
        }

        public void InputTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is taken only when the input box is shown; a hidden box stays unfocused so key
            // presses go to the dialog grid instead. The cast throws if the sender is not a
            // TextBox.
            if (Input_Visiblity == Visibility.Visible)
                Keyboard.Focus((TextBox)sender);
        }

        public void MainDialogGrid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid main_grid = (Grid)sender;
            // Putting keyboard focus inside the dialog lets UserControl_PreviewKeyDown receive
            // Enter and Escape without the user clicking first.
            Keyboard.Focus(main_grid);
            // Removes the focus rectangle that would otherwise be drawn around the whole grid.
            main_grid.FocusVisualStyle = null;
        }

        public void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts as OK and Escape as Cancel only while the matching button is visible, so
            // a dialog without a Cancel button cannot be dismissed with Escape. The event is not
            // marked handled.
            if (e.Key == Key.Enter && Ok_button_visibility == Visibility.Visible)
            {
                Ok_button_pressed();
            }
            else if (e.Key == Key.Escape && Cancel_button_visibility == Visibility.Visible)
            {
                Cancel_button_pressed();
            }
        }

        private void Ok_button_pressed()
        {
            // The label is parsed only when it exactly matches a DialogsUserButton member name.
            // For example, the default "Ok" sets Pressed_button to Ok. A label that is not a
            // member name leaves Pressed_button at whatever value it already held.
            if (Enum.IsDefined(typeof(GlobalVariables.DialogsUserButton), Ok_button_content))
            {
                // Pressed_button is passed with out, so it is a field rather than a property.
                Enum.TryParse(Ok_button_content, out Pressed_button);
            }

            // Called whether or not the parse ran, so the current value of Pressed_button is
            // always passed on.
            Bounce_dialog_button_press(Pressed_button);
        }

        private void Cancel_button_pressed()
        {
            // Same label-to-enum rule as Ok_button_pressed, applied to the Cancel label.
            if (Enum.IsDefined(typeof(GlobalVariables.DialogsUserButton), Cancel_button_content))
            {
                Enum.TryParse(Cancel_button_content, out Pressed_button);
            }

            Bounce_dialog_button_press(Pressed_button);
        }

        private void Skip_button_pressed()
        {
            // Same label-to-enum rule as Ok_button_pressed, applied to the Skip label.
            if (Enum.IsDefined(typeof(GlobalVariables.DialogsUserButton), Skip_button_content))
            {
                Enum.TryParse(Skip_button_content, out Pressed_button);
            }

            Bounce_dialog_button_press(Pressed_button);
        }

        /// <summary>
        /// Picking custom content reports None as the pressed button; the caller reads the choice
        /// from Custom_content_selected_item.
        /// </summary>
        public void Custom_content_handler(object obj)
        {
            // The chosen value is stored as its ToString text; a null argument throws here before
            // the dialog closes.
            Custom_content_selected_item = obj.ToString();
            Pressed_button = GlobalVariables.DialogsUserButton.None;
            // The string passed names the handler that closed the dialog.
            Close_message_dialog("Custom_content_handler");
        }

        /// <summary>
        /// Runs on every selection change of the bound combo box.
        /// </summary>
        private void Selection_change(SelectionChangedEventArgs selection_changed_event_args)
        {
            var combobox_source = selection_changed_event_args.Source as ComboBox;

            // A change that leaves no item selected, such as clearing the selection, is ignored
            // and the dialog stays open.
            if (combobox_source.SelectedItem != null)
            {
                // Stores the selected item's text as the result, sets Pressed_button to None like
                // Custom_content_handler, and closes the dialog.
                Custom_content_selected_item = (selection_changed_event_args.Source as ComboBox).SelectedItem.ToString();
                Pressed_button = GlobalVariables.DialogsUserButton.None;
                Close_message_dialog("Selection_change");
            }
        }
    }
}
