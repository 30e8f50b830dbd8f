/*
 * Tests back-and-forth navigation of the page history in SwitchPageManger, with pages shown by a
 * local callback that pushes the page being left.
 */
using GarneLio;
using System.Collections.Generic;
using Xunit;

public class SwitchPageTests
{
    [Fact]
    public void StepsBackAndForthAndDropsForwardPagesOnANewPage()
    {
        SwitchPageManger pages = new SwitchPageManger();
        List<string> shown = new List<string>();
        string current = null;
        // As the host does: the page being left is pushed, with the callback that shows it again.
        void Show(string pageId)
        {
            if (current != null)
            {
                pages.Push<string>(Show, current);
            }
            current = pageId;
            shown.Add(pageId);
        }
        Show("A");
        Show("B");
        Show("C");
        // Steps back to B, then A; the third call has nothing left and shows nothing.
        pages.PreviousPage();
        pages.PreviousPage();
        pages.PreviousPage();
        pages.BackPage();
        // Showing a new page clears forward history, so the next BackPage adds nothing to the
        // shown list.
        Show("D");
        pages.BackPage();
        pages.PreviousPage();
        pages.PreviousPage();
        Assert.Equal(new[] { "A", "B", "C", "B", "A", "B", "D", "B", "A" }, shown);
    }
}
