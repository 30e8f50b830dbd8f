namespace DIDOSettingPage.ViewModel
{
    /// <summary>
    /// MD配置
    /// </summary>
    public class MdConfig
    {
        /// <summary>
        /// 板卡索引
        /// </summary>
        public string Card { get; set; }

        /// <summary>
        /// 轴通道
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// 轴1
        /// </summary>
        public string Axis1 { get; set; }

        /// <summary>
        /// 轴2
        /// </summary>
        public string Axis2 { get; set; }

        /// <summary>
        /// 轴3
        /// </summary>
        public string Axis3 { get; set; }

        /// <summary>
        /// 轴4
        /// </summary>
        public string Axis4 { get; set; }

        /// <summary>
        /// 轴5
        /// </summary>
        public string Axis5 { get; set; }

        /// <summary>
        /// 轴6
        /// </summary>
        public string Axis6 { get; set; }

        /// <summary>
        /// 轴7
        /// </summary>
        public string Axis7 { get; set; }

        /// <summary>
        /// 轴8
        /// </summary>
        public string Axis8 { get; set; }

    }
}
