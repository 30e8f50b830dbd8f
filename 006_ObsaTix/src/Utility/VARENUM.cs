namespace ObsaTix.Utility
{
    /// <summary>
    /// Data type of a variable read from the drive.
    /// </summary>
    public enum VARENUM
    {
        USINT
    }
}
