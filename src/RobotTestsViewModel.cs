/*
 * Drives a robot test screen: it builds the test and calibration buttons for the connected robot
 * type, and it keeps a grid of bit-test parameter rows in step with events the server publishes. A
 * button's command passes the test's API message type to Selected_test_change, which clears the
 * rows and asks Manager for that test's inputs. The BitTestInputsEvent that follows fills the rows
 * and a default copy. Grid edits are recorded as per-test, per-row overrides, and Start_test sends
 * them with the test request. Result events act only while Dialog_View_model is this instance,
 * which Start_test sets, and write outputs and errors back into the rows.
 */
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using static ZALVEFEN.GuiVariables;

namespace ZALVEFEN
{
	/// <summary>
	/// Process-wide singleton reached through Instance; every property setter raises a change
	/// notification so the bound view refreshes.
	/// </summary>
	public class RobotTestsViewModel : ViewModelBase
	{
		#region Members
		/// <summary>
		/// Double-checked locking: lockObj serialises the first creation, and volatile makes a
		/// fully built instance visible to threads that skip the lock.
		/// </summary>
		private static readonly object lockObj = new object();
		private static volatile RobotTestsViewModel instance;
		private bool boolean_to_enable_buttons;
		/// <summary>
		/// The visibilities and the wire test label are static, so they are shared by every
		/// instance, while the instance properties raise the change notifications.
		/// </summary>
		private static Visibility drive_calibration_test_visibility;
		private static Visibility bumper_test_visibility;
		private static Visibility front_wheel_test_visibility;
		private static Visibility rain_sensor_test_visibility;
		private static Visibility ir_test_visibility;
		private static Visibility wire_off_test_visibility;
		private static Visibility ui_test_visibility;
		private static Visibility lift_test_visibility;
		private static Visibility cover_close_test_visibility;
		private static Visibility general_test_visibility;
		private static Visibility charge_test_visibility;
		private static string wire_on_test_name;
		private List<Button> bit_tests_buttons;
		private List<Button> bit_calibration_buttons;
		//bits members
		private static bool start_test;
		/// <summary>
		/// User overrides of default input values, with at most one entry per test id and row
		/// index; an entry is removed once its row is set back to the default.
		/// </summary>
		private List<TestParamToChangeFromDefualt> params_to_change_from_defualt;
		/// <summary>
		/// Holds the selected test's API message type; 0 means no test is selected, and Start_test
		/// then does nothing.
		/// </summary>
		private int selected_test_id;
		private TestParamToChangeFromDefualt test_param_to_change;
		/// <summary>
		/// Row index and its value as they stood when editing began, set by Cell_edit_event and
		/// compared in Cell_changed_event.
		/// </summary>
		private string last_selected_row_value;
		private int last_selected_row_index;
		/// <summary>
		/// Unedited copy of the input rows last received, used to tell whether an edited value is
		/// back at its default.
		/// </summary>
		private ObservableCollection<Models.BitsParamModel> default_bit_test_param;
		private ObservableCollection<Models.BitsParamModel> bit_test_param;
		#endregion
		#region Properties

		/// <summary>
		/// Hides the base class Instance so callers get this type directly.
		/// </summary>
		public new static RobotTestsViewModel Instance
		{
			get
			{
				if (instance == null)
					lock (lockObj)
					{
						if (instance == null)
							instance = new RobotTestsViewModel();
					}
				return instance;
			}
		}
		public RelayCommand Start_test_command { get; set; }
		public RelayCommand<int> Selected_test_change_command { get; set; }
		public RelayCommand<object> Check_box_checked_command { get; set; }
		public RelayCommand<object> Check_box_unchecked_command { get; set; }
		public RelayCommand<object> Cell_changed_command { get; set; }
		public RelayCommand<object> Cell_edit_command { get; set; }
		public bool Boolean_to_enable_buttons
		{
			get { return boolean_to_enable_buttons; }
			set { boolean_to_enable_buttons = value; On_property_changed("Boolean_to_enable_buttons"); }
		}
		public Visibility Drive_calibration_test_visibility
		{
			get { return drive_calibration_test_visibility; }
			set { drive_calibration_test_visibility = value; On_property_changed("Drive_calibration_test_visibility"); }
		}
		public Visibility Bumper_test_visibility
		{
			get { return bumper_test_visibility; }
			set { bumper_test_visibility = value; On_property_changed("Bumper_test_visibility"); }
		}
		public Visibility Front_wheel_test_visibility
		{
			get { return front_wheel_test_visibility; }
			set { front_wheel_test_visibility = value; On_property_changed("Front_wheel_test_visibility"); }
		}
		public Visibility Rain_sensor_test_visibility
		{
			get { return rain_sensor_test_visibility; }
			set { rain_sensor_test_visibility = value; On_property_changed("Rain_sensor_test_visibility"); }
		}
		public Visibility IR_test_visibility
		{
			get { return ir_test_visibility; }
			set { ir_test_visibility = value; On_property_changed("IR_test_visibility"); }
		}
		public Visibility Wire_off_test_visibility
		{
			get { return wire_off_test_visibility; }
			set { wire_off_test_visibility = value; On_property_changed("Wire_off_test_visibility"); }
		}
		public Visibility UI_test_visibility
		{
			get { return ui_test_visibility; }
			set { ui_test_visibility = value; On_property_changed("UI_test_visibility"); }
		}
		public Visibility Lift_test_visibility
		{
			get { return lift_test_visibility; }
			set { lift_test_visibility = value; On_property_changed("Lift_test_visibility"); }
		}
		public Visibility Cover_close_test_visibility
		{
			get { return cover_close_test_visibility; }
			set { cover_close_test_visibility = value; On_property_changed("Cover_close_test_visibility"); }
		}
		public Visibility General_test_visibility
		{
			get { return general_test_visibility; }
			set { general_test_visibility = value; On_property_changed("General_test_visibility"); }
		}
		public Visibility Charge_test_visibility
		{
			get { return charge_test_visibility; }
			set { charge_test_visibility = value; On_property_changed("Charge_test_visibility"); }
		}
		public string Wire_on_test_name
		{
			get { return wire_on_test_name; }
			set { wire_on_test_name = value; On_property_changed("Wire_on_test_name"); }
		}
		public List<Button> Bit_tests_buttons
		{
			get { return bit_tests_buttons; }
			set { bit_tests_buttons = value; On_property_changed("Bit_tests_buttons"); }
		}

		public List<Button> Bit_calibration_buttons
		{
			get { return bit_calibration_buttons; }
			set { bit_calibration_buttons = value; On_property_changed("Bit_calibration_buttons"); }
		}
		public ObservableCollection<Models.BitsParamModel> Bit_test_param
		{
			get
			{
				return bit_test_param;
			}
			set
			{
				bit_test_param = value;
				On_property_changed("Bit_test_param");
			}
		}
		#endregion
		#region Constructor
		public RobotTestsViewModel()
		{
			// Every event raised through Publisher reaches Process_event_core for as long as this
			// instance exists.
			Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

			Start_test_command = new RelayCommand(Start_test, false);
			Selected_test_change_command = new RelayCommand<int>(Selected_test_change, false);
			Check_box_checked_command = new RelayCommand<object>(Check_box_checked, false);
			Check_box_unchecked_command = new RelayCommand<object>(Check_box_unchecked, false);
			Cell_changed_command = new RelayCommand<object>(Cell_changed_event);
			Cell_edit_command = new RelayCommand<object>(Cell_edit_event);

			Boolean_to_enable_buttons = false;

			//bits props init
			bit_test_param = new ObservableCollection<Models.BitsParamModel>();
			default_bit_test_param = new ObservableCollection<Models.BitsParamModel>();
			params_to_change_from_defualt = new List<TestParamToChangeFromDefualt>();
			test_param_to_change = new TestParamToChangeFromDefualt();
			selected_test_id = 0;
			start_test = false;

			Bit_tests_buttons = new List<Button>();
			Bit_calibration_buttons = new List<Button>();
		}
		#endregion
		#region Event
		/// <summary>
		/// Dispatches on the event's runtime type, and the first matching branch wins; events of
		/// any other type are ignored.
		/// </summary>
		private void Process_event_core(object sender, BaseEventArgs event_to_process)//Events processing func
		{
			if (event_to_process is BitTestResultsEvent) Handle_bit_test_results_event(event_to_process as BitTestResultsEvent);
			else if (event_to_process is ConnectedRobotChangeEvent) Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
			else if (event_to_process is BitTestInputsEvent) Handle_bit_test_inputs_event(event_to_process as BitTestInputsEvent);
			else if (event_to_process is ServerPropertiesEvent) Handle_server_properties_event(event_to_process as ServerPropertiesEvent);
			else if (event_to_process is TestResultEvent) Handle_diagnostic_test_result_event(event_to_process as TestResultEvent);
		}
		/// <summary>
		/// Runs only for the test this view model started. It marks the process dialog done, closes
		/// it, waits a second, then shows the result message and image in an Ok/Cancel dialog.
		/// </summary>
		private async void Handle_diagnostic_test_result_event(TestResultEvent diagnostic_test_result_event)//Handle diagnostic test result event
		{
			if (Dialog_View_model == this)
			{
				// Prepare message details
				string image_path = "C:\\RenbeLio\\Zalvefen\\Project\\Files\\Test Images\\" + diagnostic_test_result_event.Image_path;
				// Turns the two-character sequence backslash-n sent by the server into real line
				// breaks.
				string user_message = diagnostic_test_result_event.User_message.Replace("\\n", Environment.NewLine);
				DialogsUserButton ok_button_content = diagnostic_test_result_event.Ok_button_text;
				// When the OK button reads Ok, the second button reads Done; for any other OK
				// text, the event's own cancel text is used.
				DialogsUserButton cancel_button_content = (ok_button_content != DialogsUserButton.Ok) ? diagnostic_test_result_event.Cancel_button_text : DialogsUserButton.Done;
				// Update process dialog that the process is complete, close the dialog and wait one second
				Update_process_dialog(ProcesState.Done, null, null, null, null, null);
				await Close_message_dialog();
				await Task.Delay(1000);
				// Open the message dialog
				DialogsUserButton user_button = await Open_message_dialog(DialogType.Ok_cancel,
				 "Robot Test", user_message, image_path,"", ok_button_content, cancel_button_content, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE);
			}
		}
		/// <summary>
		/// Keeps only the first test type table it receives and builds buttons only while a button
		/// list is still empty. A robot with no calibration tests therefore rebuilds its buttons on
		/// every properties event.
		/// </summary>
		private void Handle_server_properties_event(ServerPropertiesEvent server_properties_event)//Set test buttons visability
		{
			if (server_properties_event.Tests_type_table != null)
			{
				if (Test_types == null)
					Test_types = server_properties_event.Tests_type_table;

				if ((Bit_tests_buttons != null && Bit_tests_buttons.Count == 0) || (Bit_calibration_buttons != null && Bit_calibration_buttons.Count == 0))
					Load_tests_button(Connected_robot_type);


			}
		}
		/// <summary>
		/// RK matches no case below, so its buttons are reloaded while the enable flag and the
		/// visibilities keep their previous values.
		/// </summary>
		private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)//Handles selected robot change - RS / RC / RX / RK
		{
			// This runs on the UI thread because it replaces bound button lists and sets
			// visibilities. Unknown only turns the buttons off and leaves the visibilities as
			// they were.
			Application.Current.Dispatcher.Invoke(async () =>
			{
				// Reload tests for selected robot
				Load_tests_button(selected_robot_change_event.Robot_type);

				// Change visibility based on the selected robot
				switch (selected_robot_change_event.Robot_type)
				{
					// RS shows the bumper, front wheel, rain, IR, wire-off and UI tests and hides
					// the RX-only group.
					case RobotType.RS:
						{
							Boolean_to_enable_buttons = true;
							Wire_on_test_name = "Wire on";
							Bumper_test_visibility = Visibility.Visible;
							Front_wheel_test_visibility = Visibility.Visible;
							Rain_sensor_test_visibility = Visibility.Visible;
							IR_test_visibility = Visibility.Visible;
							Wire_off_test_visibility = Visibility.Visible;
							UI_test_visibility = Visibility.Visible;
							Charge_test_visibility = Visibility.Collapsed;
							General_test_visibility = Visibility.Collapsed;
							Cover_close_test_visibility = Visibility.Collapsed;
							Lift_test_visibility = Visibility.Collapsed;
							Drive_calibration_test_visibility = Visibility.Collapsed;
							break;
						}
					// RC is RS without the bumper and IR tests.
					case RobotType.RC:
						{
							Boolean_to_enable_buttons = true;
							Wire_on_test_name = "Wire on";
							Bumper_test_visibility = Visibility.Collapsed;
							Front_wheel_test_visibility = Visibility.Visible;
							Rain_sensor_test_visibility = Visibility.Visible;
							IR_test_visibility = Visibility.Collapsed;
							Wire_off_test_visibility = Visibility.Visible;
							UI_test_visibility = Visibility.Visible;
							Charge_test_visibility = Visibility.Collapsed;
							General_test_visibility = Visibility.Collapsed;
							Cover_close_test_visibility = Visibility.Collapsed;
							Lift_test_visibility = Visibility.Collapsed;
							Drive_calibration_test_visibility = Visibility.Collapsed;
							break;
						}
					// RX shows the opposite set: charge, general, cover, lift and drive
					// calibration. It also shortens the wire test label.
					case RobotType.RX:
						{
							Boolean_to_enable_buttons = true;
							Wire_on_test_name = "Wire";
							Bumper_test_visibility = Visibility.Collapsed;
							Front_wheel_test_visibility = Visibility.Collapsed;
							Rain_sensor_test_visibility = Visibility.Collapsed;
							IR_test_visibility = Visibility.Collapsed;
							Wire_off_test_visibility = Visibility.Collapsed;
							UI_test_visibility = Visibility.Collapsed;
							Charge_test_visibility = Visibility.Visible;
							General_test_visibility = Visibility.Visible;
							Cover_close_test_visibility = Visibility.Visible;
							Lift_test_visibility = Visibility.Visible;
							Drive_calibration_test_visibility = Visibility.Visible;
							break;
						}
					case RobotType.Unknown:
						{
							Boolean_to_enable_buttons = false;
							break;
						}
				}
			});
		}
		/// <summary>
		/// Expects the rows to be filled already by Handle_bit_test_inputs_event. It closes the
		/// process dialog and writes outputs and errors into rows, adding rows when results
		/// outnumber them. Any exception is passed to Manager.Catch_exception.
		/// </summary>
		public async void Handle_bit_test_results_event(BitTestResultsEvent bit_test_results_event)
		{
			try
			{
				if (Dialog_View_model == this)
				{
					Update_process_dialog(ProcesState.Done, null, null, null, null, null);
					await Close_message_dialog();
					// The first parameter (test active) that is return in all the tests and not displayed to the user
					// also the RX return 3 empty strings
					if (Manager.Robot_info.Robot_type == RobotType.RK)
					{
						// For RK robots the results are written by position. Input i sets the
						// actual value of row i, and only when that row exists. Outputs fill rows
						// 0..n-1 and append rows when the grid is shorter.
						for (int i = 0; i < bit_test_results_event.Input_names.Count; i++)
						{

							Application.Current.Dispatcher.Invoke(new Action(() =>
							{
								if (Bit_test_param.Count >= i + 1)
								{
									// Input_values is read with the same index as Input_names, so
									// both lists must be the same length.
									Bit_test_param[i].Input_actual_value = bit_test_results_event.Input_values[i];
								}
							}));
						}
						for (int i = 0; i < bit_test_results_event.Output_names.Count; i++)
						{
							Application.Current.Dispatcher.Invoke(new Action(() =>
							{
								if (Bit_test_param.Count >= i + 1)
								{
									Bit_test_param[i].Output_name = bit_test_results_event.Output_names[i];
									Bit_test_param[i].Output_value = bit_test_results_event.Output_values[i];
								}
								else
								{
									Bit_test_param.Add(new Models.BitsParamModel
									{
										Output_name = bit_test_results_event.Output_names[i],
										Output_value = bit_test_results_event.Output_values[i]
									});
								}
							}));
						}
						// Error messages fill rows from 0 in order; extra messages get new rows
						// that hold only the error.
						for (int i = 0; i < bit_test_results_event.Errors_messages.Count; i++)
						{
							if (Bit_test_param.Count >= i + 1)
							{
								Bit_test_param[i].Error_message = bit_test_results_event.Errors_messages[i];
							}
							else
							{
								Bit_test_param.Add(new Models.BitsParamModel
								{
									Error_message = bit_test_results_event.Errors_messages[i]
								});
							}
						}
					}
					else
					{

						// For non-RK robots, output index 0 is skipped, and indexes 2 and 3 and
						// any empty output name are never shown. So output 1 goes to row 0 and
						// output i (i >= 4) goes to row i - 3. Example: outputs 0..5 map to rows
						// -, 0, -, -, 1, 2.
						for (int i = 1; i < bit_test_results_event.Output_names.Count; i++)
						{
							// An empty output name is never shown.
							if (i != 2 && i != 3 && bit_test_results_event.Output_names[i] != string.Empty)
							{
								Application.Current.Dispatcher.Invoke(new Action(() =>
								{
									// Writes in place only when the grid has more than 2 rows and
									// at least i - 2 of them; otherwise the output is appended.
									// Example: with 5 rows, output 4 goes to row 1; with 2 rows,
									// every output is appended.
									if (Bit_test_param.Count >= (i - 2) && Bit_test_param.Count > 2)
									{
										if (i == 1)
										{
											Bit_test_param[i - 1].Output_name = bit_test_results_event.Output_names[i];
											Bit_test_param[i - 1].Output_value = bit_test_results_event.Output_values[i];
										}
										else
										{
											Bit_test_param[i - 3].Output_name = bit_test_results_event.Output_names[i];
											Bit_test_param[i - 3].Output_value = bit_test_results_event.Output_values[i];
										}
									}
									else
									{
										Bit_test_param.Add(new Models.BitsParamModel
										{
											Output_name = bit_test_results_event.Output_names[i],
											Output_value = bit_test_results_event.Output_values[i]
										});
									}
								}));
							}
						}
						for (int i = 0; i < bit_test_results_event.Errors_messages.Count; i++)
						{
							if (Bit_test_param.Count >= i + 1)
							{
								Bit_test_param[i].Error_message = bit_test_results_event.Errors_messages[i];
							}
							else
							{
								Bit_test_param.Add(new Models.BitsParamModel
								{
									Error_message = bit_test_results_event.Errors_messages[i]
								});
							}
						}
					}
				}
			}
			catch (Exception exception) { Manager.Catch_exception(exception, "Handle_bit_test_results_event"); }
		}
		/// <summary>
		/// Fills the grid with one row per input, numbering each row with its index, and fills a
		/// matching default copy. It then reapplies the stored overrides for the selected test.
		/// </summary>
		public void Handle_bit_test_inputs_event(BitTestInputsEvent bit_test_inputs_event)
		{
			// The event comes from a worker thread; the bound rows change only on the UI thread.
			if (!Application.Current.Dispatcher.CheckAccess())
			{
				// Invoke blocks until the UI thread has run the same method, so the caller returns
				// after the rows exist.
				Application.Current.Dispatcher.Invoke(new Action(() => Handle_bit_test_inputs_event(bit_test_inputs_event)));
				return;
			}
			// Only the default copy is cleared here. Callers clear Bit_test_param before
			// requesting inputs, or the new rows would be added after the old ones.
			default_bit_test_param.Clear();
			for (int i = 0; i < bit_test_inputs_event.Input_names.Count; i++)
			{
				Bit_test_param.Add(new Models.BitsParamModel
				{
					Row_number = i,
					Input_name = bit_test_inputs_event.Input_names[i],
					Input_value = bit_test_inputs_event.Input_values[i]
				});

				default_bit_test_param.Add(new Models.BitsParamModel
				{
					Row_number = i,
					Input_name = bit_test_inputs_event.Input_names[i],
					Input_value = bit_test_inputs_event.Input_values[i]
				});
			}
			if (params_to_change_from_defualt.Count > 0)
			{
				foreach (var param in params_to_change_from_defualt)
				{
					if (param.Test_id == selected_test_id)
					{
						try
						{
							// An override whose row index is outside the new rows throws here and
							// is skipped by the empty catch.
							Bit_test_param[param.Param_id].Input_value = param.Param_value.ToString();
						}
						catch
						{

						}
					}
				}
			}
		}
		#endregion
		#region Command
		/// <summary>
		/// Requires a selected test. It reloads the grid, which requests the inputs again, and
		/// starts the test, sending this test's overrides as row index to value when any exist.
		/// </summary>
		private void Start_test()
		{
			if (selected_test_id == 0)
				return;

			// Set dialog view model
			Dialog_View_model = this;

			// Reload test parameters
			Check_box_checked(selected_test_id);

			// Start Test....
			if (params_to_change_from_defualt.Count > 0)
			{
				// Add would throw on a repeated key, but Cell_changed_event keeps one entry per
				// test and row, so the keys stay unique.
				Dictionary<int, string> param_list = new Dictionary<int, string>();
				foreach (var param in params_to_change_from_defualt)
				{
					if (param.Test_id == selected_test_id)
					{
						param_list.Add(param.Param_id, param.Param_value.ToString());
					}
				}
				Manager.Start_bit_test(0x01,selected_test_id, param_list);
			}
			else
				Manager.Start_bit_test(0x01, selected_test_id);
		}
		/// <summary>
		/// test_id is the API message type bound to the pressed button. The rows are cleared before
		/// the request so the inputs event fills an empty grid.
		/// </summary>
		public void Selected_test_change(int test_id)
		{
			Bit_test_param.Clear();
			Manager.Get_bit_test_input_params(test_id);
			selected_test_id = test_id;
			start_test = true;
		}
		/// <summary>
		/// Commits a grid edit as an override. It acts only when the last selected row is the row
		/// recorded by Cell_edit_event and its value differs from the value at edit start.
		/// </summary>
		private void Cell_changed_event(object obj)
		{
			DataGrid data_grid = obj as DataGrid;
			if (data_grid.SelectedItems.Count > 0)
			{
				test_param_to_change = new TestParamToChangeFromDefualt();
				// A value that does not parse as a number leaves Param_value at 0.
				double.TryParse((data_grid.SelectedItems[data_grid.SelectedItems.Count - 1] as ZALVEFEN.Models.BitsParamModel).Input_value, out test_param_to_change.Param_value);
				test_param_to_change.Param_id = (data_grid.SelectedItems[data_grid.SelectedItems.Count - 1] as ZALVEFEN.Models.BitsParamModel).Row_number;
				test_param_to_change.Test_id = selected_test_id;

				if (Bit_test_param[test_param_to_change.Param_id].Input_value != last_selected_row_value)
				{
					if (((obj as DataGrid).SelectedItems[(obj as DataGrid).SelectedItems.Count - 1] as ZALVEFEN.Models.BitsParamModel).Row_number == last_selected_row_index)
					{
						last_selected_row_value = Bit_test_param[test_param_to_change.Param_id].Input_value;
						bool found = false;
						foreach (var param in params_to_change_from_defualt)
						{
							// The lookup matches on row index and Test_id, so each test keeps its
							// own override for a row.
							if (((obj as DataGrid).SelectedItems[(obj as DataGrid).SelectedItems.Count - 1] as ZALVEFEN.Models.BitsParamModel).Row_number == param.Param_id && param.Test_id == selected_test_id)
							{
								found = true;
								// Compares strings, so "5.0" typed over a default "5" counts as a
								// change and is kept.
								if (Bit_test_param[test_param_to_change.Param_id].Input_value == default_bit_test_param[test_param_to_change.Param_id].Input_value)// if user changed and chagned to default, remove it form the user params list
								{
									// The break that follows stops the enumeration right after
									// this removal, so the list is not enumerated again after it
									// changes.
									params_to_change_from_defualt.Remove(param);
								}
								else
								{
									param.Param_value = test_param_to_change.Param_value;
								}
								break;
							}
						}
						// First edit of this row for this test, so a new override is recorded.
						if (!found)
							params_to_change_from_defualt.Add(test_param_to_change);
					}
				}
			}
		}
		/// <summary>
		/// Runs when a cell edit begins; it records the last selected row and its current value so
		/// Cell_changed_event can tell whether the value changed.
		/// </summary>
		private void Cell_edit_event(object obj)
		{
			last_selected_row_index = ((obj as DataGrid).SelectedItems[(obj as DataGrid).SelectedItems.Count - 1] as ZALVEFEN.Models.BitsParamModel).Row_number;
			last_selected_row_value = Bit_test_param[last_selected_row_index].Input_value;
		}
		/// <summary>
		/// obj must be a boxed int test id, or the cast throws. The rows are cleared before the
		/// inputs request, as in Selected_test_change.
		/// </summary>
		private void Check_box_checked(object obj)
		{
			selected_test_id = (int)obj;
			Bit_test_param.Clear();
			Manager.Get_bit_test_input_params((int)obj);
		}
		private void Check_box_unchecked(object obj)
		{
			Bit_test_param.Clear();
		}
		#endregion
		#region Methods
		/// <summary>
		/// Builds two button lists on the UI thread from Get_robot_test: the first call gives the
		/// test buttons and the second the calibration buttons. Only tests that pass
		/// Manager.Check_robot_validation get a button.
		/// </summary>
		private void Load_tests_button(RobotType robot_type)
		{
			// Load test buttons
			Application.Current.Dispatcher.Invoke(async () =>
			{
				// Define current button template
				Button template = new Button();

				// Define current buttons list
				List<Button> buttons = new List<Button>();

				// Both lists are reset to empty before the build, so the view shows no buttons
				// until each list is assigned.
				Bit_tests_buttons = new List<Button>();

				Bit_calibration_buttons = new List<Button>();

				// Pass over selected robot tests buttons
				foreach (TestType test in Get_robot_test(robot_type, false, false, true, false))
				{
					// Validate robot software
					if (Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id,
						test.Software_test_id, test.Api_version_id))
					{
						// Prepare button content
						template = new Button();
						// Tag carries the icon path for the button template to display.
						template.Tag = Button_icons_path + test.Button_image_path;
						template.Content = test.Button_text;
						template.Command = Selected_test_change_command;
						// Get the test parameter as string
						// The test parameter is the api message that the test sends (int)
						template.CommandParameter = test.Test_commands.Find((command) => command.Test_id == test.Test_id).Api_message_type;
						template.Margin = new Thickness(5);

						// Add current button to buttons collection
						buttons.Add(template);
					}
				}

				// Load tests buttons
				Bit_tests_buttons = buttons;

				// Restarts the list for the calibration pass so it shares nothing with the test
				// buttons.
				template = new Button();
				buttons = new List<Button>();

				foreach (TestType test in Get_robot_test(robot_type, false, false, false, true))
				{

					// Validate robot software
					if (Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id,
						test.Software_test_id, test.Api_version_id))
					{
						// Prepare button content
						template = new Button();
						template.Tag = Button_icons_path + test.Button_image_path;
						template.Content = test.Button_text;
						template.Command = Selected_test_change_command;
						// Get the test parameter as string
						// The test parameter is the api message that the test sends (int)

						template.CommandParameter = test.Test_commands.Find((command) => command.Test_id == test.Test_id).Api_message_type;
						template.Margin = new Thickness(5);

						// Add current button to buttons collection
						buttons.Add(template);
					}

				}

				// Load tests buttons
				Bit_calibration_buttons = buttons;
			});
		}
		#endregion

		#region class
		/// <summary>
		/// One user override: the test it belongs to, the row index in the grid, and the numeric
		/// value to send instead of the default.
		/// </summary>
		class TestParamToChangeFromDefualt
		{
			public int Test_id;
			public int Param_id;
			public double Param_value;

			public TestParamToChangeFromDefualt()
			{
				Test_id = 0;
				Param_id = 0;
				Param_value = 0;
			}
		}
		#endregion
	}
}
