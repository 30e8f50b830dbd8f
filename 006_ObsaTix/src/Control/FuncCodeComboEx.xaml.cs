/*
 * Shows a combo box of options for the variable named by VariableId, with an optional label placed
 * on one side of it, and writes the chosen option back through the enclosing PageView. When
 * FiveSegmentRelevantBit is negative, the options come from the page's option list and the chosen
 * option's text is written as the variable's new value. When it is zero or more, the options come
 * from the page's five-segment info for that position. Choosing one then replaces a single digit
 * of the current value string, counted from the right, and writes the whole string back. Loaded,
 * VariableIdChanged and UpdateValue rebuild the options, the selection and the tooltip. The _init
 * flag makes the handler skip the selection change caused by each rebinding so that it isn't
 * written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using ObsaTix.Model;
using ObsaTix.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using ObsaTix.View;

namespace ObsaTix.Control
{
    /// <summary>
    /// FuncCodeComboEx.xaml 的交互逻辑
    /// </summary>
    public partial class FuncCodeComboEx : BaseControl.BindingVariableControl, INotifyPropertyChanged
    {
        #region Variables
        private bool IsFocus;
        /// <summary>
        /// Value last passed to UpdateValue. SetBitValue edits this string and reads the value from
        /// the page only when it is empty.
        /// </summary>
        private string _funcCodeValue = string.Empty;
        #endregion

        #region Attributes

        /// <summary>
        /// Registered under the same name as the ToolTipMessage wrapper. It has no change callback,
        /// so a new message appears only when InitialTooltip runs again.
        /// </summary>
        public static readonly DependencyProperty ToolTipMsgProperty =
            DependencyProperty.Register("ToolTipMessage", typeof(string), typeof(FuncCodeComboEx), new FrameworkPropertyMetadata());

        #endregion Attributes

        #region Properties

        private TextDirection _textPosition;

        /// <summary>
        /// Setting this re-lays out the grid and shows only the label for the new side, copying the
        /// stored text and margin into it. Because of that, TextContent may be set before or after
        /// TextPosition and the text still appears.
        /// </summary>
        public TextDirection TextPosition
        {
            get { return _textPosition; }
            set
            {
                _textPosition = value;
                EnableTextControl(_textPosition);
            }
        }

        private FunCodeDirection _funCodeDisplayMode;

        /// <summary>
        /// Read only by InitialTooltip, so a change shows in the tooltip after the next load or
        /// VariableId change. The constructor sets it to Both.
        /// </summary>
        public FunCodeDirection FuncodeDisplayMode
        {
            get { return _funCodeDisplayMode; }
            set
            {
                _funCodeDisplayMode = value;
            }
        }

        private Thickness _textMargin = new Thickness(0, 0, 0, 0);

        /// <summary>
        /// Get or set the margin of the text labels
        /// </summary>
        public Thickness TextMargin
        {
            get => _textMargin;

            set
            {
                _textMargin = value;
                LabelLeft.Margin = _textMargin;
                LabelRight.Margin = _textMargin;
                LabelBottom.Margin = _textMargin;
                LabelTop.Margin = _textMargin;
            }
        }

        private string _content = string.Empty;

        /// <summary>
        /// The getter reports an empty string while TextPosition is None, but the stored text is
        /// kept and reappears when a side is chosen.
        /// </summary>
        public string TextContent
        {
            get
            {
                if (TextPosition == TextDirection.None) return "";
                else return _content;
            }
            set
            {
                _content = value;
                // Only the label for the current side is updated; the other labels receive the
                // text when EnableTextControl runs for their side.
                switch (_textPosition)
                {
                    case TextDirection.Left:
                        LabelLeft.Content = value;
                        break;

                    case TextDirection.Top:
                        LabelTop.Content = value;
                        break;

                    case TextDirection.Right:
                        LabelRight.Content = value;
                        break;

                    case TextDirection.Bottom:
                        LabelBottom.Content = value;
                        break;

                    default:
                        break;
                }
            }
        }

        public double ComboBoxHeight
        {
            get => VariableComboBox.Height;

            set
            {
                VariableComboBox.Height = value;
            }
        }

        public double ComboBoxWidth
        {
            get => VariableComboBox.Width;

            set
            {
                VariableComboBox.Width = value;
            }
        }

        /// <summary>
        /// Collapses the grid rows and columns that hold no text and shows the one for the given text position.
        /// </summary>
        /// <param name="textDirection"></param>
        private void EnableGridLength(TextDirection textDirection)
        {
            // Row and column 1 are never changed here; every other row and column is shrunk to
            // zero before the one for the text side is reopened.
            int rowCount = GridRow.RowDefinitions.Count;
            int colCount = GridCol.ColumnDefinitions.Count;

            // unused Grid reset
            for (int i = 0; i < rowCount; i++) if (i != 1) GridRow.RowDefinitions[i].Height = new GridLength(0);
            for (int i = 0; i < colCount; i++) if (i != 1) GridCol.ColumnDefinitions[i].Width = new GridLength(0);

            // GridVisibility
            switch(textDirection)
            {
                // A side is reopened only when the grid has exactly three columns or rows;
                // otherwise it stays at zero size.
                case TextDirection.Left: if(colCount == 3) GridCol.ColumnDefinitions[0].Width = GridLength.Auto; break;
                case TextDirection.Right: if (colCount == 3) GridCol.ColumnDefinitions[2].Width = GridLength.Auto; break;
                case TextDirection.Top: if (rowCount == 3) GridRow.RowDefinitions[0].Height = GridLength.Auto; break;
                case TextDirection.Bottom: if (rowCount == 3) GridRow.RowDefinitions[2].Height = GridLength.Auto; break;
                default: break;
            }
        }

        /// <summary>
        /// Hides every label except the one for the given side and copies the stored margin and
        /// text into that label. With None, all four labels are hidden.
        /// </summary>
        private void EnableTextControl(TextDirection textDirection)
        {
            EnableGridLength(textDirection);
            if (textDirection == TextDirection.None)
            {
                LabelLeft.Visibility = Visibility.Hidden;
                LabelRight.Visibility = Visibility.Hidden;
                LabelTop.Visibility = Visibility.Hidden;
                LabelBottom.Visibility = Visibility.Hidden;
            }
            else if (textDirection == TextDirection.Left)
            {
                LabelLeft.Visibility = Visibility.Visible;
                LabelLeft.Margin = _textMargin;
                LabelTop.Visibility = Visibility.Hidden;
                LabelRight.Visibility = Visibility.Hidden;
                LabelBottom.Visibility = Visibility.Hidden;
                LabelLeft.Content = _content;
            }
            else if (textDirection == TextDirection.Right)
            {
                LabelRight.Visibility = Visibility.Visible;
                LabelRight.Margin = _textMargin;
                LabelLeft.Visibility = Visibility.Hidden;
                LabelTop.Visibility = Visibility.Hidden;
                LabelBottom.Visibility = Visibility.Hidden;
                LabelRight.Content = _content;
            }
            else if (textDirection == TextDirection.Top)
            {
                LabelTop.Visibility = Visibility.Visible;
                LabelTop.Margin = _textMargin;
                LabelLeft.Visibility = Visibility.Hidden;
                LabelRight.Visibility = Visibility.Hidden;
                LabelBottom.Visibility = Visibility.Hidden;
                LabelTop.Content = _content;
            }
            else if (textDirection == TextDirection.Bottom)
            {
                LabelBottom.Visibility = Visibility.Visible;
                LabelBottom.Margin = _textMargin;
                LabelTop.Visibility = Visibility.Hidden;
                LabelRight.Visibility = Visibility.Hidden;
                LabelLeft.Visibility = Visibility.Hidden;
                LabelBottom.Content = _content;
            }
        }
        #endregion

        /// <summary>
        /// The getter creates an empty dictionary when none is set, so callers never see null. Keys
        /// are option positions, starting at 0. Adding entries to the existing dictionary raises no
        /// notification; the combo box refreshes only when ItemsSource is set again.
        /// </summary>
        public Dictionary<int, string> ComboBoxDataDic
        {
            get
            {
                if (_comboBoxDataDic == null)
                {
                    _comboBoxDataDic = new Dictionary<int, string>();
                }
                return this._comboBoxDataDic;
            }
            set
            {
                this._comboBoxDataDic = value;
                RaisePropertyChanged("ComboBoxDataDic");
            }
        }

        private Dictionary<int, string> _comboBoxDataDic;

        private int _index;

        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
                RaisePropertyChanged("Index");
            }
        }

        public string ToolTipMessage
        {
            get { return (string)GetValue(ToolTipMsgProperty); }
            set { SetValue(ToolTipMsgProperty, value); }
        }

        public FuncCodeComboEx()
        {
            InitializeComponent();
            // Lets the variable's tooltip show while the control is disabled.
            ToolTipService.SetShowOnDisabled(this, true);
            _funCodeDisplayMode = FunCodeDirection.Both;
        }

        /// <summary>
        /// The page is found by walking visual parents, so the options and tooltip can only be
        /// filled once the control is in the visual tree.
        /// </summary>
        private void GetVariableId_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (FiveSegmentRelevantBit < 0) GetVariableList();
            else GetFiveSegmentVariableList();

            InitialTooltip();
        }

        public override void VariableIdChanged()
        {
            InitialTooltip();
        }

        /// <summary>
        /// Builds the tooltip from the variable's ID and/or Comment, as FuncodeDisplayMode selects,
        /// followed by ToolTipMessage. Nothing happens outside a PageView, and any exception is
        /// swallowed.
        /// </summary>
        private void InitialTooltip()
        {
            // With neither a variable nor a message there is nothing to show, and the existing
            // tooltip is left as it is.
            if (string.IsNullOrEmpty(VariableId) && string.IsNullOrEmpty(ToolTipMessage))
            {
                return;
            }

            try
            {
                PageView page = Helper.FindVisualParent<PageView>(this);
                if (page != null)
                {
                    StringBuilder sb = new StringBuilder();
                    if (!string.IsNullOrEmpty(VariableId))
                    {
                        VarObj varObj = page.GetVarObj(VariableId);
                        if (varObj != null)
                        {
                            // With Both, the ID and Comment go on separate lines; with None, the
                            // variable adds nothing.
                            switch (_funCodeDisplayMode)
                            {
                                case FunCodeDirection.None:
                                  break;
                                case FunCodeDirection.FunCode:
                                    sb.Append(varObj.ID);
                                    break;

                                case FunCodeDirection.Title:
                                    sb.Append(varObj.Comment);
                                    break;

                                case FunCodeDirection.Both:
                                    sb.Append(varObj.ID);
                                    sb.Append(Environment.NewLine);
                                    sb.Append(varObj.Comment);
                                    break;

                                default:
                                    break;
                            }
                        }
                    }

                    // The message always starts on a new line, so when nothing came from the
                    // variable the text begins with a line break.
                    if (!string.IsNullOrEmpty(this.ToolTipMessage))
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append(this.ToolTipMessage);
                    }
                    // An empty result leaves the previous tooltip in place.
                    if (sb.Length > 0)
                    {
                        this.ToolTip = sb.ToString();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the combo box from the page's option list for VariableId and selects the option
        /// equal to the variable's current text. For example, options "Off", "On" with current text
        /// "On" give {0: Off, 1: On} and select 1. If the current text matches no option, 0 is
        /// selected.
        /// </summary>
        private void GetVariableList()
        {
            IList<string> listVariable = new List<string>();

            string strCurrSelectionItem = "";

            PageView page = Helper.FindVisualParent<PageView>(this);
            if (page != null)
            {
                listVariable = page.GetVariableOptionCollection(VariableId);

                if (listVariable == null) return;
                strCurrSelectionItem = page.GetVarStr(VariableId);

                // If the option matching the current text is already selected, nothing needs
                // rebuilding, and returning here also avoids a selection event.
                for (int i = 0; i < listVariable.Count; i++)
                {
                    if (listVariable[i].Equals(strCurrSelectionItem) && VariableComboBox.SelectedIndex == i)
                    {
                        return;
                    }
                }
            }

            int indexKey = 0;
            // Keys are list positions, so duplicate option texts can't clash. With duplicates,
            // indexKey ends on the last one that matches.
            if (listVariable != null && listVariable.Count > 0)
            {
                ComboBoxDataDic = new Dictionary<int, string>();

                for (int i = 0; i < listVariable.Count; i++)
                {

                    if (listVariable[i].Equals(strCurrSelectionItem))
                    {

                        ComboBoxDataDic.Add(i, strCurrSelectionItem);
                        indexKey = i;
                    }
                    else
                    {
                        ComboBoxDataDic.Add(i, listVariable[i]);
                    }
                }
            }

            // The getter never returns null, so this block runs even when no options were found.
            // In that case it rebinds the current dictionary, or an empty one.
            if (ComboBoxDataDic != null)
            {
                // Clearing ItemsSource and setting SelectedIndex raise a selection change; _init
                // makes the handler skip it so that loading doesn't write the value back.
                _init = true;
                VariableComboBox.ItemsSource = null;
                VariableComboBox.ItemsSource = ComboBoxDataDic;
                VariableComboBox.SelectedIndex = indexKey;
            }
        }

        /// <summary>
        /// True from a rebinding until the next selection change that adds an item, which the
        /// handler consumes by resetting the flag.
        /// </summary>
        private bool _init;
        private void VariableComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that only remove items, such as clearing ItemsSource, are ignored before the
            // _init check, so they don't consume the flag.
            if (e.AddedItems.Count <= 0) return;

            if (_init)
            {
                _init = !_init;
                return;
            }

            if (FiveSegmentRelevantBit >= 0)
            {
                // In five-segment mode each option's text must begin with a decimal number
                // followed by '[', such as "2[...]". That number becomes the new digit at
                // FiveSegmentRelevantBit.
                KeyValuePair<int, string> varValue = (KeyValuePair<int, string>)VariableComboBox.SelectedItem;
                string value = varValue.Value;
                int bracket = value.IndexOf('[');
                SetBitValue(int.Parse(value.Substring(0, bracket)), FiveSegmentRelevantBit);
                return;
            }
            string strItem = null;
            if (VariableComboBox.SelectedItem != null)
            {
                strItem = VariableComboBox.SelectedItem.ToString();
            }
            if (strItem != null)
            {
                // SelectedItem is a KeyValuePair<int, string>, whose text reads "[key, value]".
                // Splitting at the first comma and dropping the space that follows it and the
                // trailing "]" gives the value, commas included. For example, "[2, Off]" gives "Off".
                string[] keyValue = strItem.Split(new[] { ',' }, 2);
                string realValue = keyValue[1].Substring(1, keyValue[1].Length - 2);

                var page = Helper.FindVisualParent<PageView>(this);
                if (page != null)
                {
                    // The value written is the option text itself; the dictionary key is not used.
                    page.WriteVarStr(VariableId, realValue);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local keeps the null check and the call on the same delegate
        /// even if a subscriber is removed in between.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called with the variable's new value. In plain mode the list is rebuilt, and that
        /// selects the matching text. In five-segment mode the options are rebuilt, and the option
        /// whose leading number equals the digit at FiveSegmentRelevantBit is selected. Exceptions
        /// are swallowed.
        /// </summary>
        public override void UpdateValue(string value)
        {
            try
            {
                // Stored first so that a selection change raised below edits this new value rather
                // than an older one.
                _funcCodeValue = value;

                if (FiveSegmentRelevantBit < 0)
                {
                    GetVariableList();
                }
                else
                {
                    GetFiveSegmentVariableList();

                    // For example, value "1203" with bit 0 gives digit 3, and FindIndex then picks
                    // the option whose text starts with "3[".
                    int currentValue = GetBitValue(value, FiveSegmentRelevantBit);
                    int selectedIndex = FindIndex(currentValue.ToString());

                    // With no current selection, the index is set unconditionally. Otherwise it is
                    // set only when it differs, to avoid a redundant selection event.
                    if (VariableComboBox.SelectedItem == null)
                    {
                        VariableComboBox.SelectedIndex = selectedIndex;
                        return;
                    }

                    // This change is not covered by _init when the options were unchanged.
                    // SetBitValue then rebuilds the value and writes only if the result differs
                    // from the current string.
                    if (VariableComboBox.SelectedIndex != selectedIndex)
                    {
                        VariableComboBox.SelectedIndex = selectedIndex;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the key of the first option whose text before '[' equals the given value, or 0
        /// when none matches. Each option's text must contain '['.
        /// </summary>
        private int FindIndex(string value)
        {
            foreach (KeyValuePair<int, string> keyValuePair in ComboBoxDataDic)
            {
                var text = keyValuePair.Value;
                if (text.Substring(0, text.IndexOf('[')) == value)
                    return keyValuePair.Key;
            }

            return 0;
        }

        private void VariableComboBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = true;
        }

        private void VariableComboBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = false;
        }

        /// <summary>
        /// Position of the digit this control edits, counted from the right and starting at 0.
        /// Negative, the default, selects plain mode.
        /// </summary>
        private int _relevantBit = -1;
        public int FiveSegmentRelevantBit
        {
            get { return _relevantBit; }
            set
            {
                _relevantBit = value;
            }
        }

        /// <summary>
        /// Controls how the value string is read as digits. When true, each character is one
        /// decimal or hex digit. When false, a "0x" value is converted to binary and any other
        /// value is used as a string of binary digits.
        /// </summary>
        private bool _isFiveSetmentMode = false;
        public bool IsFiveSetmentMode
        {
            get { return _isFiveSetmentMode; }
            set
            {
                _isFiveSetmentMode = value;
            }
        }

        /// <summary>
        /// Takes the options for FiveSegmentRelevantBit from the page's five-segment info and
        /// rebinds the combo box with selection 0; UpdateValue then picks the real index. It
        /// returns without changes when there is no info or the position is past the end of the
        /// collection.
        /// </summary>
        private void GetFiveSegmentVariableList()
        {
            var fivesegment = UpdateFiveSegmentInfo();
            if (fivesegment == null) return;
            IList<FiveSegmentVarObj> list = fivesegment.Collection;

            if (FiveSegmentRelevantBit >= list.Count) return;

            IList<string> listVariable = list[FiveSegmentRelevantBit].Value;
            int indexKey = 0;

            if (listVariable != null && listVariable.Count > 0)
            {
                // The new list is compared index by index with the current dictionary. When every
                // entry matches, the combo box keeps its binding and selection.
                bool bSameData = true;
                for (int i = 0; i < listVariable.Count; i++)
                {
                    if (ComboBoxDataDic == null || !(ComboBoxDataDic.ContainsKey(i) && ComboBoxDataDic[i] == listVariable[i]))
                    {
                        bSameData = false;
                    }
                }
                if (bSameData) return;

                var options = new Dictionary<int, string>();

                for (int i = 0; i < listVariable.Count; i++) options.Add(i, listVariable[i]);

                this.ComboBoxDataDic = options;
            }

            // Reached with a null or empty list too; the current dictionary, or an empty one from
            // the getter, is then rebound.
            if (ComboBoxDataDic != null)
            {
                _init = true;
                VariableComboBox.ItemsSource = null;
                VariableComboBox.ItemsSource = ComboBoxDataDic;
                VariableComboBox.SelectedIndex = indexKey;
            }
        }

        /// <summary>
        /// Returns null outside a PageView or when VariableId is empty.
        /// </summary>
        private CFiveSegmentInfo UpdateFiveSegmentInfo()
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                if (string.IsNullOrEmpty(VariableId)) return null;
                return pageView.GetFiveSegmentInfo(VariableId);
            }
            return null;
        }

        /// <summary>
        /// Replaces the digit at position bit, counted from the right, with value and writes the
        /// new string only when it differs from the current one. Positions beyond the existing
        /// digits are padded with zeros. value is expected to be a single digit of the base in use;
        /// larger values insert more than one character. Exceptions are printed to the console.
        /// </summary>
        private void SetBitValue(int value, int bit = -1)
        {
            var page = Helper.FindVisualParent<PageView>(this);
            if (page == null) return;
            try
            {
                bool hexflag = false;
                string newVarValue = "";
                string sCurVarValue = _funcCodeValue;
                // Used when UpdateValue has not supplied a value yet; outside a page this gives an
                // empty string. For example, "" with bit 2 and value 4 becomes "400" through the
                // padding loop.
                if (String.IsNullOrEmpty(sCurVarValue))
                {
                    sCurVarValue = ReadFivesegmentValue(VariableId);
                }

                // The default bit of -1 matches no position, so this branch requires an explicit
                // bit.
                if (IsFiveSetmentMode && bit != -1)
                {
                    if (sCurVarValue.Contains("0x"))
                    {
                        hexflag = true;
                    }
                    if (hexflag)
                    {
                        int index = 0;
                        // Walks the hex digits from the right, stopping before "0x", and builds
                        // the result in reverse. For example, "0x12", bit 0, value 5 builds "51",
                        // which is reversed to "15" and written as "0x15".
                        for (int i = sCurVarValue.Length - 1; i >= 2; i--)
                        {
                            if (index == bit)
                            {
                                newVarValue += Convert.ToString(value, 16);
                            }
                            else
                            {
                                newVarValue += sCurVarValue[i].ToString();
                            }
                            index = index + 1;
                        }
                        int padding = 0;
                        // The highest existing digit position is Length - 3. For "0x12" with bit 3
                        // and value 7, this adds "0" and then "7", giving "2107", which reverses
                        // to "0x7012".
                        while (sCurVarValue.Length - 3 + padding < bit)
                        {
                            padding = padding + 1;

                            if (sCurVarValue.Length - 3 + padding == bit)
                            {
                                newVarValue += Convert.ToString(value, 16);
                            }
                            else
                            {
                                newVarValue += "0";
                            }
                        }
                        // The string was built from the lowest digit up, so it is reversed. Hex
                        // digits come out lowercase, so an uppercase value compares as different
                        // even when no digit changed.
                        newVarValue = new string(newVarValue.Reverse().ToArray());
                        newVarValue = "0x" + newVarValue;
                        if (sCurVarValue != newVarValue)
                        {
                            WriteVarStr(VariableId, newVarValue);
                            ReadVar(VariableId);
                        }
                    }
                    else
                    {
                        // Same scheme over every character of a decimal string. For example,
                        // "120", bit 1, value 7 gives "170".
                        int index = 0;
                        for (int i = sCurVarValue.Length - 1; i >= 0; i--)
                        {
                            if (index == bit)
                            {
                                newVarValue += Convert.ToString(value, 10);
                            }
                            else
                            {
                                newVarValue += sCurVarValue[i].ToString();
                            }
                            index = index + 1;
                        }
                        int padding = 0;
                        while (sCurVarValue.Length - 1 + padding < bit)
                        {
                            padding = padding + 1;
                            if (sCurVarValue.Length - 1 + padding == bit)
                            {
                                newVarValue += value.ToString();
                            }
                            else
                            {
                                newVarValue += "0";
                            }
                        }

                        newVarValue = new string(newVarValue.Reverse().ToArray());
                        if (sCurVarValue != newVarValue)
                        {
                            WriteVarStr(VariableId, newVarValue);
                            ReadVar(VariableId);
                        }
                    }
                }
                else
                {
                    if (sCurVarValue.Contains("0x"))
                    {
                        // The binary string is padded to at least the number of hex digits, or to
                        // bit + 1 if that is longer. For example, "0x5" with bit 2 becomes "101".
                        int len = sCurVarValue.Length;
                        len = len - 2;
                        if (len <= bit) len = bit + 1;
                        sCurVarValue = Convert.ToString(Convert.ToInt32(sCurVarValue, 16), 2);
                        hexflag = true;
                        sCurVarValue = sCurVarValue.PadLeft(len, '0');
                    }
                    // The bit is replaced in binary form; "101" with bit 2 and value 0 gives
                    // "001", which is written as "0x1".
                    int index = 0;
                    for (int i = sCurVarValue.Length - 1; i >= 0; i--)
                    {
                        if (index == bit)
                        {
                            newVarValue += value.ToString();
                        }
                        else
                        {
                            newVarValue += sCurVarValue[i].ToString();
                        }
                        index = index + 1;
                    }
                    int padding = 0;
                    while (sCurVarValue.Length - 1 + padding < bit)
                    {
                        padding = padding + 1;
                        if (sCurVarValue.Length - 1 + padding == bit)
                        {
                            newVarValue += value.ToString();
                        }
                        else
                        {
                            newVarValue += "0";
                        }

                    }

                    newVarValue = new string(newVarValue.Reverse().ToArray());

                    // For hex input, the comparison is made on the binary strings, before
                    // converting back to hex.
                    if (sCurVarValue != newVarValue)
                    {
                        if (hexflag)
                        {
                            newVarValue = "0x" + Convert.ToString(Convert.ToInt32(newVarValue, 2), 16);
                        }
                        WriteVarStr(VariableId, newVarValue);
                        ReadVar(VariableId);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}", e.Message);
            }
        }

        /// <summary>
        /// Reads the digit at position bit, counted from the right, using the same digit rules as
        /// SetBitValue. It returns 0 when the position is outside the string or parsing fails.
        /// </summary>
        private int GetBitValue(string varValue, int bit = -1)
        {
            try
            {
                int strlen, pos;
                if (IsFiveSetmentMode)
                {
                    strlen = varValue.Length;
                    if (varValue.Contains("0x"))
                    {
                        // For example, "0x1A2" with bit 1 reads 'A', which is 10. A position that
                        // reaches into the "0x" prefix fails to parse and yields 0 through the
                        // catch.
                        pos = strlen - bit - 1;
                        if (pos >= 0 && pos < strlen)
                        {
                            return Convert.ToInt32(varValue[pos].ToString(), 16);
                        }

                        return 0;
                    }
                    strlen = varValue.Length;
                    pos = strlen - bit - 1;
                    if (pos >= 0 && pos < strlen)
                    {
                        // Subtracting 48, the code of '0', turns a decimal digit character into
                        // its value.
                        return varValue[pos] - 48;
                    }
                    return 0;
                }
                else
                {
                    int len = varValue.Length;
                    if (varValue.Contains("0x"))
                    {
                        // The binary form drops leading zeros, so a higher bit past the highest
                        // set bit yields 0.
                        varValue = Convert.ToString(Convert.ToInt32(varValue, 16), 2);
                        len = varValue.Length;
                    }
                    pos = len - bit - 1;
                    if (pos >= 0 && pos < len)
                    {
                        return varValue[pos] - 48;
                    }
                    return 0;
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Returns an empty string outside a PageView.
        /// </summary>
        public string ReadFivesegmentValue(String address)
        {
            PageView pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                return pageView.ReadFivesegmentValue(address);
            }
            return string.Empty;
        }

        /// <summary>
        /// Does nothing outside a PageView.
        /// </summary>
        private void WriteVarStr(String address, String strValue)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                pageView.WriteVarStr(address, strValue);
            }
        }

        /// <summary>
        /// Asks the page to read the variable again after a write, through ReadVarDl. It does
        /// nothing outside a PageView.
        /// </summary>
        private void ReadVar(String address)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                pageView.ReadVarDl(address);
            }
        }
    }
}
