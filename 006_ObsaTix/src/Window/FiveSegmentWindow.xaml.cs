/*
 * Dialog that edits a variable value built digit by digit from one combo box per DataGrid row.
 * InitialData reads the current value for Address through the owning ButtonFiveSegment and shows
 * it, so Address must be set first. Each combo box change rebuilds Value from every row and shows
 * it in CurrentValueTextBox. OK and Cancel only set DialogResult, leaving the caller to read
 * Value. UpdateDataContext binds a lazily created, reused model, and UpdateLanguage translates the
 * labels through the PageView that contains the button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObsaTix.BaseControl;
using ObsaTix.Control;
using ObsaTix.Model;
using ObsaTix.ViewModel;
using ObsaTix.View;
using ObsaTix.Utility;

namespace ObsaTix.Window
{
    /// <summary>
    /// Interaction logic for FiveSegmentWindow.xaml
    /// </summary>
    public partial class FiveSegmentWindow
    {
        #region Private Field
        /// <summary>
        /// Created on the first UpdateDataContext call and reused afterwards, so later calls
        /// refresh the same model instead of replacing it.
        /// </summary>
        private FiveSegmentModel _fiveSegmentModel = null;
        private ButtonFiveSegment _buttonFiveSegment;
        /// <summary>
        /// Must be set before InitialData, since the read of the current value uses it.
        /// </summary>
        private string _address;
        private string _value;
        #endregion

        #region Constructor
        public FiveSegmentWindow(ButtonFiveSegment buttonFiveSegment)
        {
            InitializeComponent();
            _buttonFiveSegment = buttonFiveSegment;
        }
        #endregion

        #region Public Property
        public string Value
        {
            get
            {
            	return _value;
            }
            set
            {
            	_value = value;
            }
        }

        public string Address
        {
            get
            {
            	return _address;
            }
            set
            {
            	_address = value;
            }
        }
        #endregion

        #region Private Method
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores combo box changes while no DataGrid row is selected. Value must already be
            // non-null here, which InitialData ensures.
            if (VarListdg.SelectedIndex == -1) return;
            UpdateCurrValue(Value);
        }

        private void UpdateCurrValue(string value)
        {
            // The output format follows the current Value: a lowercase "0x" prefix switches to
            // hex, otherwise digits are joined as decimal text.
            bool isHex = false;
            if (value.Contains("0x"))
            {
                isHex = true;
            }

            string currValue = string.Empty;
            for (int i = 0; i < VarListdg.Items.Count; i++)
            {
                // The second column is fetched for every row but is the same column each time. A
                // row whose cell content is not generated is skipped and adds no digit.
                DataGridTemplateColumn dc = VarListdg.Columns[1] as DataGridTemplateColumn;                
                if (dc != null)
                {
                    FrameworkElement el = dc.GetCellContent(VarListdg.Items[i]);
                    if (el != null)
                    {
                        // FindName searches the template instance that belongs to this row's cell,
                        // so each row yields its own combo box.
                        ComboBox cbValue = dc.CellTemplate.FindName("cbValue", el) as ComboBox;
                        if (cbValue != null)
                        {
                            string item = (string)cbValue.SelectedItem;
                            if (isHex)
                            {
                                // 需區分是否有選擇下拉框
                                if (cbValue.SelectedIndex >= 0)
                                {
                                    // Items carry their digit before a '[' and the text from the
                                    // bracket on is dropped. In hex mode, for example, "12[...]"
                                    // becomes 12, formatted as "C".
                                    string numstr = item.Substring(0, item.IndexOf('['));
                                    currValue += string.Format("{0:X1}", int.Parse(numstr));
                                }
                                else
                                {
                                    // A row with nothing chosen counts as digit 0, so positions
                                    // keep their place.
                                    currValue += "0";
                                }
                            }
                            else
                            {
                                currValue += cbValue.SelectedIndex >= 0 ? item.Substring(0, item.IndexOf('[')) : "0";
                            }
                        }
                    }
                }
            }

            // Row 0 holds the lowest digit, so the string is reversed. For example, hex rows
            // choosing 1, 2, 0, 0 give "1200", which reverses to "0021" and is 0x21 = 33, shown as
            // "0x0021". In decimal mode, rows choosing "1" and "2" give "21".
            currValue = new string(currValue.Reverse().ToArray());
            if (isHex)
            {
                int intVal = Convert.ToInt32(currValue, 16);
                Value = string.Format("0x{0:x4}", intVal);
            }
            else
            {
                Value = currValue;
            }

            CurrentValueTextBox.Text = Value;
        }
        #endregion
        #region Public Method
        public void UpdateDataContext(CFiveSegmentInfo cFiveSegmentInfo)
        {
            if (_fiveSegmentModel == null)
            {
                _fiveSegmentModel = new FiveSegmentModel();
            }

            // Each call refreshes the model from the given info, then reassigns DataContext so the
            // bindings point at it.
            _fiveSegmentModel.UpdateViewModel(cFiveSegmentInfo);
            DataContext = _fiveSegmentModel;
        }

        public void InitialData()
        {
            if (_buttonFiveSegment != null)
            {
                VarObj varInfo = _buttonFiveSegment.GetVarInfo();
                if (varInfo != null)
                {
                    ParameterNameTextBox.Text = varInfo.ID;
                    CommentTextBox.Text = varInfo.Comment;
                }

                // The current value comes from the button rather than the bound model, and it also
                // sets the hex-or-decimal mode that UpdateCurrValue uses later.
                string value = _buttonFiveSegment.ReadFivesegmentValue(Address);
                Value = value;
                CurrentValueTextBox.Text = value;
            }
        }

        public void UpdateLanguage()
        {
            // If the button is not inside a PageView, nothing is translated. Labels are translated
            // in place, so each further call translates text that is already translated.
            PageView parentView = ObsaTix.Utility.Helper.FindVisualParent<PageView>(_buttonFiveSegment);            
            if (parentView != null)
            {
                // Translate the window title
                Title = parentView.Translate(Title);

                #region Translate Page Labels
                ParameterName.Content = parentView.Translate(ParameterName.Content as string);
                Comment.Content = parentView.Translate(Comment.Content as string);
                HeaderFirstName.Header = parentView.Translate(HeaderFirstName.Header as string);
                HeaderSecondName.Header = parentView.Translate(HeaderSecondName.Header as string);
                CurrentValue.Content = parentView.Translate(CurrentValue.Content as string);
                OK.Content = parentView.Translate(OK.Content as string);
                Cancel.Content = parentView.Translate(Cancel.Content as string);

                #endregion
            }
        }
        #endregion
    }
}
