// Jobs 12-14: the room's store (closers, presents, potion) and the special days 4 (date) and 6 (potion).
// Tests past the intro start from a written save (prefs.txt): intro seen, closer 0 worn, the story days
// already played, and 200 gems - more than a new player can earn in a few steps (5 daily + 50 coupon +
// 5 videos). The special-day cards are pressed through the button path the code parses
// (card name + 1-based number, e.g. mDatePresent2/bg/Button/Buy).
using System.Linq;
using Xunit;

public class StoreTests : IClassFixture<Server>
{
    readonly Server server;
    public StoreTests(Server server) { this.server = server; }

    static readonly string[] ToRoom = { "call Intro.onMoveMainScene", "wait 2", "call MainScene.onClickMainButton Button_Start", "wait 1",
        "call EpisodeScene.onClickEpButton EP_0", "wait 4" };
    static readonly string[] StartDay = { "call Room.onClickStory", "wait 1.5", "call Store.onClickNowStart" };
    static readonly string[] ToSpecialDay = ToRoom.Concat(StartDay).ToArray();
    /// <summary>Plays the story day before a special day (3 or 5) to its end, back in the room, as a player reaches the give-up.</summary>
    static readonly string[] PlayDay = StartDay.Concat(new[] { "wait 3", "call IngameScene.onClickTalkWidget", "wait 2", "call IngameScene.onClickTalkWidget",
        "wait 2", "call IngameScene.onClickTalkWidget", "wait 2", "call IngameScene.onClickDefalutChoice Choice_0", "wait 2",
        "call IngameScene.onClickTalkWidget", "wait 2", "call IngameScene.onClickTalkWidget", "wait 5" }).ToArray();

    /// <summary>A player whose episode 1 intro is seen and whose days before <paramref name="day"/> are played.</summary>
    Player Seeded(int day, int gems)
    {
        Player player = new Player(server);
        player.Seed("day_check=2026-12-13", "download0", "intro_0", "open_episode_0", "buy_closer0", "equip_closer0", "save_episode_index=0",
            "gem=" + gems, "save_story_index__0=" + day);
        player.Seed(Enumerable.Range(0, day).Select(d => "save_story_0_" + d).ToArray());
        return player;
    }

    static string Output;

    /// <summary>The screens the tree commands printed (each cut before the next command); the whole log stays in Output.</summary>
    static string[] Run(Player player, params string[][] parts)
    {
        Output = player.Run(parts.SelectMany(p => p).ToArray());
        return Player.Screens(Output).Select(t => t.Split("\n> ")[0] + "\n").ToArray();
    }

    /// <summary>The tree lines from the object named start up to the next one named end.</summary>
    static string Block(string screen, string start, string end)
    {
        int from = screen.IndexOf(" " + start + "\n");
        int to = screen.IndexOf(" " + end + "\n", from);
        return screen.Substring(from, to - from);
    }

    [Fact]
    public void NewPlayerBuysWearsAndTriesOnClosers()
    {
        using (Player player = new Player(server))
        {
            string[] intro = Enumerable.Range(0, 8).SelectMany(i => new[] { "call IngameScene.onClickTalkWidget", "wait 1.5" }).ToArray();
            string output = player.Run(new[] { new[] { "call Intro.onMoveMainScene", "wait 2", "call MainScene.onClickMainButton Button_Coupon", "wait 1",
                "type mLabel_Coupon GEMS-0050-GIFT", "call Popup_Coupon.onClickCoupon Button_Coupon", "wait 3",
                "call MainScene.onClickMainButton Button_Start", "wait 1", "call EpisodeScene.onClickEpButton EP_0", "wait 0.5",
                "call Popup_DownLoad.onClickDownYesNo Button_Yes", "wait 3", "call EpisodeScene.onClickEpButton EP_0", "wait 3" }, intro, new[] {
                "wait 4", "call RoomScene.onClickStore", "wait 1.5", "tree",
                "click Closer_2/bg/Item_Bg/Button_Buy", "wait 1", "tree",
                "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1", "tree", "prefs",
                "call Popup_Buy_Look_Confirm.onClickClose", "wait 1",
                "click Closer_3/bg/Item_Bg/Button_Free", "wait 3", "prefs",
                "click Closer_1/bg/Item_Bg/Button_Free", "wait 3", "tree", "prefs",
                "click Closer_0/bg/Item_Bg/Button_Buy", "wait 1", "tree" } }.SelectMany(c => c).ToArray());
            string[] s = Player.Screens(output), prefs = output.Split("> prefs");
            // The rows from Xml/Store/Closer (named in reverse): worn closer 0, prices on the others.
            Assert.Contains("Label_Gold \"55\"", s[1]);
            Assert.Contains("착용중", Block(s[1], "Closer_3", "Closer_2"));
            Assert.Contains("Label_Item_Name \"터프가이\"", Block(s[1], "Closer_2", "Closer_1"));
            Assert.Contains("Label_Gold \"100\"", Block(s[1], "Closer_0", "mStore_Present_UI"));
            Assert.Contains("mLabel_Title \"터프가이\"", s[2]);
            // Yes: 30 gems spent, bought and worn, the look popup tells it.
            Assert.Contains("Label_Gold \"25\"", s[3]);
            Assert.Contains("Label_Info \"[778AABFF]터프가이 구매완료[-]", s[3]);
            Assert.Contains("착용중", Block(s[3], "Closer_2", "Closer_1"));
            Assert.Contains("착용하기", Block(s[3], "Closer_3", "Closer_2"));
            Assert.Contains("buy_closer1 = 1", prefs[1]);
            Assert.Contains("equip_closer1 = 1", prefs[1]);
            Assert.Contains("save_hero_look = look5", prefs[1]);
            // "착용하기" puts closer 0 back on and saves it.
            Assert.Contains("equip_closer0 = 1", prefs[2]);
            Assert.Contains("save_hero_look = look1", prefs[2]);
            // "입어보기" only shows 남친룩: nothing bought, the saved look unchanged.
            Assert.Contains("mSpine_Test spine=?/look3", s[4]);
            Assert.DoesNotContain("buy_closer2", prefs[3]);
            Assert.Contains("save_hero_look = look1", prefs[3]);
            // 100 gems asked, 25 owned: the empty-gem prompt, no buy popup.
            Assert.Contains("mLabel_Ment \"보석이 부족합니다.\\n무료충전소로 이동할까요?\"", s[5]);
            Assert.DoesNotContain("Popup_Date_Buy", s[5]);
            Assert.Equal("25", player.Pref("gem"));
        }
    }

    [Fact]
    public void CharmBarFollowsTheSavedCharm()
    {
        using (Player player = Seeded(0, 200))
        {
            string[] s = Run(player, ToRoom, new[] { "call RoomScene.onClickStore", "wait 1.5",
                "click Closer_1/bg/Item_Bg/Button_Buy", "wait 1", "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1",
                "call Popup_Buy_Look_Confirm.onClickClose", "wait 5", "tree",
                "click Closer_0/bg/Item_Bg/Button_Buy", "wait 1", "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1",
                "call Popup_Buy_Look_Confirm.onClickClose", "wait 8", "tree" });
            // 남친룩 adds 30 charm, 아이돌 fills it to 100; the bar runs up to the saved value.
            Assert.Contains("mLabel_Charm_Percent \"30%\"", s[1]);
            Assert.Contains("mLabel_Charm_Percent \"100%\"", s[2]);
            Assert.Equal("100", player.Pref("save_charming"));
            Assert.Equal("40", player.Pref("gem"));
        }
    }

    [Fact]
    public void PresentBoughtInTheStoreOpensItsSpecialDate()
    {
        using (Player player = Seeded(4, 200))
        {
            string[] s = Run(player, ToRoom, new[] { "call RoomScene.onClickStore", "wait 1.5", "call Store.onClickToggle Present", "wait 0.5", "tree",
                "click Present_1/bg/Item_Bg/Button_Buy", "wait 1", "tree",
                "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1", "tree", "call Popup_Buy_Confirm.onClickOK", "wait 1",
                "call Store.onClickBackRoom", "wait 2", "call Room.onClickStory", "wait 1.5", "call Store.onClickNowStart",
                "call SpecialDate.onClickStory mDatePresent2/bg/Button/Story", "wait 3", "tree",
                "call SpecialDate.onClickStory mDatePresent2/bg/Button/Story", "wait 2", "tree" });
            // Specail_Date_1: three heroines, 30 gems each.
            Assert.Contains("Label \"보빈과 영화 데이트\"", s[1]);
            Assert.Contains("Label \"하솔과 공원 데이트\"", s[1]);
            Assert.Contains("Label_Gold \"30\"", Block(s[1], "Present_1", "Present_2"));
            Assert.Contains("mLabel_Title \"다흰에게 책갈피 선물\"", s[2]);
            // Bought: saved, gems spent, Get in place of Buy, the confirm popup.
            Assert.Contains("Button_Get", Block(s[3], "Present_1", "Present_2"));
            Assert.DoesNotContain("Button_Buy", Block(s[3], "Present_1", "Present_2"));
            Assert.Contains("mLabel_Item \"다흰에게 책갈피 선물\"", s[3]);
            Assert.Equal("1", player.Pref("save_specail_date_0_1"));
            Assert.Equal("170", player.Pref("gem"));
            // Day 4: the date panel shows Story on the bought card; a tap before the hero's entrance ends is ignored.
            Assert.Contains("Label_1 \"다흰에게\"", s[4]);
            Assert.Contains("Story", Block(s[4], "mDatePresent_1", "mDatePresent_2"));
            Assert.Contains("Label \"30\"", Block(s[4], "mDatePresent_0", "mDatePresent_1"));
            Assert.DoesNotContain("IngameScene", s[4]);
            // Story: the date of heroine 2 plays (Story_4_1).
            Assert.Contains("INGAME_INDEX_INFO : 0_4_1", Output);
            Assert.Contains("IngameScene [IngameScene]", s[5]);
        }
    }

    [Fact]
    public void SpecialDateGivenUpWithOrWithoutAPresent()
    {
        using (Player none = Seeded(3, 10))
        using (Player bought = Seeded(3, 200))
        {
            string[] s = Run(none, ToRoom, PlayDay, StartDay, new[] { "wait 3", "call SpecialDate.onClickBuy mDatePresent1/bg/Button/Buy", "wait 1",
                "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1", "tree",
                "call SpecialDate.onClickGiveup", "wait 1", "tree",
                "call Popup_Room_DateTry.onClickCloseTry Button_Close", "wait 4", "tree" });
            // Too few gems for the present: the offerwall prompt, nothing saved.
            Assert.Contains("Popup_Move_Offerwall", s[1]);
            Assert.Null(none.Pref("save_specail_date_0_0"));
            // Nothing bought: giving up asks first; its close button gives the day up.
            Assert.Contains("Popup_Date_Try(Clone) [Popup_Room_DateTry]", s[2]);
            Assert.DoesNotContain("Popup_Date_Try", s[3]);
            Assert.DoesNotContain(" Panel_SpecailDate\n", s[3]);
            Assert.Contains("_day sprite=p15_btn_day_5\n", s[3]);
            Assert.Equal("1", none.Pref("save_story_0_3"));
            Assert.Equal("1", none.Pref("save_story_0_4"));
            Assert.Equal("5", none.Pref("save_story_index__0"));

            s = Run(bought, ToRoom, PlayDay, StartDay, new[] { "wait 3", "call SpecialDate.onClickBuy mDatePresent3/bg/Button/Buy", "wait 1",
                "call Popup_Date_Buy.onClickBuy Button_Yes", "wait 1", "call Popup_Buy_Confirm.onClickOK", "wait 1",
                "call SpecialDate.onClickGiveup", "wait 4", "tree" });
            // With a present bought, giving up needs no question: the day is done and the room is back.
            Assert.DoesNotContain("Popup_Date_Try", s[1]);
            Assert.DoesNotContain(" Panel_SpecailDate\n", s[1]);
            Assert.Contains("RoomSceneBG", s[1]);
            Assert.Equal("1", bought.Pref("save_specail_date_0_2"));
            Assert.Equal("1", bought.Pref("save_story_0_4"));
            Assert.Equal("5", bought.Pref("save_story_index__0"));
        }
    }

    [Fact]
    public void PotionBoughtInTheStorePlaysItsTransform()
    {
        using (Player rich = Seeded(0, 200))
        using (Player poor = Seeded(0, 79))
        {
            string[] buy = { "call RoomScene.onClickStore", "wait 1.5", "call Store.onClickToggle Potion", "wait 0.5", "tree",
                "click Potion_0/bg/Item_Bg/Button_Buy", "wait 1", "tree", "call Popup_Potion_Buy.onClickBuy Button_Yes", "wait 1", "tree" };
            string[] s = Run(rich, ToRoom, buy, new[] { "call PotionTransform.PotionTransformEnd", "wait 3", "tree" });
            Assert.Contains("Label \"에피소드 1\\n투명물약\"", s[1]);
            Assert.Contains("Label_Gold \"80\"", Block(s[1], "Potion_0", "mPrefab_Closer"));
            Assert.Contains("mLabel_Gem \"80\"", s[2]);
            // Yes: potion saved, 80 gems spent, Get shown and the transform playing.
            Assert.Contains("PotionTransform(Clone) [PotionTransform]", s[3]);
            Assert.Contains(" Particle playing\n", s[3]);
            Assert.Contains("Button_Get", Block(s[3], "Potion_0", "mPrefab_Closer"));
            Assert.Contains("Label_Gold \"120\"", s[3]);
            Assert.Equal("1", rich.Pref("save_potion__0"));
            // Its end fades it out and confirms the purchase.
            Assert.DoesNotContain("PotionTransform(Clone)", s[4]);
            Assert.Contains("mLabel_Item \"에피소드 1 투명물약\"", s[4]);

            s = Run(poor, ToRoom, buy);
            Assert.Contains("Popup_Move_Offerwall", s[3]);
            Assert.DoesNotContain("PotionTransform(Clone)", s[3]);
            Assert.Null(poor.Pref("save_potion__0"));
            Assert.Equal("79", poor.Pref("gem"));
        }
    }

    [Fact]
    public void SpecialPotionTalkThenBuyStoryOrGiveUp()
    {
        using (Player buyer = Seeded(6, 200))
        using (Player quitter = Seeded(5, 200))
        {
            string[] talk = Enumerable.Range(0, 4).SelectMany(i => new[] { "call SpecialPotion.onClickTalkWidget", "wait 1.5" }).ToArray();
            string[] s = Run(buyer, ToSpecialDay, new[] { "wait 3", "tree" }, talk, new[] { "tree",
                "call SpecialPotion.onClickBuy", "wait 1", "call Popup_Potion_Buy.onClickBuy Button_Yes", "wait 1", "tree",
                "call PotionTransform.PotionTransformEnd", "wait 3", "call Popup_Buy_Confirm.onClickOK", "wait 1",
                "call SpecialPotion.onClickStory Potion_2/bg/Button/Story", "wait 3", "tree" });
            // Specail_Potion_1: the talk, then the shop view at 80 gems.
            Assert.Contains("Label_Box \"이대로는 아무도 나를 봐주지 않아...\"", s[1]);
            Assert.Contains(" Potion_Before\n", s[2]);
            Assert.Contains("mLabel_Before_Price \"80\"", s[2]);
            Assert.Equal("1", buyer.Pref("save_potion_talk__0"));
            // Bought: the potion saved, the after view and the transform.
            Assert.Contains(" Potion_After\n", s[3]);
            Assert.DoesNotContain(" Potion_Before\n", s[3]);
            Assert.Contains("PotionTransform(Clone)", s[3]);
            Assert.Equal("1", buyer.Pref("save_potion__0"));
            Assert.Equal("120", buyer.Pref("gem"));
            // Story: the potion day of heroine 2 plays (Story_6_1).
            Assert.Contains("INGAME_INDEX_INFO : 0_6_1", Output);
            Assert.Contains("IngameScene [IngameScene]", s[4]);

            s = Run(quitter, ToRoom, PlayDay, StartDay, new[] { "wait 3" }, talk, new[] { "call SpecialPotion.onClickBeforeGiveup", "wait 1", "tree",
                "call Popup_Room_DateTry.onClickCloseTry Button_Close", "wait 4", "tree" });
            Assert.Contains("Popup_Date_Try(Clone) [Popup_Room_DateTry]", s[1]);
            Assert.DoesNotContain(" Panel_SpecialPotion\n", s[2]);
            Assert.Contains("_day sprite=p15_btn_day_7\n", s[2]);
            Assert.Equal("1", quitter.Pref("save_story_0_5"));
            Assert.Equal("1", quitter.Pref("save_story_0_6"));
            Assert.Equal("7", quitter.Pref("save_story_index__0"));
            Assert.Null(quitter.Pref("save_potion__0"));
        }
    }
}
