/*
 * Shows one digit, one bit or the whole of a variable as a check box, and writes the user's click
 * back to that variable. UpdateValue takes the variable's value text and checks the box when the
 * chosen part is nonzero. OnClick passes 1 or 0 to SetBitValue, which rebuilds the value text with
 * that part replaced, writes it and asks for a fresh read. Every read, write and variable lookup
 * goes through the nearest PageView ancestor, so the control does nothing useful outside one.
 * FiveSegmentRelevantBit and IsFiveSetmentMode together choose whether the text is handled as a
 * whole number, as decimal or hex digits, or as register bits.
 */
using ObsaTix.BaseControl;
using ObsaTix.Utility;
using ObsaTix.View;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObsaTix.Control
{
    /// <summary>
    /// CheckBoxEx.xaml 的交互逻辑
    /// </summary>
    public partial class CheckBoxEx : BindingVariableControl
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CheckBoxEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Index of the part of the value this box stands for, counted from the rightmost digit or
        /// bit starting at 0; -1 means the box reflects the whole value.
        /// </summary>
        public int FiveSegmentRelevantBit
        {
            get { return _relevantBit; }
            set { _relevantBit = value; }
        }

        /// <summary>
        /// When true, the index picks a whole decimal or hex digit of the value text; when false,
        /// it picks a binary bit of the register value.
        /// </summary>
        public bool IsFiveSetmentMode
        {
            get { return _isFiveSetmentMode; }
            set { _isFiveSetmentMode = value; }
        }
        /// <summary>
        /// -1 until set, so a new box treats the value as one whole number.
        /// </summary>
        private int _relevantBit = -1;
        private bool _isFiveSetmentMode = false;
       
        /// <summary>
        /// 当变量ID更改时的处理函数
        /// </summary>
        public override void VariableIdChanged()
        {
            // The tooltip shows the variable's ID and comment, so it is rebuilt whenever the bound
            // variable changes.
            InitialTooltip();
        }
        /// <summary>
        /// 更新checkbox控件表示的值
        /// </summary>
        /// <param name="value"></param>
        public override void UpdateValue(string value)
        {
            bool bIsChecked = false;

            try
            {
                // With no variable bound there is nothing to show, so the box keeps its current
                // state.
                if (string.IsNullOrEmpty(VariableId))
                {
                    return;
                }
                if (_relevantBit == -1)
                {
                    // Whole-value mode parses the text as a decimal integer: "0" unchecks and "3"
                    // checks. Text that doesn't parse, such as a hex string, throws and is caught
                    // below, leaving the box as it was.
                    bIsChecked = Convert.ToInt32(value) != 0;
                    CheckBoxEx_.IsChecked = bIsChecked;


                }
                else
                {
                    // FiveSegmentRelevantBit reads _relevantBit, so this branch
                    // always has a bit index other than -1.
                    int iBitVal = GetBitValue(value, FiveSegmentRelevantBit);
                    // GetBitValue returns the digit itself, not just 0 or 1, so any nonzero digit
                    // checks the box: hex "0x1A3" with bit 1 gives 10 and checks it.
                    bIsChecked = iBitVal != 0;
                    CheckBoxEx_.IsChecked = bIsChecked;
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; the check state is left unchanged.
                Console.WriteLine("UpdateValue::UpdateValue:{0}", ex.Message);
            }


        }

        /// <summary>
        /// 读取地址为address的寄存器的值,返回结果为十进制的字符串的形式
        /// </summary>
        /// <param name="address">要读取的变量地址</param>
        /// <returns>当前变量的值</returns>
        public string ReadFivesegmentValue(string address)
        {
            // Returns an empty string when the control is not inside a PageView.
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                return pageView.ReadFivesegmentValue(address);
            }

            return string.Empty;
        }

        /// <summary>
        /// 初始化控件的Tooltip
        /// </summary>
        private void InitialTooltip()
        {
            if (string.IsNullOrEmpty(VariableId))
            {
                return;
            }

            // Any failure while looking up the variable is swallowed, leaving the tooltip as it
            // was.
            try
            {
                // Variable details come from the enclosing PageView; outside one, no tooltip is
                // set.
                var pageView = Helper.FindVisualParent<PageView>(this);

                if (pageView != null)
                {
                    string strMessage = string.Empty;

                    if (!string.IsNullOrEmpty(this.VariableId))
                    {
                        var varObj = pageView.GetVarObj(this.VariableId);
                        if (varObj != null)
                        {
                            // The tooltip text is the variable ID, a line break, then its comment.
                            strMessage += varObj.ID + Environment.NewLine + varObj.Comment;
                        }

                    }

                    // An unknown variable leaves any earlier tooltip in place.
                    if (!string.IsNullOrEmpty(strMessage))
                    {
                        this.ToolTip = strMessage;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取十六进制值中的bit位数的值
        /// </summary>
        /// <param name="varValue">十六进制的变量值:92</param>
        /// <param name="bit">bit位置</param>
        /// <returns>bit 位的值</returns>
        private int GetBitValue(string varValue, int bit = -1)
        {
            try
            {
                // Five-segment mode reads one character of the text, counted from the right:
                // decimal "120" with bit 1 is at position 3-1-1 = 1 and gives 2.
                if (IsFiveSetmentMode && bit != -1)
                {
                    int length = varValue.Length;
                    if (varValue.Contains("0x"))
                    {//十六进制
                        // The "0x" prefix counts in the length, so positions are still measured
                        // from the right end: "0x1A3" with bit 1 gives position 3, the character
                        // 'A', read as hex 10.
                        int pos = length - bit - 1;
                        if (pos >= 0 && pos < length)
                        {

                            char sigNum = varValue[pos];
                            return Convert.ToInt32(sigNum.ToString(), 16);
                        }

                    }
                    else
                    {
                        //十进制
                        length = varValue.Length;
                        var pos = length - bit - 1;
                        if (pos >= 0 && pos < length)
                        {
                            return varValue[pos] - 48;
                        }
                    }
                }
                //实际寄存器值
                else
                {
                    int length = varValue.Length;
                    if (varValue.Contains("0x"))
                    {//十六进制转2进制
                        // Hex text is turned into a binary string, so the index then selects a
                        // single bit: "0x5" becomes "101", and bit 2 is position 0, which is 1.
                        varValue = Convert.ToString(Convert.ToInt32(varValue, 16), 2);
                        length = varValue.Length;
                    }
                    var pos = length - bit - 1;
                    if (pos >= 0 && pos < length)
                    {
                        // Text without "0x" is indexed as it stands, one character per position;
                        // subtracting 48, the code of '0', turns the character into its digit
                        // value.
                        return varValue[pos] - 48;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Indexes past either end, and any parse failure, give 0.
            return 0;
        }

        /// <summary>
        /// 修改变量对应的寄存器的值
        /// </summary>
        /// <param name="value">设置的值</param>
        /// <param name="bit">索引位置</param>
        public void SetBitValue(int value, int bit = -1)
        {
            // A caller passing -1 falls back to the box's configured index.
            if (bit == -1)
            {
                bit = FiveSegmentRelevantBit;
            }
            // With no bit at all, the box switches the whole value.
            if (bit == -1)
            {
                WriteVarStr(VariableId, value.ToString());
                ReadVar(VariableId);
                return;
            }
            
            try
            {
                bool isNum = false;

                string strTempValue = "";
                // The current value text is fetched from the PageView rather than taken from the
                // last UpdateValue call, and is fetched a second time if the first read comes back
                // empty.
                string OldStrValue = ReadFivesegmentValue(VariableId);
                if (string.IsNullOrEmpty(OldStrValue))
                {
                    OldStrValue = ReadFivesegmentValue(VariableId);
                }
                if (IsFiveSetmentMode)
                {
                    if (OldStrValue.Contains("0x"))
                    {
                        isNum = true;
                    }
                    if (isNum)
                    {//十六进制

                        int Index = 0;
                        
                        // Digits are walked right to left, stopping before the "0x" prefix, so
                        // strTempValue is built reversed with the digit at index bit replaced by
                        // value in hex: "0x1A3", bit 1, value 0 builds "301", which reverses to
                        // "103" and is written as "0x103".
                        for (int k = OldStrValue.Length - 1; k >= 2; k--)
                        {
                            if (Index == bit)
                            {
                                strTempValue += Convert.ToString(value, 16);
                            }
                            else
                            {
                                strTempValue += OldStrValue[k];
                            }
                            
                            Index++;
                        }

                        int i = 0;
                        // If the bit lies beyond the existing digits (the length less the "0x"
                        // prefix), zeros are added and the new value goes at the bit index: "0x5",
                        // bit 3, value 1 gives "0x1005".
                        while (OldStrValue.Length - 3 + i < bit)
                        {
                            i++;
                            if (OldStrValue.Length - 3 + i == bit)
                            {
                                strTempValue += value.ToString();
                            }
                            else
                            {
                                strTempValue +="0";
                            }
                        }
                        strTempValue = new string(strTempValue.Reverse().ToArray());
                        strTempValue = "0x" + strTempValue;
                        // Writing only on a change skips a needless write; after a write, ReadVar
                        // asks the PageView to read the variable again so the box shows what is
                        // stored.
                        if (OldStrValue != strTempValue)
                        {
                            WriteVarStr(VariableId, strTempValue);
                            ReadVar(VariableId);
                        }
                    }
                    else
                    {//十进制
                        int Index = 0;
                        
                        // This works like the hex case, but over every character and with no
                        // prefix; the padding loop below extends short values: "12", bit 3, value
                        // 1 builds "2101", which reverses to "1012".
                        for (int k = OldStrValue.Length - 1; k >= 0; k--)
                        {
                            if (Index == bit)
                            {
                                strTempValue += Convert.ToString(value, 10);
                            }
                            else
                            {
                                strTempValue += OldStrValue[k];
                            }
                            
                            Index++;
                        }
                        int i = 0;
                        while (OldStrValue.Length - 1 + i < bit)
                        {
                            i++;
                            if (OldStrValue.Length - 1 + i == bit)
                            {
                                strTempValue += value.ToString();
                            }
                            else
                            {
                                strTempValue += "0";
                            }
                        }
                        strTempValue = new string(strTempValue.Reverse().ToArray());
                        if (OldStrValue != strTempValue)
                        {
                            WriteVarStr(VariableId, strTempValue);
                            ReadVar(VariableId);
                        }
                    }
                }
                //实际寄存器
                else
                {
                    int width;
                    int index;
                    int padding;
                    if (OldStrValue.Contains("0x"))
                    {
                        // width is the hex digit count, raised to bit+1 when the bit lies at or
                        // past it. Padding the binary string to that width keeps it at least bit+1
                        // digits long, so hex input never needs the zero-padding loop below.
                        width = OldStrValue.Length;
                        width = width -2; 
                        if (width <= bit)
                        {
                            width = bit+1;
                        }

                        
                        OldStrValue = Convert.ToString(Convert.ToInt32(OldStrValue, 16), 2);
                        isNum = true;
                        OldStrValue = OldStrValue.PadLeft(width, '0');

                    }
                    index = 0;
                    // Example: "0x5", bit 1, value 1. width becomes 2, the binary "101" is already
                    // that long, and the loop builds "111"; after reversing and converting back,
                    // the written text is "0x7".
                    for (int k = OldStrValue.Length - 1; k >= 0; k--)
                    {
                        if (index == bit)
                        {
                            strTempValue += value.ToString();
                        }
                        else
                        {
                            strTempValue += OldStrValue[k];
                        }
                        index++;
                    }
                    padding = 0;
                    // Only text without "0x" gets here with too few digits; it is used as a string
                    // of binary digits and extended with zeros up to the bit.
                    while (OldStrValue.Length - 1 + padding < bit)
                    {
                        padding++;
                        if (OldStrValue.Length - 1 + padding == bit)
                        {
                            strTempValue += value.ToString();
                        }
                        else
                        {
                            strTempValue += "0";
                        }
                    }

                    strTempValue = new string(strTempValue.Reverse().ToArray());


                    // The comparison is made on the binary strings; hex input is converted back to
                    // lowercase hex with a "0x" prefix before writing.
                    if (OldStrValue != strTempValue)
                    {
                        if (isNum)
                        {
                            strTempValue = "0x" + Convert.ToString(Convert.ToInt32(strTempValue, 2), 16);
                        }
                        WriteVarStr(VariableId, strTempValue);
                        ReadVar(VariableId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse failures are written to the console, and nothing is sent to the variable.
                Console.WriteLine("{0}", ex.Message);
            }
            
        }
      
        /// <summary>
        /// 向指定的地址写入string型的值
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="strValue">string型值</param>
        private void WriteVarStr(string address, string strValue)
        {
            // Writes go through the enclosing PageView and are dropped when the control has no
            // PageView ancestor.
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                pageView.WriteVarStr(address, strValue);
            }
        }

        /// <summary>
        /// 根据变量地址立即读取寄存器的值
        /// </summary>
        /// <param name="address">变量的地址</param>
        private void ReadVar(string address)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView != null)
            {
                // Asks the PageView to read the variable again so the box reflects the value it
                // now holds.
                pageView.ReadVarDl(address);
            }
        }
        /// <summary>
        /// 单击checkbox控件的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            // sender is taken to be the CheckBox, and its IsChecked value is the state to write:
            // checked writes 1 and unchecked writes 0, at the configured index.
            bool isChecked = (sender as CheckBox).IsChecked.Value;
            SetBitValue(isChecked ? 1 : 0, FiveSegmentRelevantBit);
        }
    }
}
