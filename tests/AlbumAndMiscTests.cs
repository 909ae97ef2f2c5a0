// Jobs 15-20 driven through the host: the album (endings, illustrations, replay), the back key on the
// scenes and popups, the video ads sample screen, CharacterManager, the small scripts and Choice_DB.
// Progress a player earns by playing (open/downloaded episodes, endings, illustrations) is seeded in
// the save folder's prefs.txt before the run (keys from src/UserInfoManager.cs, bools as ints 0/1).
using System.IO;
using System.Linq;
using Xunit;

public class AlbumAndMiscTests : IClassFixture<Server>
{
    readonly Server server;
    public AlbumAndMiscTests(Server server) { this.server = server; }

    /// <summary>
    /// The album tests seed this value next to the bare progress keys. The back-key test writes
    /// prefs.txt without it and expects Popup_Reward on the title screen.
    /// </summary>
    const string Today = "day_check=2026-12-13";

    /// <summary>The lines of the first object of that name in a tree and of everything below it.</summary>
    static string Block(string screen, string name)
    {
        // Works on the indented text that Simulation.Tree prints, where each level adds two
        // spaces. The result can be passed back in, as the Dahin checks do, to narrow the search
        // to a sub-block.
        string[] lines = screen.Split('\n');
        // This is a prefix match on the trimmed line, so the first line that merely starts with
        // the name is taken, and any scripts or values after the name on that line come along with
        // it.
        int start = System.Array.FindIndex(lines, l => l.TrimStart().StartsWith(name));
        Assert.True(start >= 0, name + " not on screen");
        // The indent of the matched line is in spaces. A line at depth 1 in the tree gives 2.
        int depth = lines[start].Length - lines[start].TrimStart().Length;
        // Keeps the matched line, then every following line indented deeper, and stops at the
        // first line at the same or a shallower indent. For "  EP_0", "    bg", "  EP_1", the
        // depth is 2, so the result is "  EP_0\n    bg".
        return string.Join("\n", lines.Skip(start).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > depth));
    }

    [Fact]
    public void AlbumShowsReachedEndingsAndIllustrationsSharesOnceAndReplaysAnEnding()
    {
        using (Player player = new Player(server))
        {
            // Episode 1 open and downloaded; heroine 1 (Dahin): ending reached, first illustration saved.
            player.Seed(Today, "open_episode_0", "download0", "ending__0_1", "save_illustillust_ep_0_1_0");
            // Clicking EP_1 before EP_0 tests a locked episode. Clicking Illust_1 before Illust_0
            // tests a locked illustration first. Twitter is called twice so that the second share
            // can be checked as unpaid.
            string output = player.Run("call Intro.onMoveMainScene", "wait 1", "call MainScene.onClickMainButton Button_Album", "wait 1",
                "tree", "click EP_1/bg", "click EP_0/bg", "wait 2",
                "call AlbumEndingScene.onClickTopToggle Toggle_Dahin", "wait 1", "tree",
                "click Object_Ch_UI_1/Illust_1/Btn_Illust_1", "click Object_Ch_UI_1/Illust_0/Btn_Illust_0", "wait 1", "back", "wait 1",
                "call Popup_Illust_MiniCut.onClickEvent Capter", "wait 1",
                "call Popup_Illust_MiniCut.onClickEvent Twitter", "wait 1", "call Popup_Illust_MiniCut.onClickEvent Twitter", "wait 1",
                "tree", "wait 3", "call Popup_Illust_MiniCut.onClickOK", "wait 2",
                // Back and forth between the tabs, then "read ending": played once, popped at its end.
                "call AlbumEndingScene.onClickTopToggle Toggle_Bobin", "call AlbumEndingScene.onClickTopToggle Toggle_Dahin", "wait 1",
                "click Object_Ch_UI_1/Illust_3/Btn_Illust_3/Btn_Ending", "wait 2", "tree",
                "call IngameScene.onClickTalkWidget", "wait 2", "call IngameScene.onClickTalkWidget", "wait 2",
                "call IngameScene.onClickTalkWidget", "wait 2", "tree",
                // Back to the list, and the same episode opens again.
                "back", "wait 3", "click EP_0/bg", "wait 1", "tree");
            // Each test reads screens[1] as the output of its first tree command, screens[2] as
            // the second, and so on.
            string[] screens = Player.Screens(output);

            // Only episode 1 was seeded as open, so EP_0 is unlocked and EP_1 keeps its Lock
            // child.
            Assert.DoesNotContain("Lock", Block(screens[1], "EP_0"));
            Assert.Contains("Lock", Block(screens[1], "EP_1"));
            Assert.Contains("(nothing is wired to EP_1/bg)", output);

            // Object_Ch_UI_1 is the Dahin tab. Its illustrations follow the seeded keys:
            // save_illustillust_ep_0_1_0 unlocks Illust_0 and ending__0_1 unlocks Illust_3.
            string dahin = Block(screens[2], "Object_Ch_UI_1");
            Assert.DoesNotContain("Lock", Block(dahin, "Illust_0"));
            Assert.Contains("Lock", Block(dahin, "Illust_1"));
            Assert.DoesNotContain("Lock", Block(dahin, "Illust_3"));
            // The sprite name repeats the episode and heroine numbers of the seeded illustration
            // key.
            Assert.Contains("Img sprite=photo_0_1_0", dahin);
            // The ending was seeded only for heroine 1, so heroine 0's ending slot stays locked.
            Assert.Contains("Lock", Block(Block(screens[2], "Object_Ch_UI_0"), "Illust_3"));

            // This comes from the click on the still-locked Illust_1.
            Assert.Contains("not save Illust", output);
            Assert.Contains("backKeyEnable : False", output);
            // The screenshot name starts with the same illustration id that the seeded save key
            // carries.
            Assert.Contains("[ScreenshotManager] save requested: illust_ep_0_1_0_", output);
            Assert.Contains("[Twitter] posted:", output);
            // This message is expected from the second Twitter call. The gem count below stays at
            // one payment.
            Assert.Contains("이미 트위터 공유에 참여하였습니다!", output);
            Assert.Contains("Popup_Illust_MiniCut", screens[3]);
            // A Twitter post pays its own 3 gems, not the Facebook share's too.
            Assert.Contains("Label_Gold \"3\"", screens[3]);
            Assert.Equal("3", player.Pref("gem"));
            // The share flag's key joins the illustration id with the share kind.
            Assert.Equal("1", player.Pref("save_illust_shareillust_ep_0_1_0Twitter_Illust"));

            // A single push shows that switching tabs back and forth before the click did not open
            // the replay twice.
            Assert.Equal(1, Player.Count(output, "ACTION_PUSHFORADD IngameScene"));
            Assert.Contains("INGAME_INDEX_INFO : Replay_Ending_0_1", output);
            // screens[4] is taken mid-replay: a story line shows and the album scene is still
            // underneath.
            Assert.Contains("나 사실 너 좋아해.", screens[4]);
            Assert.Contains("AlbumEndingScene [AlbumEndingScene]", screens[4]);
            // After three talk clicks the replay has reached its end and been popped, leaving the
            // album scene.
            Assert.DoesNotContain("IngameScene", screens[5]);
            Assert.Contains("AlbumEndingScene [AlbumEndingScene]", screens[5]);

            Assert.Contains("AlbumEndingScene [AlbumEndingScene]", screens[6]);
            // Two pushes in total: one from the first EP_0 click, one from opening it again after
            // back.
            Assert.Equal(2, Player.Count(output, "ACTION_PUSH AlbumScene -> AlbumEndingScene"));
        }
    }

    [Fact]
    public void AlbumBranchesOpenEpisodeNotDownloadedAndEndingNotReached()
    {
        using (Player player = new Player(server))
        {
            // Episode 1 is open but has no download key, so selecting it asks to download it.
            player.Seed(Today, "open_episode_0", "open_episode_1", "download0");
            string output = player.Run("call Intro.onMoveMainScene", "wait 1", "call MainScene.onClickMainButton Button_Album", "wait 1",
                "click EP_1/bg", "wait 1", "back", "wait 1", "tree",
                "call Popup_DownLoad.onClickDownYesNo Button_No", "wait 1", "click EP_0/bg", "wait 2",
                "click Object_Ch_UI_0/Illust_3/Btn_Illust_3/Btn_Ending", "click Object_Ch_UI_0/Illust_3/Btn_Illust_3", "wait 1", "tree");
            string[] screens = Player.Screens(output);
            // Open but not downloaded: the download question, which the back key does not close.
            Assert.Contains("Popup_DownLoad", Block(screens[1], "AlbumScene"));
            // Answering No leaves download1 unset, so Pref returns null.
            Assert.Null(player.Pref("download1"));
            // No ending is seeded for heroine 0, so both the ending button and its illustration
            // button refuse, one message each.
            Assert.Equal(2, Player.Count(output, "not save Ending"));
            Assert.DoesNotContain("IngameScene", output);
            Assert.DoesNotContain("Popup_Illust_MiniCut", screens[2]);
        }
    }

    [Fact]
    public void BackClosesPopupsThatAllowItElseLeavesTheScene()
    {
        using (Player player = new Player(server))
        {
            // Writes the prefs directly, one tab-separated key, type and value per line, with
            // bools as the int 1. It leaves out day_check, so the title screen opens with
            // Popup_Reward.
            File.WriteAllLines(Path.Combine(player.SaveDir, "prefs.txt"), new[] { "open_episode_0\tI\t1", "download0\tI\t1", "intro_0\tI\t1" });
            string output = player.Run("call Intro.onMoveMainScene", "wait 1", "tree", "back", "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Event", "wait 1", "back", "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Start", "wait 1", "call EpisodeScene.onClickEpButton EP_0", "wait 3",
                "call RoomScene.onClickStore", "wait 2", "tree", "back", "wait 2", "tree",
                "call Room.onClickStory", "wait 2", "call Store.onClickNowStart", "wait 3", "tree", "back", "wait 2", "tree",
                "back", "wait 2", "tree", "back", "wait 2", "tree");
            string[] s = Player.Screens(output);
            // Title: the day-check popup closes (and MainScene asks for its end ad); the gem shop closes
            // itself with the offerwall and no end ad.
            Assert.Contains("Popup_Reward", s[1]);
            Assert.DoesNotContain("Popup_Reward", s[2]);
            Assert.DoesNotContain("Popup_Gem", s[3]);
            Assert.Contains("[Offerwall] showOfferwall_FreeCharge1", output);
            // Room with the store open: back returns to the room.
            Assert.Contains("Object_Store", Block(s[4], "RoomScene"));
            Assert.Contains("Object_Room", Block(s[5], "RoomScene"));
            Assert.DoesNotContain("Object_Store", Block(s[5], "RoomScene"));
            // Story: back pops to the room, then the room to the list, the list to the title.
            Assert.Contains("IngameScene [IngameScene]", s[6]);
            Assert.Contains("RoomScene [RoomScene", s[7]);
            Assert.DoesNotContain("IngameScene", s[7]);
            Assert.Contains("EpisodeScene [EpisodeScene]", s[8]);
            Assert.DoesNotContain("RoomScene", s[8]);
            Assert.Contains("MainScene [MainScene]", s[9]);
            Assert.DoesNotContain("EpisodeScene", s[9]);
            // Only one end ad request is expected, from closing the day-check popup. Neither the
            // gem shop nor the scene exits add one.
            Assert.Equal(1, Player.Count(output, "end ad requested"));
        }
    }

    [Fact]
    public void VideoAdsSampleButtonsReachTheAdsAndLogTheFinishedVideo()
    {
        using (Player player = new Player(server))
        {
            // RunScene starts from the sample scene. The gui commands press OnGUI buttons by their
            // text.
            string output = player.RunScene("VideoAdsSample", "tree", "gui Show VideoAds", "gui Show UnityAds", "gui Show AdColony",
                "gui Show Nothing", "wait 1");
            Assert.Contains("VideoAdsSample [VideoAdsSample, BecomeVideoAds]", output);
            // UnityAds is expected to be shown twice, presumably once by the VideoAds button and
            // once by the UnityAds button.
            Assert.Equal(2, Player.Count(output, "[UnityAds] Show"));
            Assert.Contains("[AdColony] ShowV4VC", output);
            // The leading newline counts only lines that start with the finish message: three, one
            // per button that shows an ad.
            Assert.Equal(3, Player.Count(output, "\nBecomeVideoAdsFinished"));
            // Checks the output from the Nothing press onward, so that press must log no finished
            // video.
            Assert.DoesNotContain("BecomeVideoAdsFinished", output.Substring(output.IndexOf("> gui Show Nothing")));
        }
    }

    [Fact]
    public void CharacterManagerPlaysActionThenWalksAfterThreeLoops()
    {
        using (Player player = new Player(server))
        {
            // No scene is called here, so the Character object must already be in the starting
            // scene.
            string[] s = Player.Screens(player.Run("tree", "wait 2", "tree", "wait 1.5", "tree"));
            // Six spaces of indent put mSkelAnim three levels deep in the tree, directly below
            // Character.
            Assert.Contains("Character [CharacterManager]\n      mSkelAnim spine=?/default:action", s[1]);
            Assert.Contains(":action", Block(s[2], "Character"));
            // After 3.5 simulated seconds in total the animation has switched from action to
            // walking.
            Assert.Contains(":walking", Block(s[3], "Character"));
        }
    }

    [Fact]
    public void SmallScriptsLoadWhereTheScenesHoldThemAndDoTheirPart()
    {
        using (Player player = new Player(server))
        {
            File.WriteAllLines(Path.Combine(player.SaveDir, "prefs.txt"), new[] { "open_episode_0\tI\t1", "download0\tI\t1", "intro_0\tI\t1" });
            string output = player.Run("call Intro.onMoveMainScene", "wait 1", "call MainScene.onClickMainButton Button_Event", "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Start", "wait 1", "call EP_Scale.onEndAnimation", "tree",
                "call EpisodeScene.onClickEpButton EP_0", "wait 3", "call Love_Prefab.setPercent", "wait 3", "tree");
            string[] s = Player.Screens(output);
            Assert.Contains("Offerwall [Prefab_Offerwall]", s[1]);
            // After onEndAnimation the episode button's animation is shown as off.
            Assert.Contains("Prefab_Btn_EP [EP_Scale] anim= (off)", s[2]);
            Assert.Contains("[Day_Prefab]", Block(s[3], "Object_Room"));
            // Block matches the full heading text, so only the Prefab_Love object carrying
            // Love_Prefab is checked.
            Assert.Contains("Progress value=0.41", Block(s[3], "Prefab_Love [Love_Prefab]"));
        }
    }

    [Fact]
    public void ChoiceDbInitDbFailsInSqliteNetBecauseChoiceHistoryHasNoColumns()
    {
        using (Player player = new Player(server))
        {
            string output = player.Run("tree", "call Choice_DB.initDB");
            Assert.Contains("  Choice_DB [Choice_DB]", output);
            Assert.Contains("Choice_DB (SimpleSQLManager)", output);
            // The EXCEPTION prefix is how Simulation.LogException reports what a called method
            // throws.
            Assert.Contains("EXCEPTION: Cannot create a table without columns (does 'Choice_History' have public properties?)", output);
            // FileInfo.Length throws if the file is missing, so this requires game.db to exist and
            // also to be empty.
            Assert.Equal(0, new FileInfo(Path.Combine(player.SaveDir, "game.db")).Length);
        }
    }
}
