/*
 * Checks the digital I/O page's terminal models and the in-place Sort extension for observable
 * collections. A terminal's status chooses between its input and output name, address and bit, and
 * sorting reorders the existing rows rather than replacing them.
 */
using System.Collections.ObjectModel;
using DIDOSettingPage.Mode;
using MDDIDOSettingPage.Mode;
using MDDIDOSettingPage.Utility;
using Xunit;

public class DidoSettingTests
{
    [Fact]
    public void TerminalStatusPicksInputOrOutputBitAndAddress()
    {
        var terminal = new DIDOFunctionAddr("DIO1", "DI1", 100, 3, "DO1", 200, 0);
        // Status 1 selects the input side. Its bit is 3, so 8 (1 << 3) reads true and 1 reads
        // false.
        terminal.DIStatus = 1;
        Assert.Equal(("DI1", 100, true, false), (terminal.Name, terminal.FuncAddr, terminal.GetValue(8), terminal.GetValue(1)));
        // Status 2 selects the output side, whose bit is 0, so 1 reads true and 8 reads false.
        terminal.DIStatus = 2;
        Assert.Equal(("DO1", 200, false, true), (terminal.Name, terminal.FuncAddr, terminal.GetValue(8), terminal.GetValue(1)));
        // Status 0 keeps the combined name but uses the input address and bit. 9 has bit 3 set, so
        // it reads true.
        terminal.DIStatus = 0;
        Assert.Equal(("DIO1", 100, true, false), (terminal.Name, terminal.FuncAddr, terminal.GetValue(9), terminal.GetValue(1)));
        // Bit 32 lies past an int's 32 bits, so even -1, with every bit set, reads false.
        Assert.False(new DigitalFunctionAddr("X", 1, 32).GetValue(-1));
        Assert.Equal("1.500", new NormalFunctionAddr("V", 1).GetValue(1.5));
    }

    [Fact]
    public void FunctionTableRowsSortByCardThenChannelInPlace()
    {
        var rows = new ObservableCollection<DIDOBingdingRecord>();
        foreach (var (card, channel) in new[] { ("2", "1"), ("1", "2"), ("1", "1") })
        {
            rows.Add(new DIDOBingdingRecord { CardIndex = card, Channel = channel });
        }
        var first = rows[0];
        rows.Sort();
        Assert.Equal(new[] { "1/1", "1/2", "2/1" }, System.Linq.Enumerable.Select(rows, r => r.CardIndex + "/" + r.Channel));
        // The row added first, card 2, ends last as the same object, which shows the rows are
        // moved rather than copied.
        Assert.Same(first, rows[2]);
        var values = new ObservableCollection<int> { 3, 1, 2, 1 };
        values.Sort();
        Assert.Equal(new[] { 1, 1, 2, 3 }, values);
    }
}
