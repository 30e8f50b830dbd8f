/*
 * Popup list of the allowed text options for one variable. UpdateValue must run first: it stores
 * the page, element and address, reads the current option through the numeric address, marks the
 * matching row and binds the rows to the grid. Clicking a row either passes an "Other[" entry to
 * the page's linker option selection or writes the chosen text to the page and reads it back, then
 * hides the window. Losing focus also hides it and reactivates the owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObsaTix.BaseControl;
using ObsaTix.View;

namespace ObsaTix.Window
{
    /// <summary>
    /// Interaction logic for FunctionCodeOptionWindow.xaml
    /// </summary>
    public partial class FunctionCodeOptionWindow  : BindingVariableWindow
    {
        #region Public Property
        /// <summary>
        /// Because Data is a struct, each options.Add copies the reused _data, so every row keeps
        /// its own Name and IsSelected.
        /// </summary>
        public struct Data
        {
            public string Name { get; set; }
            public bool IsSelected { get; set; }
        }
        #endregion

        #region Private Field
        private Data _data;
        private PageView _pageView = null;
        private UIElement _element = null;
        private string _address = null;
        #endregion

        #region Public Method
        public FunctionCodeOptionWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Event
        public override void UpdateValue(IList<string> varOptionCollection, PageView pageView, UIElement element, string address)
        {
            _pageView = pageView;
            _element = element;
            _address = address;

            // The page reads by integer address while writes below pass the address string
            // unchanged.
            string currOption = _pageView.ReadVarStr(ConvertToInt(_address));                       

            List<Data> options = new List<Data>();
            _data = new Data();
            if (varOptionCollection != null)
            {
                for (int i = 0; i < varOptionCollection.Count; i++)
                {
                    _data.Name = varOptionCollection[i];
                    // The match is exact and case-sensitive, so at most the rows whose text equals
                    // the current option are marked.
                    if (currOption.Equals(_data.Name))
                    {
                        _data.IsSelected = true;
                    }
                    else
                    {
                        _data.IsSelected = false;
                    }
                    options.Add(_data);
                }
            }

            DataGrid1.AutoGenerateColumns = false;
            DataGrid1.ItemsSource = options;  

            // Brings a reused grid back to its left edge after rebinding.
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(DataGrid1);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHorizontalOffset(0);
            }
        }

        private int ConvertToInt(string address)
        {
            //進位檢查
            if (address.Contains("0x") || address.Contains("0X"))
            {
                // A hex prefix is assumed to lead the string, so "0x1A" gives 26. Other input is
                // parsed as decimal, so "26" gives 26.
                return Convert.ToInt32(address.Substring(2), 16);
            }

            return int.Parse(_address);
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.Hide();
            if (Owner != null) Owner.Activate();
        }

        private void DataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataGrid1.SelectedItem != null)
            {
                Data selItem = (Data)DataGrid1.SelectedItem;
                string value = selItem.Name;
                if (value.Contains("Other["))
                {
                    // Entries containing "Other[" write nothing; the page handles the choice
                    // through its linker option selection.
                    if (_pageView != null) _pageView.SelectLinkerOption(_element, _address);
                }
                else
                {
                    if (_pageView != null)
                    {
                        _pageView.WriteVarStr(_address, value);
                        // Reads the variable back right after writing it.
                        _pageView.ReadVarDl(_address);
                    }
                }

                this.Hide();
            }
        }
        #endregion


        #region Private Method

        /// <summary>
        /// Searches depth first, testing each child before descending into it, and returns the
        /// first element of type T, or null if none is found.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T result = child as T;
                if (result != null)
                {
                    return result;
                }

                result = FindVisualChild<T>(child);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
        #endregion
    }
}
