/*
 * Declares a view model class that holds no state and has an empty constructor.
 */
namespace MDDIDOSettingPage.ViewModel
{
    /*****
     * 功能描述           : MVVM类 MappingConfigView.xaml 的ViewModel
     *****/
    public class MappingConfigViewModel
    {
        public MappingConfigViewModel()
        {
        }
    }
}
