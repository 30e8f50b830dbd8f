using System.Collections.Generic;
using System.Linq;

namespace EvbevioLogData.Data
{
    /// <summary>
    /// Language keys of the catalog's event-type columns; entry i (1 to 16) names the column of
    /// LogType{i}, and entry 0 has no column.
    /// </summary>
    public static class LogCategory
    {
        public static List<string> ColumnCategorys = Enumerable.Range(0, 17).Select(i => "EventType" + i).ToList();
    }
}
