/*
 * Turns a raw value read from the device for a function into a display value. DigitalFunctionAddr
 * and DIDOFunctionAddr test one bit of that value, chosen by a bit index whose setter keeps a
 * matching mask in step. DIDOFunctionAddr holds separate input and output names, addresses and
 * masks, and picks between them by DIStatus. NormalFunctionAddr instead formats the value as a
 * number with three decimals.
 */
using System;
using System.Windows;

namespace DIDOSettingPage.Mode
{
    public class DigitalFunctionAddr
    {
        /// <summary>
        /// Mask with only the bit at BitIndex set; it is computed by the BitIndex setter and read
        /// by GetValue.
        /// </summary>
        private int _bitCmpValue;
        private int _bitIndex;
        int _funcAddr = 0;
        string _funcName = "";

        public DigitalFunctionAddr(string funcName, int funcAddr, int bitIndex)
        {
            _funcName = funcName;
            _funcAddr = funcAddr;
            BitIndex = bitIndex;
        }

        /// <summary>
        /// The value is truncated to its low 32 bits and ANDed with the mask; for example, bit index
        /// 3 gives mask 8, so 12.0 yields true (12 &amp; 8 = 8) and 4.0 yields false (4 &amp; 8 = 0).
        /// </summary>
        public bool GetValue(double functionValue)
        {
            int rawValue = (int)(long)functionValue;
            if ((_bitCmpValue & rawValue) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int BitIndex
        {
            get { return _bitIndex; }
            set
            {
                // Indices outside 0 to 31 are ignored, leaving the previous index and mask in
                // place, or both at zero if the constructor's value was rejected.
                if (value >= 0 && value <= 31)
                {
                    _bitIndex = value;
                    _bitCmpValue = (int)(uint)Math.Pow(2, value);
                }
            }
        }

        public int FuncAddr
        {
            get { return _funcAddr; }
            set { _funcAddr = value; }
        }
    };

    public class DIDOFunctionAddr
    {
        /// <summary>
        /// Selects which of the input and output sets Name, FuncAddr and GetValue use, as described
        /// on DIStatus.
        /// </summary>
        int _diStatus;

        int _diFuncAddr = 0;
        int _diBitIndex;
        int _diBitCmpValue;
                
        int _doFuncAddr = 0;
        int _doBitIndex;
        int _doBitCmpValue;

        string _dioFuncName = "";
        string _diFuncName = "";
        string _doFuncName = "";

        public DIDOFunctionAddr(string DIOFuncName, string DIFuncName, int DIFuncAddr, int diBitIndex,
            string DOFuncName, int DOFuncAddr, int doBitIndex)
        {

            _dioFuncName = DIOFuncName;
            _diFuncName = DIFuncName;
            _diFuncAddr = DIFuncAddr;
            // Assigned through the private property so that the matching mask is computed at the
            // same time.
            DIBitIndex = diBitIndex;

            _doFuncName = DOFuncName;
            _doFuncAddr = DOFuncAddr;
            DOBitIndex = doBitIndex;
        }

        /// <summary>
        /// 0表示DIO共用端口, 1表示专用DigitalInput, 2表示专用DigitalOutput
        /// </summary>
        public int DIStatus
        {
            get { return _diStatus; }
            set { _diStatus = value; }
        }

        public string Name
        {
            get
            {
                // Status 1 picks the input name, 2 the output name, and any other value the shared
                // name.
                if (DIStatus == 1)
                {
                    return _diFuncName;
                }
                else if (DIStatus == 2)
                {
                    return _doFuncName;
                }
                else
                {
                    return _dioFuncName;
                }
            }
            set
            {
            }
        }

        public int FuncAddr
        {
            get
            {
                // Only status 2 returns the output address; 1 and every other value return the
                // input address.
                if (DIStatus == 1)
                {
                    return _diFuncAddr;
                }
                else if (DIStatus == 2)
                {
                    return _doFuncAddr;
                }
                else
                {
                    return _diFuncAddr;
                }
            }
            set
            {
            }
        }

        public bool GetValue(double functionValue)
        {
            int rawValue = (int)(long)functionValue;
            int cmpValue = 0;
            // Picks the input or output mask by DIStatus, as FuncAddr picks the address (the shared
            // port reads as input), then applies the same bit test as DigitalFunctionAddr.GetValue.
            if(DIStatus == 1)
            {
                cmpValue = _diBitCmpValue;
            }
            else if (DIStatus == 2)
            {
                cmpValue = _doBitCmpValue;
            }
            else
            {
                cmpValue = _diBitCmpValue;
            }

            if ((cmpValue & rawValue) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        private int DIBitIndex
        {
            get { return _diBitIndex; }
            set
            {
                // Same 0 to 31 range rule as DigitalFunctionAddr.BitIndex; Math.Pow returns a
                // double, cast through uint to int so that bit 31 is the sign bit.
                if (value >= 0 && value <= 31)
                {
                    _diBitIndex = value;
                    _diBitCmpValue = (int)(uint)Math.Pow(2.0, value);
                }
            }
        }

        private int DOBitIndex
        {
            get { return _doBitIndex; }
            set
            {
                if (value >= 0 && value <= 31)
                {
                    _doBitIndex = value;
                    _doBitCmpValue = (int)(uint)Math.Pow(2.0, value);
                }
            }
        }

    };

    public class NormalFunctionAddr
    {
        int _funcAddr = 0;
        string _funcName = "";

        public NormalFunctionAddr(string funcName, int funcAddr)
        {
            _funcName = funcName;
            _funcAddr = funcAddr;
        }

        public string FuncName
        {
            get { return _funcName; }
            set { _funcName = value; }
        }

        public int FuncAddr
        {
            get { return _funcAddr; }
            set { _funcAddr = value; }
        }

        /// <summary>
        /// Formats with three decimal places using the current culture, for example 1.5 becomes
        /// "1.500".
        /// </summary>
        public string GetValue(double value)
        {
            return string.Format("{0:f3}", value);
        }
    };
}
