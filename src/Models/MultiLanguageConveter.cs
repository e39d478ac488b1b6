/*
 * Translates UI text for WPF bindings through a shared translation dictionary. Both Convert
 * methods take a control (or a plain string), work out a width limit from its Width or MaxWidth,
 * and pass its text, name, width and font details to Get_translation. Get_translation looks up a
 * row keyed by text and control name in GlobalVariables.Languages_dictionary, can borrow another
 * control's translation of the same text, and reports new or changed rows to
 * Manager.Add_language_key. The single-value Convert also writes the translation back into the
 * control, while the multi-value Convert only returns it. Conversion back is not supported.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Server;
using Label = System.Windows.Controls.Label;

namespace ZALVEFEN.Models {
    /// <summary>
    /// Implements both converter interfaces so one instance can serve single and multi bindings,
    /// and the two fields below are working state shared by both Convert methods.
    /// </summary>
    public class MultiLanguageConveter : IValueConverter, IMultiValueConverter {
        /// <summary>
        /// Result of the current Convert call; it is reset to empty at the start of each call, so a
        /// control type with no matching case, or a failure before translation, yields an empty
        /// string.
        /// </summary>
        private string Translated_text;
        /// <summary>
        /// Width limit passed to Get_translation, where 0 means no limit; it stays 0 when a control
        /// has neither a finite Width nor a finite MaxWidth.
        /// </summary>
        private double Max_width;

        /// <summary>
        /// Process the xaml value of the control and return the translation base on other info if available
        /// </summary>
        /// <param name="value">The control to process the translation</param>
        /// <param name="targetType">Target type of the binding</param>
        /// <param name="parameter">CommandParameter</param>
        /// <param name="culture">Culture of the binding</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Both fields are reset first because one converter instance serves many bindings, and
            // a width left from an earlier control would otherwise be passed for this one.
            Translated_text = string.Empty;
            Max_width = 0;
            // Any exception inside the switch is swallowed, and the method returns whatever
            // Translated_text held at that point.
            try {
                // The binding source here is the control itself: the case is picked by its runtime
                // type, its text is translated and written back into the control, and the same
                // text is returned.
                switch(value) {
                    #region: TextBlock
                        case TextBlock _Text_block:
                            // Width wins when it is a finite number. WPF leaves an unset Width as
                            // NaN and an unset MaxWidth as PositiveInfinity, so a TextBlock with
                            // neither set keeps Max_width at 0. Example: Width NaN and MaxWidth
                            // 120 give 120.
                            if(!double.IsNaN(_Text_block.Width) && !double.IsInfinity(_Text_block.Width))           Max_width = _Text_block.Width;           // Text_block max width as set in xaml
                            else if(!double.IsNaN(_Text_block.MaxWidth) && !double.IsInfinity(_Text_block.MaxWidth)) Max_width = _Text_block.MaxWidth;      // Text_block max width as set in xaml
                            // For a wrapping TextBlock the width limit is kept only if MaxHeight
                            // is finite or Height is set; with both unset, Max_width goes back to
                            // 0 and the text counts as unlimited.
                            if(Max_width != 0 && _Text_block.TextWrapping != TextWrapping.NoWrap) {             // if the textblock is limmited in width
                                if(!double.IsInfinity(_Text_block.MaxHeight) || !double.IsNaN(_Text_block.Height)) ; //if the text block is more than one row, use no limitted width for translation width calc
                                else Max_width = 0;
                            }

                            // Only a non-null Text is translated; a null Text leaves the result
                            // empty.
                            if(_Text_block.Text != null) {
                                Translated_text = Get_translation(_Text_block.Text, _Text_block.Name, Max_width, _Text_block.FontWeight.ToString(), _Text_block.FontFamily.ToString(),
                                    _Text_block.FontStyle.ToString(), _Text_block.FontStretch.ToString(), _Text_block.FontSize);
                                _Text_block.Text = Translated_text;
                                _Text_block.GetBindingExpression(TextBlock.TextProperty);
                            }
                            break;
                        #endregion
                        #region: Label
                        // Label, Button, CheckBox, RadioButton and ToolTip use the same width rule
                        // without the wrapping check. They translate Content only when it is a
                        // string, so a control holding other content returns an empty result and
                        // is left as it is.
                        case Label _Label:
                            if(!double.IsNaN(_Label.Width) && !double.IsInfinity(_Label.Width))             Max_width = _Label.Width;
                            else if(!double.IsNaN(_Label.MaxWidth) && !double.IsInfinity(_Label.MaxWidth))  Max_width = _Label.MaxWidth;

                            if(_Label.Content is string) {
                                Translated_text = Get_translation(_Label.Content.ToString(), _Label.Name, Max_width, _Label.FontWeight.ToString(), _Label.FontFamily.ToString(),
                                    _Label.FontStyle.ToString(), _Label.FontStretch.ToString(), _Label.FontSize);
                                _Label.Content = Translated_text;
                            }
                            break;
                        #endregion
                        #region: Button
                        case Button _Button:
                            if(!double.IsNaN(_Button.Width) && !double.IsInfinity(_Button.Width))           Max_width = _Button.Width;
                            else if(!double.IsNaN(_Button.MaxWidth) && !double.IsInfinity(_Button.MaxWidth))Max_width = _Button.MaxWidth;

                            if(_Button.Content is string) {
                                Translated_text = Get_translation(_Button.Content.ToString(), _Button.Name, Max_width, _Button.FontWeight.ToString(), _Button.FontFamily.ToString(),
                                    _Button.FontStyle.ToString(), _Button.FontStretch.ToString(), _Button.FontSize);
                                _Button.Content = Translated_text;
                            }
                            break;
                        #endregion
                        #region: CheckBox
                        case CheckBox _CheckBox:
                            if(!double.IsNaN(_CheckBox.Width) && !double.IsInfinity(_CheckBox.Width))           Max_width = _CheckBox.Width;
                            else if(!double.IsNaN(_CheckBox.MaxWidth) && !double.IsInfinity(_CheckBox.MaxWidth))Max_width = _CheckBox.MaxWidth;

                            if(_CheckBox.Content is string) {
                                Translated_text = Get_translation(_CheckBox.Content.ToString(), _CheckBox.Name, Max_width, _CheckBox.FontWeight.ToString(), _CheckBox.FontFamily.ToString(),
                                    _CheckBox.FontStyle.ToString(), _CheckBox.FontStretch.ToString(), _CheckBox.FontSize);
                                _CheckBox.Content = Translated_text;
                            } break;
                        #endregion
                        #region: ComboBox
                        // A ComboBox is matched but not translated here and returns an empty
                        // string; the multi-value Convert translates ComboBox text passed in
                        // separately.
                        case ComboBox _ComboBox: break;
                        #endregion
                        #region: MettroTabItem
                        case MahApps.Metro.Controls.MetroTabItem _Metro_tab_item:
                            if(!double.IsNaN(_Metro_tab_item.Width) && !double.IsInfinity(_Metro_tab_item.Width))           Max_width = _Metro_tab_item.Width;
                            else if(!double.IsNaN(_Metro_tab_item.MaxWidth) && !double.IsInfinity(_Metro_tab_item.MaxWidth))Max_width = _Metro_tab_item.MaxWidth;

                            // Unlike the other cases, any non-null Header is accepted: its
                            // ToString() is translated, and the Header is replaced by the
                            // resulting string.
                            if(_Metro_tab_item.Header != null) {
                                Translated_text = Get_translation(_Metro_tab_item.Header.ToString(), _Metro_tab_item.Name, Max_width, _Metro_tab_item.FontWeight.ToString(), _Metro_tab_item.FontFamily.ToString(),
                                    _Metro_tab_item.FontStyle.ToString(), _Metro_tab_item.FontStretch.ToString(), _Metro_tab_item.FontSize);
                                _Metro_tab_item.Header = Translated_text;
                            }
                            break;
                        #endregion
                        #region: Expander
                        case Expander _Expander:
                            if(!double.IsNaN(_Expander.Width) && !double.IsInfinity(_Expander.Width))           Max_width = _Expander.Width;
                            else if(!double.IsNaN(_Expander.MaxWidth) && !double.IsInfinity(_Expander.MaxWidth))Max_width = _Expander.MaxWidth;

                            if(_Expander.Header is string) {
                                Translated_text = Get_translation(_Expander.Header.ToString(), _Expander.Name, Max_width, _Expander.FontWeight.ToString(), _Expander.FontFamily.ToString(),
                                    _Expander.FontStyle.ToString(), _Expander.FontStretch.ToString(), _Expander.FontSize);
                                _Expander.Header = Translated_text;
                            } break;
                        #endregion
                        #region: RadioButton
                        case RadioButton _Radio_button:
                            if(!double.IsNaN(_Radio_button.Width) && !double.IsInfinity(_Radio_button.Width))           Max_width = _Radio_button.Width;
                            else if(!double.IsNaN(_Radio_button.MaxWidth) && !double.IsInfinity(_Radio_button.MaxWidth))Max_width = _Radio_button.MaxWidth;

                            if(_Radio_button.Content is string) {
                                Translated_text = Get_translation(_Radio_button.Content.ToString(), _Radio_button.Name, Max_width, _Radio_button.FontWeight.ToString(), _Radio_button.FontFamily.ToString(),
                                    _Radio_button.FontStyle.ToString(), _Radio_button.FontStretch.ToString(), _Radio_button.FontSize);
                                _Radio_button.Content = Translated_text;
                            } break;
                        #endregion
                        #region: ToolTip
                        case ToolTip _Tool_tip:
                            if(!double.IsNaN(_Tool_tip.Width) && !double.IsInfinity(_Tool_tip.Width))           Max_width = _Tool_tip.Width;
                            else if(!double.IsNaN(_Tool_tip.MaxWidth) && !double.IsInfinity(_Tool_tip.MaxWidth))Max_width = _Tool_tip.MaxWidth;

                            if(_Tool_tip.Content is string) {
                                Translated_text = Get_translation(_Tool_tip.Content.ToString(), _Tool_tip.Name, Max_width, _Tool_tip.FontWeight.ToString(), _Tool_tip.FontFamily.ToString(),
                                    _Tool_tip.FontStyle.ToString(), _Tool_tip.FontStretch.ToString(), _Tool_tip.FontSize);
                                _Tool_tip.Content = Translated_text;
                            } break;
                        // A plain string is translated with an empty control name, no width limit,
                        // no font info and enable_update_row false. That flag only stops updates
                        // to an existing row, so an unknown string is still added as a new row.
                        default:
                            if(value is string) {
                                Translated_text = Get_translation(value as string, "", Max_width, "", "", "", "", 0, false);
                            }
                            break;
                        #endregion
                    }
            } catch(Exception) { }
            return Translated_text;
        }

        /// <summary>
        /// Process the string and return the translation if available
        /// </summary>
        /// <param name="source_string">string to process</param>
        /// <param name="controller_name">sender's name</param>
        /// <param name="font_weight">update info only: font weight</param>
        /// <param name="font_family">update info only: font family</param>
        /// <param name="font_style">update info only: font style</param>
        /// <param name="font_stretch">update info only: font stretch</param>
        /// <param name="font_size">update info only: font size</param>
        /// <param name="enable_update_row">enable calling the manager for translation add and update</param>
        public static string Get_translation(string source_string, string controller_name, double max_width,
            string font_weight = "", string font_family = "",
            string font_style = "", string font_stretch = "",
            double font_size = 0, bool enable_update_row = true) {
            // translation starts as the source text, so every path that finds no usable translation returns
            // the text unchanged.
            string translation = source_string;
            // Text with no ASCII letter, such as "42" or "--", is returned unchanged and never
            // stored; so is all text while no dictionary is loaded.
            if(source_string == string.Empty || Regex.Matches(source_string, "[a-zA-Z]").Count == 0 || GlobalVariables.Languages_dictionary == null) return source_string;
            // A row matches only on both text and control name, and when several match, the first
            // in key order is used. Width and font fields are not part of this match.
            GlobalVariables.TranslationRowType key = GlobalVariables.Languages_dictionary.Keys.FirstOrDefault(_Key => _Key.Source_string == source_string && _Key.Controller_name == controller_name);
            if(key != null) {   // if the source_string is found
                // Under the DEFAULT language the source text is returned even when a translation
                // exists. Example: text "Save" on control "Save_button", a non-default language
                // and a stored value "Guardar" give "Guardar".
                if(GlobalVariables.Selected_language != GlobalVariables.LanguagesType.DEFAULT && GlobalVariables.Languages_dictionary[key] != string.Empty)
                    translation = GlobalVariables.Languages_dictionary[key];  // get the translations
                                                                    //Since it is a unknown sender/label and has no translation, try to get translation from a known item in the last loaded json (older Languages_dictionary)
                else if(GlobalVariables.Selected_language != GlobalVariables.LanguagesType.DEFAULT && GlobalVariables.Languages_dictionary[key] == string.Empty && max_width == 0) {
                    // Borrowing another control's translation of the same text happens only when
                    // this control has no width limit (max_width 0), and not under DEFAULT.
                    GlobalVariables.TranslationRowType borrowed_key = GlobalVariables.Languages_dictionary.Keys.FirstOrDefault(_Key => _Key.Source_string == source_string && _Key.Controller_name != controller_name);
                    // A null or empty borrowed value is ignored, so translation stays as the source text.
                    if(borrowed_key != null && GlobalVariables.Languages_dictionary[borrowed_key] != null && GlobalVariables.Languages_dictionary[borrowed_key] != string.Empty)
                        translation = GlobalVariables.Languages_dictionary[borrowed_key];
                }
                // The row is sent again when the width or any of the five font values differ from
                // the matched row, e.g. a FontSize of 14 against a stored 12. The last constructor
                // argument is true here and false in the new-row call below.
                if(enable_update_row && !(key.Max_witdh == max_width && key.Font_weight == font_weight
                    && key.Font_family == font_family && key.Font_style == font_style && key.Font_stretch == font_stretch && key.Font_size == font_size)
                    ) { // if fonts changed - update the dictionary
                    Manager.Add_language_key(new GlobalVariables.TranslationRowType            // add json string
                            (source_string, controller_name, max_width, font_weight, font_family, font_style, font_stretch, font_size, -1, true));
                }
            }
            else {  // if the source_string is new
                    //Try to get transltion from a known label
                GlobalVariables.TranslationRowType borrowed_key;
                // For unseen text, only a row from another control with the same width limit is
                // borrowed. For example, "Save" at width 80 on a new button reuses another
                // control's "Save" row at width 80, but not one at width 0.
                if(GlobalVariables.Languages_dictionary != null) borrowed_key = GlobalVariables.Languages_dictionary.Keys.FirstOrDefault(_Key => _Key.Source_string == source_string && _Key.Controller_name != controller_name && _Key.Max_witdh == max_width);
                else borrowed_key = null;
                // When a borrowed row exists nothing is added, so this control gets no row of its
                // own while a width-matching row from another control exists.
                if(borrowed_key != null) {
                    // As for a known row, the borrowed text is used only under a non-default
                    // language and when it is not empty; otherwise the source text stays.
                    if(GlobalVariables.Selected_language != GlobalVariables.LanguagesType.DEFAULT && !string.IsNullOrEmpty(GlobalVariables.Languages_dictionary[borrowed_key]))
                        translation = GlobalVariables.Languages_dictionary[borrowed_key];
                }
                else if(source_string != null && source_string != string.Empty) {   // Else - Add the new label and string to the dictionary
                    // The new row carries the control's width and font details; the translation
                    // returned on this call is still the source text.
                    Manager.Add_language_key(new GlobalVariables.TranslationRowType// Add new json string
                        (source_string, controller_name, max_width, font_weight, font_family, font_style, font_stretch, font_size, -1, false));
                }
            }
            return translation;
        }

        /// <summary>
        /// Translation is one-way, and any attempt to write back through this converter throws
        /// NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// values[0] is the control. For TextBlock, ComboBox and the default case, values[1]
        /// carries the text to translate, while Label and Button still use their own Content. The
        /// control is not modified here; only the result is returned.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            Translated_text = string.Empty;
            Max_width = 0;
            try {
                // A values array with fewer than two entries, or a null values[1] in a case that
                // reads it, throws inside the try and yields an empty string.
                switch(values[0]) {
                    #region: TextBlock
                    case TextBlock _Text_block:
                        // Width is used whenever it is not NaN; otherwise both remaining branches
                        // take MaxWidth, so an unset MaxWidth passes PositiveInfinity to
                        // Get_translation rather than 0.
                        if(!double.IsNaN(_Text_block.Width))           Max_width = _Text_block.Width;
                        else if(!double.IsInfinity(_Text_block.MaxWidth)) Max_width = _Text_block.MaxWidth;
                        else                                              Max_width = _Text_block.MaxWidth;

                        // The null check is on the control's Text, but the string translated is
                        // values[1].
                        if(_Text_block.Text != null) {
                            Translated_text = Get_translation(values[1].ToString(), _Text_block.Name, Max_width, _Text_block.FontWeight.ToString(), _Text_block.FontFamily.ToString(),
                                _Text_block.FontStyle.ToString(), _Text_block.FontStretch.ToString(), _Text_block.FontSize);
                        }
                        break;
                    #endregion
                    #region: Label
                    case Label _Label:
                        if(!double.IsNaN(_Label.Width) && !double.IsInfinity(_Label.Width))             Max_width = _Label.Width;
                        else if(!double.IsNaN(_Label.MaxWidth) && !double.IsInfinity(_Label.MaxWidth))  Max_width = _Label.MaxWidth;
                        if(_Label.Content is string) {
                            Translated_text = Get_translation(_Label.Content.ToString(), _Label.Name, Max_width, _Label.FontWeight.ToString(), _Label.FontFamily.ToString(),
                                _Label.FontStyle.ToString(), _Label.FontStretch.ToString(), _Label.FontSize);
                        }
                        break;
                    #endregion
                    #region: Button
                    case Button _Button:
                        if(!double.IsNaN(_Button.Width) && !double.IsInfinity(_Button.Width))           Max_width = _Button.Width;
                        else if(!double.IsNaN(_Button.MaxWidth) && !double.IsInfinity(_Button.MaxWidth))Max_width = _Button.MaxWidth;
                        if(_Button.Content is string) {
                            Translated_text = Get_translation(_Button.Content.ToString(), _Button.Name, Max_width, _Button.FontWeight.ToString(), _Button.FontFamily.ToString(),
                                _Button.FontStyle.ToString(), _Button.FontStretch.ToString(), _Button.FontSize);
                        }
                        break;
                    #endregion
                    #region: ComboBox
                    // ComboBox keeps Max_width at 0, so its text is looked up as having no width
                    // limit.
                    case ComboBox _ComboBox:
                        Translated_text = Get_translation(values[1].ToString(), _ComboBox.Name, Max_width, _ComboBox.FontWeight.ToString(), _ComboBox.FontFamily.ToString(),
                            _ComboBox.FontStyle.ToString(), _ComboBox.FontStretch.ToString(), _ComboBox.FontSize);
                        break;
                    #endregion
                    // Any other first value gets values[1] back unchanged when it is a string, and
                    // an empty string otherwise; Get_translation is not called.
                    default:
                        if(values[1] is string)
                            Translated_text = (values[1] as string);
                        break;
                }
            } catch(Exception) { }
            return Translated_text;
        }

        /// <summary>
        /// Multi-bindings are one-way as well.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
