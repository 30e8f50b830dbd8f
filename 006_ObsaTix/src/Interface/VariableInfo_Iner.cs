using System.Collections.ObjectModel;

namespace ObsaTix.Interface
{
    /// <summary>
    /// Limits, unit and option items of one variable, passed between the pages and the host.
    /// </summary>
    public class VariableInfo_Iner
    {
        public string Name;
        public int Addr;
        public double CurentVal;
        public double MinVal;
        public double DefaultVal;
        public double MaxVal;
        public int Precision;
        public string UnitName;
        public int ModifyType;
        public int VarEnumType;
        public int ShowType;
        public Collection<VariableItem_Iner> Items;
    }

    /// <summary>
    /// One choice of a variable; properties, so that a list can show ItemName.
    /// </summary>
    public class VariableItem_Iner
    {
        public double ItemVal { get; set; }
        public string ItemName { get; set; }
    }
}
