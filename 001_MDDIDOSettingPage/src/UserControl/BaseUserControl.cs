namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// Base of this page's value controls; each finds its page once loaded (the DidoManageControl
    /// on the I/O page).
    /// </summary>
    public class BaseUserControl : ObsaTix.BaseControl.BaseUserControl
    {
        protected ObsaTix.View.PageView _didoManageControl;
    }
}
