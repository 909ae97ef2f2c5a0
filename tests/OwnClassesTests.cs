// The rules the project's own classes carry: the scene stack and back-key routing (through the host),
// XmlParser filling rows, WWWManager answering on a later frame (in process, one engine at a time).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneStackTests : IClassFixture<Server>
{
    readonly Server server;
    public SceneStackTests(Server server) { this.server = server; }

    [Fact]
    public void PushHidesTheTitleAndBackPopsToIt()
    {
        using (Player player = new Player(server))
        {
            string output = player.Run("call Intro.onMoveMainScene", "call MainScene.onClickMainButton Button_Start", "wait 1",
                "tree", "back", "wait 1", "tree", "back", "wait 1", "back");
            string[] screens = output.Split("> tree");
            Assert.Contains("EpisodeScene [EpisodeScene]", screens[1]);
            Assert.DoesNotContain("MainScene [MainScene]", screens[1]);
            Assert.Contains("MainScene [MainScene]", screens[2]);
            Assert.DoesNotContain("EpisodeScene", screens[2]);
            Assert.Contains("is the first scene, not popped", output);
        }
    }

    [Fact]
    public void BackClosesTheTopPopupBeforeTheScene()
    {
        using (Player player = new Player(server))
        {
            string output = player.Run("call Intro.onMoveMainScene", "wait 1", "call MainScene.onClickMainButton Button_Coupon", "wait 1",
                "tree", "back", "wait 1", "tree");
            string[] screens = output.Split("> tree");
            Assert.Contains("Popup_Coupon", screens[1]);
            Assert.DoesNotContain("Popup_Coupon", screens[2]);
            Assert.Contains("MainScene [MainScene]", screens[2]);
        }
    }
}

[Collection("engine")]
public class InProcessTests
{
    [Fact]
    public void XmlParserFillsPublicFieldsByName()
    {
        List<xmlStroeData> closers = XmlParser.Read<xmlStroeData>("Xml/Store/Closer", false, false);
        Assert.Equal(4, closers.Count);
        Assert.Equal(3, closers[3].closer_index);
        Assert.False(string.IsNullOrEmpty(closers[0].closer_name));
        List<xmlData> story = XmlParser.Read<xmlData>("Xml/Episode/EP_0/Story_0", false);
        Assert.Equal("M", story[0].talk_type);
        Assert.Empty(XmlParser.Read<xmlData>("Xml/Episode/EP_9/Story_0", false));
    }

    [Fact]
    public void WWWManagerAnswersOnALaterFrame()
    {
        using (Server server = new Server("2026-01-02"))
        {
            System.Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
            List<string> answers = new List<string>();
            WWWManager manager = new GameObject("Base").AddComponent<WWWManager>();
            manager.get(7, "http://billing.example/GetServerTimeToDate");
            manager.OnHttpRequest += (id, www) => answers.Add(id + " " + www.text);
            Assert.Empty(answers);
            Simulation.Frame();
            Simulation.Frame();
            Assert.Equal(new[] { "7 {\"Item\":[{\"servertime\":\"2026-01-02\"}]}" }, answers);
        }
    }
}
