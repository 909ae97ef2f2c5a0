// The rules the project's own classes carry: XmlParser filling rows, WWWManager answering on a later
// frame (in process, one engine at a time).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Placing the class in the engine collection makes xUnit run these tests one at a time with any
/// other class in that collection, since they share the in-process engine and the process-wide
/// GAME_SERVER variable.
/// </summary>
[Collection("engine")]
public class InProcessTests
{
    [Fact]
    public void XmlParserFillsPublicFieldsByName()
    {
        // Rows map onto public fields by name: the closer list holds four rows, and the fourth
        // carries closer_index 3.
        List<xmlStroeData> closers = XmlParser.Read<xmlStroeData>("Xml/Store/Closer", false, false);
        Assert.Equal(4, closers.Count);
        Assert.Equal(3, closers[3].closer_index);
        Assert.False(string.IsNullOrEmpty(closers[0].closer_name));
        List<xmlData> story = XmlParser.Read<xmlData>("Xml/Episode/EP_0/Story_0", false);
        Assert.Equal("M", story[0].talk_type);
        // An episode with no story file yields an empty list, not null.
        Assert.Empty(XmlParser.Read<xmlData>("Xml/Episode/EP_9/Story_0", false));
    }

    [Fact]
    public void WWWManagerAnswersOnALaterFrame()
    {
        using (Server server = new Server("2026-01-02"))
        {
            string before = System.Environment.GetEnvironmentVariable("GAME_SERVER");
            System.Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
            try
            {
                List<string> answers = new List<string>();
                WWWManager manager = new GameObject("Base").AddComponent<WWWManager>();
                manager.get(7, "http://billing.example/GetServerTimeToDate");
                // The handler is attached after get and still receives the answer, because nothing
                // is raised before a later frame.
                manager.OnHttpRequest += (id, www) => answers.Add(id + " " + www.text);
                Assert.Empty(answers);
                Simulation.Frame();
                Simulation.Frame();
                Assert.Equal(new[] { "7 {\"Item\":[{\"servertime\":\"2026-01-02\"}]}" }, answers);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("GAME_SERVER", before);
            }
        }
    }
}
