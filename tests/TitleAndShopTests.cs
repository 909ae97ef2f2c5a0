// Jobs 1-5: the title menu, the daily gem reward, sound on/off, coupons and the gem shop, driven through the host.
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// One Server is shared by every test in the class through the xUnit class fixture; tests that must
/// move the server date or stop the server build their own Server instead.
/// </summary>
public class TitleAndShopTests : IClassFixture<Server>
{
    readonly Server server;
    public TitleAndShopTests(Server server) { this.server = server; }

    /// <summary>
    /// Each Run starts with this call so the script begins at the title scene. Prefs persist across
    /// Run calls on the same Player: the daily test reads a gem count after a second run and finds
    /// it kept.
    /// </summary>
    const string Title = "call Intro.onMoveMainScene";

    [Fact]
    public void TitleButtonsOpenTheirScenesAndPopups()
    {
        using (Player player = new Player(server))
        {
            // Each "tree" dumps the scene tree, and each "back" between buttons returns to the
            // title before the next button is tried.
            string output = player.Run(Title, "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Start", "wait 1", "tree", "back", "wait 1",
                "call MainScene.onClickMainButton Button_Album", "wait 1", "tree", "back", "wait 1",
                "call MainScene.onClickMainButton Button_Coupon", "wait 1", "tree", "back", "wait 1",
                "call MainScene.onClickMainButton Button_Event", "wait 1", "tree", "back", "wait 1",
                "call MainScene.onClickAccount", "back", "wait 1", "back");
            // s[0] is the log before the first tree, and s[i] starts at the i-th tree and runs to
            // the next one, so it holds that screen plus the log of the press that follows it.
            string[] s = Player.Screens(output);
            Assert.Contains("MainScene [MainScene]", s[1]);
            // The title screen shows neither the gem bar at the top nor the intro object left over
            // from the previous scene.
            Assert.DoesNotContain("UI_Top [Prefab_Button_Gem]", s[1]);
            Assert.DoesNotContain("Object_First_Intro [Intro]", s[1]);
            Assert.Contains("[PelraRaPlugin] showBannerMain", s[0]);
            Assert.Contains("EpisodeScene [EpisodeScene]", s[2]);
            Assert.DoesNotContain("MainScene [MainScene]", s[2]);
            Assert.Contains("AlbumScene [AlbumScene]", s[3]);
            Assert.Contains("Popup_Coupon(Clone) [Popup_Coupon]", s[4]);
            Assert.Contains("Popup_Gem(Clone) [Popup_Gem]", s[5]);
            Assert.Contains("Toggle_Event toggle=on", s[5]);
            Assert.Contains("Toggle_Inapp toggle=off", s[5]);
            // s[1] to s[4] each end with one title button press (Start, Album, Coupon, Event), so
            // each must log the button sound.
            for (int i = 1; i <= 4; i++) Assert.Contains("[Audio] Play se_button", s[i]);
            // The end ad: after the coupon popup's back and on the title, not while the gem shop is open.
            Assert.Contains("[BC21ADLib] end ad requested", s[4]);
            // Cutting at the account call keeps only the gem shop's tree and its back, where no
            // end ad may appear.
            Assert.DoesNotContain("end ad", s[5].Split("> call MainScene.onClickAccount")[0]);
            Assert.Contains("[OpenURL] http://admin.example/provision/provision.php?lang=ko", s[5]);
            // After the account page, the first back leaves it and the second reaches the bare
            // title, which asks for the end ad.
            Assert.Contains("[BC21ADLib] end ad requested", s[5].Split("onClickAccount")[1]);
            // The last back, with no popup left on the title: the first scene is never popped.
            Assert.Contains("is the first scene, not popped", s[5].Split("onClickAccount")[1]);
        }
    }

    [Fact]
    public void DailyRewardIsGivenOncePerServerDate()
    {
        // A private server with a fixed date keeps SetDate from disturbing the shared server used
        // by other tests.
        using (Server own = new Server("2026-12-13"))
        using (Player player = new Player(own))
        {
            // Starting from no gems, the daily reward gives 5 and the one video gives 1, so gem is
            // 6 and day_video_cnt is 1.
            string first = player.Run(Title, "wait 1", "tree", "call MainScene.onClickMainButton Button_Event", "wait 1",
                "call Popup_Gem.onClickGoldFree Free_5");
            Assert.Contains("Popup_Reward(Clone) [Popup_Reward]", first);
            Assert.Contains("보석 5개 지급!", first);
            Assert.Equal("6", player.Pref("gem"));
            Assert.Equal("1", player.Pref("day_video_cnt"));
            Assert.Equal("2026-12-13", player.Pref("day_check"));

            // Same server date: the stored day_check matches, so no popup appears and gem stays 6.
            string again = player.Run(Title, "wait 1", "tree");
            Assert.DoesNotContain("Popup_Reward", again);
            Assert.Equal("6", player.Pref("gem"));

            own.SetDate("2026-12-14");
            // New date: 5 more gems make 11, and the video count resets to 0 for the new day.
            string next = player.Run(Title, "wait 1", "tree");
            Assert.Contains("Popup_Reward(Clone) [Popup_Reward]", next);
            Assert.Equal("11", player.Pref("gem"));
            Assert.Equal("0", player.Pref("day_video_cnt"));
            Assert.Equal("2026-12-14", player.Pref("day_check"));
        }
        // With no server answering, an error is logged and neither gem nor day_check is written,
        // so no reward is granted without a server date.
        using (Player offline = new Player("http://127.0.0.1:1"))
        {
            string output = offline.Run(Title, "wait 1", "tree");
            Assert.Contains("[Error]", output);
            Assert.DoesNotContain("Popup_Reward", output);
            Assert.Null(offline.Pref("gem"));
            Assert.Null(offline.Pref("day_check"));
        }
    }

    [Fact]
    public void SoundChoiceIsSavedAndSurvivesARestart()
    {
        using (Player player = new Player(server))
        {
            // The first press turns sound off: the button sprite changes, all audio stops and
            // sound_on_off is saved as 1.
            string off = player.Run(Title, "wait 1", "call MainScene.onClickMainButton Button_BGM", "tree");
            Assert.Contains("Button_BGM button=btn_sound_off", Player.Screens(off)[1]);
            Assert.Contains("[Audio] StopAll", off.Split("Button_BGM")[1]);
            Assert.Equal("1", player.Pref("sound_on_off"));

            // A fresh run reads the saved 1 and starts silent, so s[0] has no music; the press in
            // s[1] turns sound back on and restarts the music.
            string restart = player.Run(Title, "wait 1", "tree", "call MainScene.onClickMainButton Button_BGM", "tree");
            string[] s = Player.Screens(restart);
            Assert.Contains("Button_BGM button=btn_sound_off", s[1]);
            Assert.DoesNotContain("PlayMusic", s[0]);
            // The trailing newline keeps btn_sound from also matching btn_sound_off.
            Assert.Contains("Button_BGM button=btn_sound\n", s[2]);
            Assert.Contains("[Audio] PlayMusic 1_ChildhoodFriend", s[1]);
            Assert.Equal("0", player.Pref("sound_on_off"));
        }
    }

    [Fact]
    public void CouponPaysOnceAndItsMistakesAreReported()
    {
        using (Player player = new Player(server))
        {
            // Opens the coupon popup, types a code, presses send, waits and dumps the tree.
            // Take(4) ends on the press and Skip(3) starts on it, so joining them presses send
            // twice in a row.
            string[] coupon(string code) => new[] { "call MainScene.onClickMainButton Button_Coupon", "wait 1",
                "type mLabel_Coupon " + code, "call Popup_Coupon.onClickCoupon Button_Coupon", "wait 2", "tree" };
            // The daily reward popup is dismissed first so it does not cover the coupon popup. The
            // empty code and the field's placeholder text are then both rejected, and each error
            // popup is closed before moving on.
            string output = player.Run(new[] { Title, "wait 1", "call Popup_Reward.onClickDayCheck", "wait 1" }
                .Concat(coupon("")).Concat(new[] { "call Popup_Text_Defalut.onClickClose", "wait 1", "tree",
                    "type mLabel_Coupon 이곳을 터치하여 쿠폰코드를 입력하세요", "call Popup_Coupon.onClickCoupon Button_Coupon", "wait 1", "tree",
                    "call Popup_Text_Defalut.onClickClose", "call Popup_Coupon.onClickCoupon Button_Close", "wait 1" })
                .Concat(coupon("ABCD-123")).Concat(coupon("ZZZZ-9999-XXXX"))
                // A second tap while the popup closes is not sent again.
                .Concat(coupon("GEMS0050GIFT").Take(4)).Concat(coupon("GEMS0050GIFT").Skip(3))
                .Concat(new[] { "call Popup_Coupon_Reward.onClickClose", "wait 1" }).Concat(coupon("TEST-CODE-0001")).ToArray());
            string[] s = Player.Screens(output);
            Assert.Contains("쿠폰번호가 잘못 입력되었습니다.", s[1]);
            // Closing the error popup leaves the coupon popup open for another try.
            Assert.DoesNotContain("Popup_Text_Defalut", s[2]);
            Assert.Contains("Popup_Coupon(Clone)", s[2]);
            Assert.Contains("쿠폰번호가 잘못 입력되었습니다.", s[3]);
            // A screen's tree comes after its press, so the press's log ends the screen before.
            Assert.Contains("[Toast] 쿠폰 코드가 올바르지 않습니다.", s[3]);
            Assert.Contains("유저아이디 생성", s[4]);
            Assert.Contains("[Toast] 존재하지 않는 쿠폰번호입니다.", s[4]);
            Assert.DoesNotContain("Popup_Coupon_Reward", s[5]);
            Assert.Contains("Popup_Coupon_Reward(Clone)", s[6]);
            // 55 is the 5 daily gems plus the coupon's 50, starting from none.
            Assert.Contains("Label_Gold \"55\"", s[6]);
            // The indent and newline match only the send button of the coupon popup as a direct
            // child, which must be gone from the tree.
            Assert.DoesNotContain("    Button_Coupon\n", s[6]);
            Assert.Contains("이미 등록된 쿠폰번호입니다.", s[7]);
            Assert.Equal(1, Player.Count(output, "유저아이디 생성"));
            // The double tap paid once: one log line for this code, 55 gems, coupon saved as 1.
            Assert.Equal(1, Player.Count(output, "쿠폰 : GEMS0050GIFT"));
            Assert.Equal("55", player.Pref("gem"));
            Assert.Equal("1", player.Pref("coupon"));
            Assert.Equal("1", player.Pref("save_buy_glass_0"));
        }
    }

    [Fact]
    public void CouponWithTheServerDownShowsTheNoInternetPopup()
    {
        // Not in a using block, so the test can dispose it partway through to take the server
        // down.
        Server own = new Server();
        using (Player player = new Player(own))
        {
            string[] coupon = { Title, "wait 1", "call MainScene.onClickMainButton Button_Coupon", "wait 1",
                "type mLabel_Coupon ZZZZ-9999-XXXX", "call Popup_Coupon.onClickCoupon Button_Coupon", "wait 2", "tree" };
            player.Run(coupon);
            // The first run against a live server stores a coupon user id, so the second run goes
            // straight to sending the code.
            Assert.NotNull(player.Pref("coupon_user_id"));
            own.Dispose();
            string output = player.Run(coupon);
            Assert.Contains("인터넷에 연결할 수 없습니다.", Player.Screens(output)[1]);
            // With the server gone, a no-internet popup replaces any result, and no coupon is
            // recorded.
            Assert.Null(player.Pref("coupon"));
        }
    }

    [Fact]
    public void GemShopEventsAndVideosPayAsTheirRulesSay()
    {
        using (Player player = new Player(server))
        {
            // Five video presses use up the daily limit exactly.
            string[] videos = Enumerable.Repeat("call Popup_Gem.onClickGoldFree Free_5", 5).ToArray();
            // Event_0 is pressed twice but pays once. Event_1 pays only after the pause and
            // resume, so gold goes 5 to 8 to 11 and the gain message appears twice.
            string output = player.Run(new[] { Title, "wait 1", "call MainScene.onClickMainButton Button_Event", "wait 1",
                "call Popup_Gem.onClickEvent Event_0", "call Popup_Gem.onClickEvent Event_0",
                "call Popup_Gem.onClickEvent Event_1", "tree", "pause", "resume", "pause", "resume", "tree" }
                .Concat(videos).Concat(new[] { "tree", "call Popup_Gem.onClickGoldFree Free_5",
                "call Popup_Gem.onClickGoldFree Free_1", "call Popup_Gem.onClickGoldFree Free_4",
                "call Popup_Gem.onClickInapp Inapp_1", "call Popup_Gem.onClickInapp Inapp_3", "tree" }).ToArray());
            string[] s = Player.Screens(output);
            Assert.Contains("[Twitter] posted:", s[0]);
            Assert.Contains("[OpenURL] https://twitter.example/studio", s[0]);
            Assert.Contains("Label_Gold \"8\"", s[1]);
            Assert.Contains("mButton_Event_On_0", s[1]);
            Assert.Contains("mButton_Event_1\n", s[1]);
            Assert.Contains("Label_Gold \"11\"", s[2]);
            Assert.Equal(2, Player.Count(output, "3 보석을 획득하였습니다!"));
            Assert.Contains("Label_Video_Cnt \"5/5\"", s[3]);
            // Five videos add 1 each, 11 to 16. The sixth press only shows the limit toast, the
            // free-charge buttons open offerwalls, and in-app buttons log not paid, so gold stays
            // 16.
            Assert.Contains("Label_Gold \"16\"", s[3]);
            Assert.Contains("[Toast] 비디오광고는 하루에 5번만 시청할 수 있습니다.", s[3]);
            Assert.Contains("[Offerwall] showOfferwall_FreeCharge1", s[3]);
            Assert.Contains("[Offerwall] showOfferwall_FreeCharge4", s[3]);
            Assert.Contains("(not paid)", s[3]);
            Assert.Contains("Label_Gold \"16\"", s[4]);
            Assert.Equal("16", player.Pref("gem"));
            Assert.Equal("5", player.Pref("day_video_cnt"));
            Assert.Equal("1", player.Pref("event_1"));
        }
    }

    [Fact]
    public void ClosingPromptsRouteByTheirText()
    {
        using (Player player = new Player(server))
        {
            // Closing the shop without using it swaps in the offerwall prompt, and yes opens the
            // offerwall. Back in an unused shop opens the offerwall with no prompt. After an
            // in-app tap, close just shuts the shop.
            string output = player.Run(Title, "wait 1", "call MainScene.onClickMainButton Button_Event", "wait 1",
                "call Popup_Gem.onClickClose", "wait 1", "tree", "call Popup_Move_Offerwall.onClickYesNo Button_Yes", "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Event", "wait 1", "back", "wait 1", "tree",
                "call MainScene.onClickMainButton Button_Event", "wait 1", "call Popup_Gem.onClickInapp Inapp_2",
                "call Popup_Gem.onClickClose", "wait 1", "tree");
            string[] s = Player.Screens(output);
            Assert.Contains("Popup_Move_Offerwall(Clone)", s[1]);
            Assert.Contains("추천 앱을 받고, 무료로 보석을 충전하세요!", s[1]);
            Assert.DoesNotContain("Popup_Gem(Clone)", s[1]);
            Assert.Contains("[Offerwall] showOfferwall_FreeCharge1", s[1]);
            Assert.DoesNotContain("Popup_Move_Offerwall", s[2]);
            // Back in an unused shop goes to the offerwall; the title asks no end ad meanwhile.
            Assert.Contains("[Offerwall] showOfferwall_FreeCharge1", s[2]);
            Assert.DoesNotContain("end ad", s[2]);
            Assert.DoesNotContain("Popup_Gem(Clone)", s[3]);
            Assert.DoesNotContain("Popup_Move_Offerwall", s[4]);
            Assert.DoesNotContain("Popup_Gem(Clone)", s[4]);

            // "Not enough gems" from the store: yes opens the shop on its in-app tab.
            File.WriteAllText(Path.Combine(player.SaveDir, "prefs.txt"), "download0\tI\t1\nintro_0\tI\t1\n");
            string store = player.Run(Title, "wait 1", "call MainScene.onClickMainButton Button_Start", "wait 1",
                "call EpisodeScene.onClickEpButton EP_0", "wait 3", "call RoomScene.onClickStore", "wait 3",
                "call Store.onClickCloserBuy Button_Buy", "wait 1", "tree",
                "call Popup_Move_Offerwall.onClickYesNo Button_Yes", "wait 1", "tree");
            s = Player.Screens(store);
            // Buying in the store without enough gems shows the prompt; s[2] checks that yes opens
            // the gem shop on its in-app tab and closes the prompt.
            Assert.Contains("보석이 부족합니다.", s[1]);
            Assert.Contains("Popup_Gem(Clone)", s[2]);
            Assert.Contains("Toggle_Inapp toggle=on", s[2]);
            Assert.DoesNotContain("Popup_Move_Offerwall", s[2]);
        }
    }
}
