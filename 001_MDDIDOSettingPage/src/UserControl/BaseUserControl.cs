namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// Base of this page's value controls; each finds its DidoManageControl once loaded.
    /// </summary>
    public class BaseUserControl : ObsaTix.BaseControl.BaseUserControl
    {
        protected DidoManageControl _didoManageControl;
    }
}
