using System.Collections.Generic;

namespace ObsaTix.Model
{
    /// <summary>
    /// What the host tells of a five-segment code variable: one entry per digit, lowest first.
    /// </summary>
    public class CFiveSegmentInfo
    {
        public IList<FiveSegmentVarObj> Collection { get; set; }
    }

    /// <summary>
    /// The options of one digit, each written "value[meaning]", with the digit's name and the
    /// index of the option it holds now.
    /// </summary>
    public class FiveSegmentVarObj
    {
        public string Name { get; set; }
        public IList<string> Value { get; set; }
        public int Selected { get; set; }
    }

    /// <summary>
    /// The variables of one group, as the host hands them out.
    /// </summary>
    public class CGroupVarInfo
    {
        public IList<VarObj> Collection { get; set; }
    }

    /// <summary>
    /// Where a control shows its text beside its value.
    /// </summary>
    public enum TextDirection
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
    }

    /// <summary>
    /// What a function code combo shows: the code, its title, both or neither.
    /// </summary>
    public enum FunCodeDirection
    {
        None,
        FunCode,
        Title,
        Both,
    }
}
