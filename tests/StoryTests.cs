// Jobs 6-11 through the host: the episode list and download, the intro, the room, playing days
// (choices, chat, call, illustration, affection, magnifier, skip) and the endings.
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Every test builds its own Player with a fresh save folder, while the class shares one Server
/// fixture. Saves left by one Run stay in that folder for the next Run of the same player, and the
/// two-run tests rely on this.
/// </summary>
public class StoryTests : IClassFixture<Server>
{
    readonly Server server;
    /// <summary>
    /// xUnit creates one Server for the whole class and passes it in, so all tests here talk to the
    /// same loopback port.
    /// </summary>
    public StoryTests(Server server) { this.server = server; }

    /// <summary>
    /// The talk-box tap moves the dialogue on by one row. Most steps below pair it with a wait, so
    /// the game runs its frames before the next command arrives.
    /// </summary>
    const string Tap = "call IngameScene.onClickTalkWidget";
    /// <summary>
    /// This goes from boot to the episode list: it leaves the intro scene, then presses Start.
    /// </summary>
    static readonly string[] Title = { "call Intro.onMoveMainScene", "wait 1", "call MainScene.onClickMainButton Button_Start", "wait 1" };
    // Download episode 1 and play its intro (row 4 walks in; row 6 fades) into the room.
    static readonly string[] DownloadAndIntro = { "call EpisodeScene.onClickEpButton EP_0", "wait 1", "call Popup_DownLoad.onClickDownYesNo Button_Yes", "wait 3",
        "call EpisodeScene.onClickEpButton EP_0", "wait 2", "call IngameScene.onClickTalkExplain mTalkBox_Explain", "wait 0.5", Tap, "wait 0.5",
        "call IngameScene.onClickTalkOther mTalkBox_Other", "wait 3", Tap, "wait 0.5", Tap, "wait 3", Tap, "wait 3" };
    /// <summary>
    /// From the room this opens the story and starts the day from the store panel. It works only
    /// once the player has reached the room, that is, after DownloadAndIntro or with the intro
    /// already saved.
    /// </summary>
    static readonly string[] StartDay = { "call Room.onClickStory", "wait 1", "call Store.onClickNowStart", "wait 2" };

    /// <summary>
    /// Single commands and command arrays are flattened into one list in the order given; for
    /// example, Cmds(Title, "tree") gives the four Title commands and then tree. Any element that
    /// is neither a string array nor a string throws at the cast.
    /// </summary>
    static string[] Cmds(params object[] parts)
    {
        return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
    }

    /// <summary>
    /// Episode 2 is locked, so tapping it opens no download popup. No closes the episode 1 popup
    /// without saving anything. Yes loads all four bundles and sets download0.
    /// </summary>
    [Fact]
    public void EpisodeListOffersTheDownloadAndSavesIt()
    {
        using (Player player = new Player(server))
        {
            string output = player.Run(Cmds(Title, "tree", "call EpisodeScene.onClickEpButton EP_1", "wait 1", "tree",
                "call EpisodeScene.onClickEpButton EP_0", "wait 1", "call Popup_DownLoad.onClickDownYesNo Button_No", "wait 1", "tree",
                "call EpisodeScene.onClickEpButton EP_0", "wait 1", "call Popup_DownLoad.onClickDownYesNo Button_Yes", "wait 0.6", "tree", "wait 2", "tree"));
            // s[0] is everything before the first tree. s[1] is the list, s[2] follows the locked
            // tap, s[3] follows No, s[4] is taken 0.6 s into the download and s[5] two seconds
            // later.
            string[] s = Player.Screens(output);
            Assert.Contains("Label_EP_Title \"3월, 새 학기\"", s[1]);
            Assert.Contains("Sprite_EP sprite=Image/Episode/p14_img_episode1\n", s[1]);
            Assert.Contains("Label \"EP1 클리어 후 오픈\"", s[1]);
            Assert.Contains("Sprite_EP sprite=Image/Episode/p14_img_episode1_x", s[1]);
            Assert.Contains("Sprite_Cnt_0 sprite=Image/Episode/p14_page_number_on", s[1]);
            // Two episodes are shown: page dot 0 is lit and no Sprite_Cnt_2 is drawn.
            Assert.DoesNotContain("Sprite_Cnt_2", s[1]);
            Assert.DoesNotContain("Popup_DownLoad(Clone)", s[2]);
            Assert.DoesNotContain("Popup_DownLoad(Clone)", s[3]);
            // At 0.6 s the popup is still up and already counts all four bundles; the log shows
            // the last bundle loading as 4 / 4.
            Assert.Contains("mLabel_Percent \"100%\"", s[4]);
            Assert.Contains("mLabel_Cnt \"4 / 4\"", s[4]);
            Assert.Contains("assetBundle loaded : illust_0 (4 / 4)", output);
            Assert.Contains("[Toast] 다운로드가 완료되었습니다!", output);
            Assert.DoesNotContain("Popup_DownLoad(Clone)", s[5]);
            Assert.Equal("1", player.Pref("download0"));
            // Only the episode that was downloaded is marked; download1 is never written.
            Assert.Null(player.Pref("download1"));
        }
    }

    [Fact]
    public void DownloadWithTheServerDownSavesNothing()
    {
        // Port 1 on loopback stands in for a closed port, so each request the host makes fails.
        using (Player player = new Player("http://127.0.0.1:1"))
        {
            string output = player.Run(Cmds(Title, "call EpisodeScene.onClickEpButton EP_0", "wait 1",
                "call Popup_DownLoad.onClickDownYesNo Button_Yes", "wait 3", "tree"));
            Assert.Contains("assetBundle download error : http://cdn.gamestudio.example/Kimchangsik/Android/photo_0", output);
            // The counter stays at 0 / 4. Neither the completion toast nor download0 follows, so a
            // failed download saves nothing.
            Assert.Contains("mLabel_Cnt \"0 / 4\"", Player.Screens(output)[1]);
            Assert.DoesNotContain("다운로드가 완료되었습니다", output);
            Assert.Null(player.Pref("download0"));
        }
    }

    [Fact]
    public void IntroThenDaysPlayThroughToTheRoom()
    {
        using (Player player = new Player(server))
        {
            // No gems are seeded and the player ends with 5. The magnifier therefore gets the
            // empty-gem prompt, and so does the paid action choice costing 10; both are turned
            // down with No. The chat list and the call are each tapped through several times
            // before the illustration and the affection popup.
            string output = player.Run(Cmds(Title, DownloadAndIntro, "tree", StartDay, "tree", "wait 4", Tap, "wait 0.5", Tap, "wait 1",
                // the magnifier with 5 gems, then the choice
                "call IngameScene.onClickGlass", "wait 1", "call Popup_Glass.onClickBuyGlass Button_Yes", "wait 1", "tree",
                "call Popup_Move_Offerwall.onClickYesNo Button_No", "call Popup_Glass.onClickBuyGlass Button_No", "wait 0.5",
                "call IngameScene.onClickDefalutChoice Choice_0", "wait 2", Tap, "wait 0.5", Tap, "wait 1",
                // the paid action choice costs 10: refused; the free one
                "call IngameScene.onClickActionChoice Choice_2", "wait 0.5", "tree", "call Popup_Move_Offerwall.onClickYesNo Button_No",
                "call IngameScene.onClickActionChoice Choice_0", "wait 2", Tap, "wait 1",
                "call IngameScene.onClickKakaoList", "wait 0.5", "call IngameScene.onClickKakaoList", "wait 0.5", "tree",
                "call IngameScene.onClickKakaoList", "wait 0.5", "call IngameScene.onClickCall", "wait 0.5", "call IngameScene.onClickCall", "wait 0.5", "tree",
                "call IngameScene.onClickCall", "wait 0.5", Tap, "wait 5.5", "tree", "call Popup_Illust_MiniCut.onClickOK", "wait 2", Tap, "wait 3", "tree",
                "wait 6", "tree"));
            // The screens in order: s[1] the room after the intro, s[2] the day's cover, s[3] the
            // refused magnifier, s[4] the refused paid choice, s[5] the chat, s[6] the call, s[7]
            // the illustration popup, s[8] the affection popup and s[9] the room again.
            string[] s = Player.Screens(output);
            // intro: its end saves the flag, buys and wears closer 0, and the room opens over the list
            Assert.Contains("INGAME_INDEX_INFO : Intro_0", output);
            Assert.Contains("BCSceneManager ACTION_INSERT EpisodeScene -> RoomScene", output);
            Assert.Contains("mLabel_Month \"3월\"", s[1]);
            // The tree text is matched with its indentation, which ties the Select marker to day
            // 1's plain sprite rather than to a later day.
            Assert.Contains("_bg button=p15_btn_day\n              _day sprite=p15_btn_day_1\n              Select", s[1]);
            Assert.Contains("_day sprite=p15_btn_day_2_x", s[1]);
            Assert.Contains("Label \"5일미획득\"", s[1]);
            // the day: cover, magnifier refused, choices, chat, call, illustration, affection popup
            Assert.Contains("INGAME_INDEX_INFO : 0_0", output);
            Assert.Contains("Cover_Date \"3월 2일\"", s[2]);
            Assert.Contains("mLabel_Ment \"보석이 부족합니다.\\n무료충전소로 이동할까요?\"", s[3]);
            Assert.Contains("Label_Text \"물론이지, 보빈아.\"", s[3]);
            Assert.Contains("mLabel_Ment \"보석이 부족합니다.", s[4]);
            Assert.Contains("Label \"응, 방금 왔어.\"", s[5]);
            Assert.Contains("mLabel_Call_Name \"김창식\"", s[6]);
            Assert.Contains("Label \"통화는 한참 이어졌다.\"", s[6]);
            Assert.Contains("Popup_Illust_MiniCut(Clone)", s[7]);
            Assert.Contains("mLabel_Love_Crr \"호감도 25%\"", s[8]);
            // The label's 25% shows up as 0.25 on the progress bar, which runs from 0 to 1, and as
            // 25 in save_love0_0.
            Assert.Contains("mProgress value=0.25", s[8]);
            Assert.Contains("RoomScene [RoomScene", s[9]);
            Assert.Contains("Label_Percent \"25%\"", s[9]);
            Assert.Contains("Label \"5일획득\"", s[9]);
            Assert.Equal("1", player.Pref("intro_0"));
            Assert.Equal("1", player.Pref("buy_closer0"));
            Assert.Equal("1", player.Pref("equip_closer0"));
            Assert.Equal("5", player.Pref("gem"));
            // The refused magnifier leaves save_buy_glass_0 unset, and gem stays at 5 because both
            // paid offers were declined.
            Assert.Null(player.Pref("save_buy_glass_0"));
            // Choice_0 was picked at both of day 0's choices, so both saved indexes are 0.
            Assert.Equal("0", player.Pref("save_select_button_0_0_0"));
            Assert.Equal("0", player.Pref("save_select_button_0_0_1"));
            Assert.Equal("25", player.Pref("save_love0_0"));
            Assert.Equal("1", player.Pref("save_illustillust_ep_0_0_0"));
            Assert.Equal("1", player.Pref("save_story_0_0"));
            // The index counts finished days: after day 0 it is 1, so the room offers day 1 next.
            Assert.Equal("1", player.Pref("save_story_index__0"));

            // later: day 3 is not reached yet, day 2 is; two more days, then the review popup
            output = player.Run(Cmds(Title, "call EpisodeScene.onClickEpButton EP_0", "wait 4", "click Month/2/_bg", "click Month/1/_bg", "wait 0.5", "tree",
                StartDay, Tap, "wait 0.5", Tap, "wait 1", "call IngameScene.onClickDefalutChoice Choice_1", "wait 2", Tap, "wait 0.5", Tap, "wait 5.5",
                "call Popup_Illust_MiniCut.onClickOK", "wait 9", StartDay, Tap, "wait 0.5", Tap, "wait 1",
                "call IngameScene.onClickDefalutChoice Choice_2", "wait 2", Tap, "wait 0.5", Tap, "wait 9", "tree",
                "call Popup_Review.onClickReview", "pause", "resume", "wait 0.5", "call Popup_Review.onClickReview", "wait 1", "tree"));
            // This second run uses the same save folder. s[1] is the room after tapping day 3's
            // and then day 2's button, s[2] shows the review popup after two more days, and s[3]
            // follows the review presses.
            s = Player.Screens(output);
            // Tapping the unreached day 3 does not move the room to index 2.
            Assert.DoesNotContain("RoomScene    index : 2", output);
            Assert.Contains("_day sprite=p15_btn_day_2_x\n              Select", s[1]);
            Assert.Contains("INGAME_INDEX_INFO : 0_1", output);
            Assert.Contains("INGAME_INDEX_INFO : 0_2", output);
            Assert.Contains("Popup_Review(Clone)", s[2]);
            // The first review press logs the OpenURL. After a pause, a resume and a second press
            // the popup is gone and review is saved as 1.
            Assert.Contains("[OpenURL] https://share.example/app", output);
            Assert.DoesNotContain("Popup_Review(Clone)", s[3]);
            // Choice_1 on day 1 gives heroine 1 an affection of 10.
            Assert.Equal("10", player.Pref("save_love0_1"));
            Assert.Equal("1", player.Pref("save_story_0_2"));
            // Three days are now done, so the index reads 3.
            Assert.Equal("3", player.Pref("save_story_index__0"));
            Assert.Equal("1", player.Pref("review"));
        }
    }

    [Fact]
    public void WalkOutsEndAndMoveTheirOwnCharacter()
    {
        using (Player player = new Player(server))
        {
            // the game data with day 1 replaced: left and right walk out together, then the centre walks in and out
            string from = Path.Combine(AppContext.BaseDirectory, "../../../../Resources");
            // Pointing Data at a copy inside the save folder lets the test rewrite day 1 without
            // touching the shared game data. Dispose deletes the copy along with the saves.
            player.Data = Path.Combine(player.SaveDir, "Resources");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Each file keeps its relative path because the source prefix is swapped for the
                // copy's root. The parent folders have to exist before File.Copy is called.
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(from, player.Data)));
                File.Copy(file, file.Replace(from, player.Data));
            }
            // The replacement day places characters left and right, walks both out in one row,
            // then walks a centre character in and out. The opening and closing row types are kept
            // as they stand.
            File.WriteAllText(Path.Combine(player.Data, "Xml/Episode/EP_0/Story_0.xml"), "<rows><row type=\"0\"/>" +
                "<row type=\"1000\" character_L=\"b1_changshick\" character_R=\"g2_dahin\"/><row type=\"1000\" action=\"L_R_Out\"/>" +
                "<row type=\"1000\" character_C=\"g3_hasol\" action=\"Invisible_L_C_In\"/><row type=\"1000\" action=\"Invisible_L_C_Out\"/><row type=\"100\"/></rows>");
            // s[1] is taken after the tap that follows the joint walk-out, and s[2] after the next
            // tap.
            string[] s = Player.Screens(player.Run(Cmds(Title, DownloadAndIntro, StartDay, Tap, "wait 4", Tap, "wait 3", "tree", Tap, "wait 0.5", "tree")));
            // after the walk out the next tap goes on: the centre walks in; its walk out moves the centre, not the right
            Assert.Contains("mSpine_Ch_C spine=Spine/g3_hasol_SkeletonData/look1:face1\n", s[1]);
            Assert.Contains("mSpine_Ch_C spine=Spine/g3_hasol_SkeletonData/look1:face1_w\n", s[2]);
            // The right character keeps the plain face1 while the centre switches to face1_w.
            Assert.Contains("mSpine_Ch_R spine=Spine/g2_dahin_SkeletonData/look1:face1\n", s[2]);
        }
    }

    [Fact]
    public void MagnifierMarksTheBestAnswerForFiftyGems()
    {
        using (Player player = new Player(server))
        {
            // gem=50 is seeded, yet the gem count ends at 5, so the 50-gem magnifier is paid from
            // 55. That total includes the 5 gems the player holds without seeding, as in the
            // previous test.
            player.Seed("gem=50");
            string output = player.Run(Cmds(Title, DownloadAndIntro, StartDay, "wait 4", Tap, "wait 0.5", Tap, "wait 1", "tree",
                "call IngameScene.onClickGlass", "wait 1", "call Popup_Glass.onClickBuyGlass Button_Yes", "wait 1", "tree",
                "call IngameScene.onClickDefalutChoice Choice_0", "wait 2"));
            string[] s = Player.Screens(output);
            Assert.Contains("mBtn_Choice_Defalut_0 button=Image/Choice/p05_btn_talk\n", s[1]);
            Assert.Contains("mBtn_Glass", s[1]);
            // After the purchase only the best answer, Choice_0, gets the _hint sprite. The
            // magnifier button is removed and the purchase confirmation is shown.
            Assert.Contains("mBtn_Choice_Defalut_0 button=Image/Choice/p05_btn_talk_hint", s[2]);
            Assert.Contains("mBtn_Choice_Defalut_1 button=Image/Choice/p05_btn_talk\n", s[2]);
            Assert.DoesNotContain("mBtn_Glass", s[2]);
            Assert.Contains("mLabel_Item \"에피소드 1 돋보기로 모든 선택지 정답 찾기\"", s[2]);
            Assert.Equal("5", player.Pref("gem"));
            Assert.Equal("1", player.Pref("save_buy_glass_0"));
            // Picking the hinted choice saves an affection of 20 for heroine 0.
            Assert.Equal("20", player.Pref("save_love0_0"));
        }
    }

    [Fact]
    public void EndingsSaveTheEndingClearTheEpisodeAndOpenTheNext()
    {
        using (Player player = new Player(server))
        {
            // These saves put the player on the last day: days 0 to 6 done, index 7, and 35
            // affection for heroine 0.
            string[] lastDay = { "save_story_0_0=1", "save_story_0_1=1", "save_story_0_2=1", "save_story_0_3=1", "save_story_0_4=1",
                "save_story_0_5=1", "save_story_0_6=1", "save_story_index__0=7", "save_love0_0=35" };
            // closer 3 bought: +20 to every heroine
            player.Seed(lastDay.Concat(new[] { "buy_closer3=1" }).ToArray());
            // These taps and Choice_1 lead from the start of the day to the ending choice.
            string[] toEnding = { Tap, "wait 0.5", Tap, "wait 1", "call IngameScene.onClickDefalutChoice Choice_1", "wait 2", Tap, "wait 0.5", Tap, "wait 1" };
            // s[1] is the room, s[2] the ending choice, s[3] the ending's info popup, s[4] the
            // episode list after Back.
            string output = player.Run(Cmds(Title, DownloadAndIntro, "tree", StartDay, toEnding, "tree",
                "call IngameScene.onClickEndingChoice Choice_0", "wait 2", Tap, "wait 0.5", Tap, "wait 5.5",
                "call Popup_Illust_MiniCut.onClickOK", "wait 2", Tap, "wait 1", "tree",
                "call Popup_Ending_.onClickEvent Twitter", "wait 1", "call Popup_Ending_.onClickEvent Twitter", "wait 1",
                "call Popup_Ending_.onClickEvent Back", "wait 2", "tree"));
            string[] s = Player.Screens(output);
            Assert.Contains("_day sprite=p15_btn_day_7\n", s[1]);
            Assert.Contains("_day sprite=p15_btn_day_8_x\n              Select", s[1]);
            // The 55% is the saved 35 plus the 20 that closer 3 adds.
            Assert.Contains("Label_Percent \"55%\"", s[1]);
            Assert.Contains("mBtn_Choice_Ending_0 button=Image/Choice/p05_btn_talk\n", s[2]);
            Assert.Contains("mBtn_Choice_Ending_1 button=Image/Choice/p05_btn_talk_x\n      Love\n        Percent \"20%\"", s[2]);
            Assert.Contains("Label_Info \"[778AABFF]윤보빈 엔딩을\\n획득하였습니다.[-]\"", s[3]);
            // The first share event pays 3 gems and the second only gets the already-joined toast.
            // That makes 8 gems: the 5 the player holds plus 3.
            Assert.Contains("[Toast] 3 보석을 획득하였습니다!", output);
            Assert.Contains("[Toast] 이미 트위터 공유에 참여하였습니다!", output);
            Assert.Contains("EpisodeScene [EpisodeScene]", s[4]);
            Assert.Equal("8", player.Pref("gem"));
            Assert.Equal("1", player.Pref("ending__0_0"));
            Assert.Equal("1", player.Pref("clear_episode_0"));
            Assert.Equal("1", player.Pref("open_episode_1"));
            // Clearing resets the episode: its affection, day flags and index go back to 0, and a
            // saved choice becomes -1. The ending, clear and open flags stay set.
            Assert.Equal("0", player.Pref("save_love0_0"));
            Assert.Equal("0", player.Pref("save_story_0_6"));
            Assert.Equal("0", player.Pref("save_story_index__0"));
            Assert.Equal("-1", player.Pref("save_select_button_0_7_0"));

            // the next episode is open; a cleared episode offers skip; the solo ending (Choice_3) shows Popup_Ending
            player.Seed(lastDay);
            // The second run seeds the last day again, without closer 3. s[1] is the list, s[2]
            // the day offering skip, s[3] after skip, s[4] the solo ending popup, s[5] the list
            // after OK.
            output = player.Run(Cmds(Title, "tree", "call EpisodeScene.onClickEpButton EP_0", "wait 4", StartDay, "tree",
                "call IngameScene.onClickSkip", "wait 1", "tree", "call IngameScene.onClickDefalutChoice Choice_0", "wait 2", Tap, "wait 0.5", Tap, "wait 1",
                "call IngameScene.onClickEndingChoice Choice_3", "wait 2", Tap, "wait 0.5", "call IngameScene.onClickTalkExplain mTalkBox_Explain", "wait 1", "tree",
                "call Popup_Ending.onClickEndingOk", "wait 1", "tree"));
            s = Player.Screens(output);
            // open_episode_1 now shows episode 2's own image and drops the label about clearing
            // episode 1.
            Assert.Contains("Sprite_EP sprite=Image/Episode/p14_img_episode2", s[1]);
            Assert.DoesNotContain("EP1 클리어 후 오픈", s[1]);
            Assert.Contains("mBtn_Skip", s[2]);
            Assert.Contains("Label_Text \"고마워, 같이 하자.\"", s[3]);
            Assert.Contains("mLabel_Ending_Title \"솔로 엔딩\"", s[4]);
            Assert.Contains("EpisodeScene [EpisodeScene]", s[5]);
            // The solo ending is stored under index 3, the choice that reached it.
            Assert.Equal("1", player.Pref("ending__0_3"));
            Assert.Equal("0", player.Pref("save_love0_2"));
        }
    }
}
