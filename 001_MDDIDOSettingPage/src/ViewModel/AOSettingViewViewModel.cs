/*
 * Declares an analog output view model with only an empty constructor over ViewModelBase.
 */
namespace MDDIDOSettingPage.ViewModel
{
    /// <summary>
    /// 模拟量输出
    /// </summary>
    class AOSettingViewViewModel : ViewModelBase
    {
        public AOSettingViewViewModel()
        {
        }
    }
}
