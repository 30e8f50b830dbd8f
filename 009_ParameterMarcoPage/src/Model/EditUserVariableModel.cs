using CustomModel;

namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// One editable row in a group. IsEnableChange starts true, while IsChoose and
    /// IsControlVariable start false. CurValue is kept as text and is separate from Param, so
    /// setting one does not update the other.
    /// </summary>
    public class EditUserVariableModel
    {
        /// <summary>
        /// Whether it can be changed
        /// </summary>
        private bool _isEnableChange = true;
        /// <summary>
        /// Check the parameter can be modified
        /// </summary>
        private bool _isChoose;
        /// <summary>
        /// Identify the parameter is control or user variable
        /// </summary>
        private bool _isControlVariable;
        /// <summary>
        /// Current value
        /// </summary>
        public string CurValue { set; get; }
        /// <summary>
        /// The value is from device
        /// </summary>
        public bool IsReadFormDevice { set; get; }
        /// <summary>
        /// Define variable struct
        /// </summary>
        public Variable Param { set; get; }
        /// <summary>
        /// Bool indicates whether this variable is allowed to change.
        /// </summary>
        public bool IsEnableChange { set { _isEnableChange = value; } get { return _isEnableChange; } }
        /// <summary>
        /// Bool indicates whether this variable is allowed to check.
        /// </summary>
        public bool IsChoose { set { _isChoose = value; } get { return _isChoose; } }
        /// <summary>
        /// Bool indicates whether this variable is a control variable or a user-define variable.
        /// </summary>
        public bool IsControlVariable { set { _isControlVariable = value; } get { return _isControlVariable; } }
    }
}
