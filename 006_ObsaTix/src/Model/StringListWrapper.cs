using System.Collections.Generic;

namespace ObsaTix.Model
{
    /// <summary>
    /// A list of strings handed back by the host through GetFunctionParam, such as the axis list.
    /// </summary>
    public class StringListWrapper
    {
        public List<string> stringList = new List<string>();
    }
}
