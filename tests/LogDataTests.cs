/*
 * Tests that turn raw log bytes into catalog entries and merged channel data saved as CSV. Both
 * tests build data from a byte buffer first, then derive info objects from it, and for files write
 * the result.
 */
using EvbevioLogData.Data;
using EvbevioLogData.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class LogDataTests
{
    [Fact]
    public void CatalogRecordBecomesNumberedEntryWithEventMarks()
    {
        // Per the assertions, bytes 7,0 give FileID 7, 0xEA,0x07 little-endian give year 2026,
        // then month, day, hour, minute and second, then two event-mark bytes, and the NUL-padded
        // text gives SubType.
        byte[] record = new byte[] { 7, 0, 0xEA, 0x07, 12, 25, 8, 15, 30, 0b101, 0x80 }.Concat("AB 1\0\0"u8.ToArray()).ToArray();
        LogCatalogData data = new LogCatalogData(null);
        Assert.True(data.BuildData(record, record.Length));
        LogCatalogInfo info = new LogCatalogInfo(null);
        info.BuildFromData(4, data);
        LogCatalogInfoItem item = info.LogCatalogInfoItem;
        Assert.Equal((4, 7, "2026-12-25", "08:15:30", "AB 1"), (item.ID, item.FileID, item.Date, item.Time, item.SubType));
        // Mark bits 0b101 set types 1 and 3 but not 2, and 0x80 in the second byte sets type 16.
        Assert.Equal(new[] { "√", "-", "√", "√" }, new[] { item.LogType1, item.LogType2, item.LogType3, item.LogType16 });

        // Month 13 is out of range, so the record is rejected.
        record[4] = 13;
        Assert.False(new LogCatalogData(null).BuildData(record, record.Length));
        // A length that cuts off the text part is rejected too.
        Assert.False(new LogCatalogData(null).BuildData(record, 10));
    }

    [Fact]
    public void LogFilesAreMergedAndSavedOneCsvEach()
    {
        LogFileData data = new LogFileData(null);
        Assert.False(data.BuildData(new byte[] { 1, 0, 2, 0, 5, 0 }, 6));
        // 0xFF,0xFF comes out as -1 in the CSV, a signed 16-bit value.
        Assert.True(data.BuildData(new byte[] { 3, 0, 2, 0, 5, 0, 0xFF, 0xFF, 6, 0, 7, 0 }, 12));
        LogFileInfo one = new LogFileInfo();
        one.BuildFromData(data);
        LogFileInfo all = new LogFileInfo();
        all.BuildFromInfo(one);
        // Merging null must leave the merged data unchanged.
        all.BuildFromInfo(null);

        string dir = Directory.CreateTempSubdirectory().FullName;
        // With no name given, nothing is saved.
        Assert.False(all.SaveData(dir, new List<string>()));
        Assert.True(all.SaveData(dir, new List<string> { "AB1_08.15.30_LogData7" }));
        Assert.Equal(new[] { "No,CH1,CH2", "1,5,-1", "2,6,7" }, File.ReadAllLines(Path.Combine(dir, "AB1_08.15.30_LogData7.csv")));
        // Empty info saves nothing even when given a name.
        Assert.False(new LogFileInfo().SaveData(dir, new List<string> { "x" }));
    }
}
