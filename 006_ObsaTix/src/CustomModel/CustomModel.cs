namespace CustomModel
{
    /// <summary>
    /// The connected drive, as the host hands it to the pages: its identity and its parameters by group.
    /// </summary>
    public class Device
    {
        public DeviceInfo Info { get; set; }
        public VariableGroup[] VariableGroups { get; set; }
    }

    public class DeviceInfo
    {
        public string ElectronicTag { get; set; }
        public uint ParameterVersion { get; set; }
    }

    public class VariableGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Variable[] Variables { get; set; }
    }

    /// <summary>
    /// One drive parameter; the values are text scaled by Precision decimals.
    /// </summary>
    public class Variable
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public ushort Address { get; set; }
        public string DefaultValue { get; set; }
        public string MinimumValue { get; set; }
        public string MaximumValue { get; set; }
        public string Unit { get; set; }
        public string ModifyType { get; set; }
        public string ShowType { get; set; }
        public int Precision { get; set; }
    }
}
