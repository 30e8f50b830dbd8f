namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// Holds one text per group. The group each property stands for is named in its summary.
    /// </summary>
    public class NewMotorMarcoModel
    {
        /// <summary>
        /// Electrical parameter
        /// </summary>
        public string GroupOne { set; get; }
        /// <summary>
        /// Security and protection
        /// </summary>
        public string GroupTwo { set; get; }
        /// <summary>
        /// Control optimization
        /// </summary>
        public string GroupThree { set; get; }
        /// <summary>
        /// Function
        /// </summary>
        public string GroupFour { set; get; }
    }
}
