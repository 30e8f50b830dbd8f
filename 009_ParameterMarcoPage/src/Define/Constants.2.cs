namespace ParameterMarcoPage.Define
{
    /// <summary>
    /// Map these through ConvertIndexTypeToAddr by name. Their numeric values do not follow the
    /// address order.
    /// </summary>
    public enum ParamCopyIndexAddr
    {
        EleclabelIndex,
        TargetID,
        VariableStart,
        CopyMode,
        VariableHard,
        VariableLen,
    }
    public enum FunctionShowMode
    {
        MD520_FP10=1,
        MD520_FP11
    }
    public enum MarcoFileWriteMode
    {
        FullDisk=1,
        PartDisk,
    }
    /// <summary>
    /// These values are stored as the file's numeric FileType and cast back unchecked.
    /// </summary>
    public enum FileType
    {
        FileMarco = 106,
        MotorMarco = 107,
    }
    public enum SourceType
    {
        Device = 0,
        Server = 1
    }
}
