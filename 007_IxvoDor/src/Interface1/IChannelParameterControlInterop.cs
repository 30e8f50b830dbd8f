namespace IxvoDor.Interface1
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public interface IChannelParameterControlInterop
    {
        /// <summary>
        ///  UI側からの選択リクエスト
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        bool OnSelect(string moduleId, string channelIndex);
        /// <summary>
        ///  UI側からの選択解除リクエスト
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        bool OnUnSelect(string moduleId, string channelIndex);
        /// <summary>
        ///  UI側からのアイテムリムーブ
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        bool OnRemove(string moduleId, string channelIndex);
        /// <summary>
        /// ModuleIDからのリムーブ
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        bool OnRemoveModule(string moduleId);
        /// <summary>
        /// プロパティウインドウを表示するボタンを押されたときの動作
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        bool OnActivatedItemChanged(string moduleId, string channelIndex);
        /// <summary>
        ///  チャンネルモード変更
        /// </summary>
        /// <param name="mode"></param>
        void OnChannelModeChanged(int mode);

        /// <summary>
        /// Returns the display name the host uses for a channel of a module.
        /// </summary>
        string OnGetChannelName(string moduleId, string channelIndex);

        /// <summary>
        /// Presumably wrapped around batch changes so the host lays the view out once; the pairing
        /// is up to the caller.
        /// </summary>
        void DisableRelayout();
        void EnableRelayout();
    }

}
