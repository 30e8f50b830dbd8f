/*
 * Top-level view model of the parameter macro page. It stores the page and loads the product's
 * configuration into the shared Constants models. It then resolves the flag addresses and creates
 * the device tree and server tree view models, which reach the page through this object. The
 * constructor order matters: the page must be set before InitDeviceVariables, because both
 * UpdateAddress and the device tree use it.
 */
using System;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.Define;
using ObsaTix.View;
using CustomModel;
using ParameterMarcoPage.Common;

namespace ParameterMarcoPage.ViewModel
{
    public class ParameterMarcoViewModel : ViewModelBase
    {
        #region data 

        private ParameterMarcoDeviceTreeViewModel _deviceViewModel;

        private ParameterMarcoServerTreeViewModel _serverViewModel;

        private bool _isOnline;

        private Device _device;
        
        #endregion


        #region constructor

        public ParameterMarcoViewModel(PageView pageView, Device device)
        {
            _basePage = pageView;
            _isOnline = pageView.IsOnline("");
            InitDeviceVariables(device);
        }

        #endregion

        #region Method
        public void InitDeviceVariables(Device device)
        {
            // Must run before the tree view models are built, because UpdateFileTree reads
            // Constants.ParameterMarcoModel.
            LoadConfig(device);
            // 这里会创建左边显示的树形模型
            _deviceViewModel = new ParameterMarcoDeviceTreeViewModel(this, device);
            _serverViewModel = new ParameterMarcoServerTreeViewModel(this,device);
        }

        /// <summary>
        /// 加载各种设计配置XML
        /// </summary>
        /// <param name="device"></param>
        private void LoadConfig(Device device)
        {
            // Nothing is loaded for a missing device or info, or for a tag shorter than 12
            // characters. The length check runs after any 0x prefix is removed.
            if(null != device && null!=device.Info)
            {
                string ElectronicTag = device.Info.ElectronicTag;

                if(ElectronicTag.StartsWith("0x")||ElectronicTag.StartsWith("0X"))
                {
                    ElectronicTag = ElectronicTag.Substring(2, ElectronicTag.Length - 2);
                }

                if(ElectronicTag.Length < 12)
                {
                    return;
                }

                // Hex digits 4–7 give the product id and digits 8–11 the module id. Example:
                // "0x00001234ABCD" becomes "00001234ABCD", giving product 0x1234 = 4660 and module
                // 0xABCD = 43981. Convert.ToUInt32 throws if those characters are not hex.
                uint productid = Convert.ToUInt32(ElectronicTag.Substring(4, 4), 16);

                uint moduleid = Convert.ToUInt32(ElectronicTag.Substring(8, 4), 16);



                Common.Utility.ReadParamFileXml(productid, moduleid, Constants.ParameterMarcoModel);// 读取界面XML
                Common.Utility.ReadShowTypeXml(productid, moduleid, Constants.DeviceShowTypeModel);
                this.UpdateAddress(Constants.ParameterMarcoModel);
            }
        }

        /// <summary>
        /// 更新XML文件中得到的地址
        /// </summary>
        private void UpdateAddress(Model.DeviceFileConfig.ParameterMarcoModel ParameterMarcoModel)
        {
            if(null == _basePage)
            {
                return;
            }
            if (null != ParameterMarcoModel && null != ParameterMarcoModel.AddressMapModel)
            {
                foreach (var address in ParameterMarcoModel.AddressMapModel.SubGroups)
                {
                    Address entry = address.Value;
                    if (null != entry)
                    {
                        // Resolves the flag variable name to its address and stores it as text. An
                        // entry whose variable is not found keeps its previous address.
                        var flagVariable = _basePage.GetVariableInfo(entry.UsedFlagFunction);

                        if (null != flagVariable)
                        {
                            entry.UsedFlagFunctionAddress = flagVariable.Addr.ToString();
                        }
                    }
                }
            }
        }
        #endregion

        #region property

        /// <summary>
        /// 控制区显示
        /// </summary>
        public ParameterMarcoServerTreeViewModel ServerViewModel
        {
            get { return _serverViewModel; }
        }

        /// <summary>
        /// 文件树形控制显示
        /// </summary>
        public ParameterMarcoDeviceTreeViewModel DeviceViewModel
        {
            get { return _deviceViewModel; }
        }

        /// <summary>
        /// The getter asks the page each time and returns false when there is no page. The setter
        /// raises IsOnline so bindings query again.
        /// </summary>
        public bool IsOnline
        {
            get 
            {
                if (null != _basePage)
                    return _basePage.IsOnline("");
                return false;
            }
            set
            {
                _isOnline = value;
                OnPropertyChanged(PropertyName.InOnline);
            }
        }

        public Device Device
        {
            get { return _device; }
            set { _device = value; }
        }

        #endregion

        #region PropertyName

        private static class PropertyName
        {
            public const string InOnline = "IsOnline";
        }

        #endregion
    }
}
