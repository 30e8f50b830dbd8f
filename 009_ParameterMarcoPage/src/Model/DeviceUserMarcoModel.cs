/*
 * Clear here empties just ListAddress before Utility refills it from the config.
 */
using CustomModel;

namespace ParameterMarcoPage.Model
{
    public class DeviceUserMarcoModel : DeviceMarcoModel
    {
        public override void Clear()
        {
            ListAddress.Clear();
        }
    }
}
