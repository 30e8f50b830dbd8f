/*
 * Holds the address map and the user and motor macro models that Utility.ReadParamFileXml fills.
 * Both macro models list entries taken from that map. Each starts as a new instance, so it is
 * non-null unless set to null.
 */
namespace ParameterMarcoPage.Model.DeviceFileConfig
{
    public class ParameterMarcoModel
    {
        DeviceUserMarcoModel _userMarcoModel = new DeviceUserMarcoModel();
        DeviceMotorMarcoModel _motorMarcoModel = new DeviceMotorMarcoModel();
        AddressMapModel _addressMapModel = new AddressMapModel();
        public DeviceUserMarcoModel UserMarcoModel { set { _userMarcoModel = value; } get { return _userMarcoModel; } }
        public DeviceMotorMarcoModel MotorMarcoModel { set { _motorMarcoModel = value; } get { return _motorMarcoModel; } }
        public AddressMapModel AddressMapModel { set { _addressMapModel = value; } get { return _addressMapModel; } }
    }
}
