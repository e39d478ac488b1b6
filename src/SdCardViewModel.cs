/*
 * Drives a view of the files on the robot's SD card. Commands ask Manager for the file list, a
 * file's content or a deletion, and the answers come back later as SdCardEvent objects from the
 * shared Publisher. Handle_sd_card_event applies each answer on the UI dispatcher by replacing
 * All_files and updating the content and the missed-file count. Reading is a two-step exchange:
 * Read_files opens a process dialog that sends the request, and the GET_FILE_CONTENT answer marks
 * that dialog done and closes it. All state lives in static fields behind change-notifying
 * properties.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GuiVariables = ZALVEFEN.GuiVariables;
using System.Windows.Forms;

namespace ZALVEFEN {
    public class SdCardViewModel : ViewModelBase {
        private System.Windows.Controls.DataGrid DataGrid;
        /// <summary>
        /// Because the field is volatile and there is a second null check inside the lock, Instance
        /// builds at most one object even when several threads read it at once. The constructor is
        /// public, so other instances can exist, and they share the same static fields.
        /// </summary>
        private static volatile SdCardViewModel instance;
        private static readonly object lockObj = new object();
        private static ObservableCollection<SdFileType> all_files;
        private static string selected_file_name;
        private static string missed_files;
        private static string file_content;
        private static SdFileType selected_file;
        private static int max_file_size;

        #region SINGLETON
        public static SdCardViewModel Instance {
            get {
                if (instance == null) {
                    lock (lockObj) {

                        if (instance == null) {
                            instance = new SdCardViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        public RelayCommand<SelectionChangedEventArgs> Files_selected_changed_command { get; set; }
        public RelayCommand Get_files_name_command { get; set; }
        public RelayCommand Read_files_command { get; set; }
        public RelayCommand Delete_file_command { get; set; }
        public RelayCommand Save_file_command { get; set; }
        public RelayCommand<RoutedEventArgs> Datagrid_load_command { get; set; }

        public ObservableCollection<SdFileType> All_files {
            get {
                return all_files;
            }
            set {
                all_files = value;
                On_property_changed(nameof(All_files));
            }
        }

        public string Selected_file_name {
            get {
                return selected_file_name;
            }
            set {
                selected_file_name = value;
                On_property_changed(nameof(Selected_file_name));
            }
        }

        public string Missed_files {
            get {
                return missed_files;
            }
            set {
                missed_files = value;
                On_property_changed(nameof(Missed_files));
            }
        }

        public string File_content {
            get {
                return file_content;
            }
            set {
                file_content = value;
                On_property_changed(nameof(File_content));
            }
        }

        public SdFileType Selected_file {
            get {
                return selected_file;
            }
            set {
                selected_file = value;
                On_property_changed(nameof(Selected_file));
            }
        }

        public int Max_file_size {
            get {
                return max_file_size;
            }
            set {
                max_file_size = value;
                On_property_changed(nameof(Max_file_size));
            }
        }

        public SdCardViewModel() {
            // register event to publisher
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // init commands
            Get_files_name_command = new RelayCommand(Get_files_name, false);
            Files_selected_changed_command = new RelayCommand<SelectionChangedEventArgs>(Files_selected_changed, false);
            Read_files_command = new RelayCommand(Read_files, false) ;
            Delete_file_command = new RelayCommand(Delete_file, false);
            Save_file_command = new RelayCommand(Save_file, false);

            // Missed_files is preset as text before any list has been fetched. Get_files_name
            // clears it, and each GET_FILES_NAME answer overwrites it.
            Missed_files = "120";
            All_files = new ObservableCollection<SdFileType>();
            // init datagrid load command
            Datagrid_load_command = new RelayCommand<RoutedEventArgs>(Datagrid_load, false);

            // This is the limit Read_files compares with a file's Size; a file whose Size is above
            // it is refused with a message.
            Max_file_size = 40000;
        }

        void Process_event_core(object sender, BaseEventArgs event_to_process) {
            // check event type it should be(SdCardEvent)
            switch (event_to_process) {
                case SdCardEvent sd_card_event:
                    Handle_sd_card_event(sd_card_event);
                    break;
                default:
                    break;
            }
        }

        public void Handle_sd_card_event(SdCardEvent sd_card_event) {
            // Invoke runs the async lambda on the UI thread, so the collection, property and
            // dialog updates all happen there. Invoke returns once the lambda reaches its first
            // await, and the returned Task is not awaited, so the code after Close_message_dialog
            // finishes later.
            System.Windows.Application.Current.Dispatcher.Invoke<Task>(async () => {
                // This call is made with true for every SD card answer, before the command is
                // examined.
                Manager.Robot_enable_periodic_communication(true, 0);
                switch (sd_card_event.Sd_card_command) {
                    case SdCardCommand.GET_FILES_NAME:
                        All_files = new ObservableCollection<SdFileType>(sd_card_event.Sd_files);
                        // The event reports a total count separately from the entries it carries.
                        // With Files_count 120 and 115 entries received, Missed_files shows "5".
                        Missed_files = (sd_card_event.Files_count - All_files.Count).ToString();
                        break;
                    case SdCardCommand.GET_FILE_CONTENT:
                        // The entry equal to the current Selected_file under == is flagged as read
                        // in the event's own file list. That list's entries are what All_files
                        // receives on the next line, so the flag shows in the new collection.
                        sd_card_event.Sd_files.ToList().Find(selected => selected == Selected_file).Is_read = true;
                        All_files = new ObservableCollection<SdFileType>(sd_card_event.Sd_files);
                        File_content = sd_card_event.File_content;
                        // This completes and closes the process dialog that Read_files opened,
                        // which stays open until this answer arrives.
                        Update_process_dialog(ProcesState.Done);
                        await Close_message_dialog();
                        break;
                    case SdCardCommand.DELETE_FILES:
                        All_files = new ObservableCollection<SdFileType>(sd_card_event.Sd_files);
                        On_property_changed(nameof(All_files));
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// A selection that only removes rows leaves AddedItems empty. The throw from index 0 is
        /// swallowed and the content is kept; Selected_file then holds what the view's SelectedItem
        /// binding gave it (null when nothing is selected any more).
        /// </summary>
        public void Files_selected_changed(SelectionChangedEventArgs selection_changed_event_args) {
            try {
                Selected_file = (SdFileType)selection_changed_event_args.AddedItems[0];
                // The content shown here is the text carried by the entry itself, whereas
                // GET_FILE_CONTENT answers set File_content directly.
                File_content = Selected_file.Content;
            } catch (Exception) {
            }
        }

        public void Datagrid_load(RoutedEventArgs routedEventArgs) {
            // OriginalSource is cast directly, so this command has to be raised with a DataGrid as
            // the source; any other source throws InvalidCastException here.
            DataGrid = (System.Windows.Controls.DataGrid)routedEventArgs.OriginalSource;
        }


        /// <summary>
        /// Clearing both values before the request means the view shows an empty list until the
        /// GET_FILES_NAME answer arrives through Handle_sd_card_event.
        /// </summary>
        public void Get_files_name() {
            Missed_files = "";
            All_files = new ObservableCollection<SdFileType>();
            Manager.Get_sd_card_files_name();
        }

        /// <summary>
        /// The checks run in order: no selection returns silently, a Size of 0 is reported as an
        /// invalid format, and a Size above Max_file_size is refused. With the default limit, a
        /// Size of 40000 passes and 40001 does not.
        /// </summary>
        public async void Read_files() {
            if (Selected_file == null)
                return;
            if (Selected_file.Size == 0) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Read SD Card", "Invalid file format");
                return;
            }
            if (Selected_file.Size > Max_file_size) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Read SD Card", "this file is too large, please try another file or connect directly to the PC.");
                return;
            }
            // The request is not sent here; it is handed to the dialog as Task_to_execute_after.
            // The file content, and the dialog's closing, arrive later with the GET_FILE_CONTENT
            // answer.
            await Open_message_dialog(GuiVariables.DialogType.Process, "Read SD Card", "Read file", Task_to_execute_after: () => Manager.Get_sd_card_files_content(Selected_file.Name));
        }

        public void Delete_file() {
            if (Selected_file == null)
                return;
            // Only the selected file's name is sent, wrapped in a one-item list. All_files is
            // refreshed when the DELETE_FILES answer arrives, and Selected_file is not cleared
            // here.
            Manager.Delete_sd_card_files( new List<string> { Selected_file.Name });
        }

        public void Save_file() {
            if (Selected_file == null)
                return;
            // Uses the Windows Forms save dialog, with a .txt filter and the SD card file name as
            // the suggested name.
            SaveFileDialog save_file_dialog = new SaveFileDialog();
            save_file_dialog.Filter = "Text|*.txt";
            save_file_dialog.Title = "Save Text File";
            save_file_dialog.FileName = Selected_file.Name;
            DialogResult dialog_result = save_file_dialog.ShowDialog();
            // The text written is the selected entry's Content, not the File_content property.
            // File.WriteAllText replaces any existing file at the chosen path.
            if (dialog_result == DialogResult.OK && save_file_dialog.FileName != "") {
                File.WriteAllText(save_file_dialog.FileName, Selected_file.Content);
            }
        }
    }
}
