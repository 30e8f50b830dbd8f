/*
 * Tests that write and read JSON files through JsonFileWriter and JsonFileReader. Each test makes
 * its own temporary file, so the tests share no state. They fix the exact JSON text the writer
 * produces and the reader's tolerance for section names spelled as they stand. They also cover
 * line breaks inside received strings and the null results readers give on bad input.
 */
using System.IO;
using JsonFilePersister;
using JsonFilePersister.Model;
using Xunit;

public class JsonFilePersisterTests
{
    [Fact]
    public void WrittenDeviceReplacesOldFileAndKeepsSubclassMembers()
    {
        var path = Path.GetTempFileName();
        // Pre-filled content proves Write replaces the file rather than appending, since the
        // result must start with "{".
        File.WriteAllText(path, "old content that must go");
        // The value is a GenericDevice whose nested Module carries a parameter, so the expected
        // text shows the members are written.
        JsonFileWriter.Write(path, new GenericDevice { Model = "M1", Module = new Module { ControlParameters = new[] { new ControlParameter { Name = "p", Value = 3, Address = 7 } } } });
        var json = File.ReadAllText(path);
        Assert.StartsWith("{", json);
        Assert.Contains("\"model\":\"M1\"", json);
        // Fixes exact formatting: camel-case names, no whitespace, and array order.
        Assert.Contains("\"controlParameters\":[{\"name\":\"p\",\"value\":3,\"address\":7}]", json);
    }

    [Fact]
    public void ReadKeepsMisspelledSectionsAndReturnsNullOnBadFile()
    {
        var path = Path.GetTempFileName();
        // Section keys keep their spellings as they stand, and "axis" is left out so it must read
        // back as null.
        File.WriteAllText(path, "{\"info\":{\"model\":\"X\"},\"parmeterGroupVOS\":[{}],\"macroGrouparameters\":[{}]}");
        var info = JsonFileReader.Read(path);
        Assert.Equal("X", info.info.model);
        Assert.Single(info.parmeterGroupVOS);
        Assert.Single(info.macroGrouparameters);
        Assert.Null(info.axis);
        // Malformed text and a missing path must both yield null instead of throwing.
        File.WriteAllText(path, "{ not json");
        Assert.Null(JsonFileReader.Read(path));
        Assert.Null(JsonFileReader.Read(path + ".missing"));
    }

    [Fact]
    public void ReadReceivedFlattensLineBreaksInsideStrings()
    {
        var path = Path.GetTempFileName();
        // A CRLF between members and a bare LF inside the message string are both present; only
        // the one inside the string shows in the result, as a space.
        File.WriteAllText(path, "{\"code\":1,\r\n\"message\":\"a\nb\"}");
        var response = JsonFileReader.ReadReceived(path);
        Assert.Equal(1, response.Code);
        Assert.Equal("a b", response.Message);
    }

    [Fact]
    public void ReadVariableInfoParsesTextAndYieldsNullWhenMalformed()
    {
        var list = JsonFileReader.ReadVariableInfo("{\"variableInfos\":[{\"address\":5,\"gain\":0.5}]}");
        Assert.Equal(5, list.VariableInfos[0].Address);
        Assert.Equal(0.5f, list.VariableInfos[0].Gain);
        // Truncated array text gives null, like the file readers.
        Assert.Null(JsonFileReader.ReadVariableInfo("[1,"));
    }
}
