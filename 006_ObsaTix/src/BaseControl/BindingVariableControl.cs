using System.Windows.Controls;

namespace ObsaTix.BaseControl
{
    /// <summary>
    /// A control bound to one variable of the drive; its PageView reads the value and hands it in.
    /// </summary>
    public class BindingVariableControl : UserControl
    {
        private string _variableId = string.Empty;

        public string VariableId
        {
            get { return _variableId; }
            set
            {
                _variableId = value ?? string.Empty;
                VariableIdChanged();
            }
        }

        public int Perunit { get; set; }

        public virtual void VariableIdChanged()
        {
        }

        public virtual void UpdateValue(string value)
        {
        }
    }
}
