namespace ObsaTix.Model
{
    /// <summary>
    /// A drive variable as the host describes it.
    /// </summary>
    public class VarObj
    {
        public string ID { get; set; }
        public string Comment { get; set; }
        public string UnitName { get; set; }
    }
}
