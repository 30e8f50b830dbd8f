using GarneLio;
using System.Collections.Generic;
using Xunit;

public class SwitchPageTests
{
    [Fact]
    public void StepsBackAndForthAndDropsForwardPagesOnPush()
    {
        SwitchPageManger pages = new SwitchPageManger();
        List<string> shown = new List<string>();
        void Show(string pageId)
        {
            shown.Add(pageId);
            pages.Push<string>(Show, pageId);
        }
        pages.Push<string>(Show, "A");
        pages.Push<string>(Show, "B");
        pages.Push<string>(Show, "C");
        pages.PreviousPage();
        pages.PreviousPage();
        pages.PreviousPage();
        pages.BackPage();
        pages.Push<string>(Show, "D");
        pages.BackPage();
        pages.PreviousPage();
        Assert.Equal(new[] { "B", "A", "B", "B" }, shown);
    }
}
