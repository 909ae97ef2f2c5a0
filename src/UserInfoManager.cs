/*
 * Stores player progress and settings through SecurityPlayerPrefs, as pairs of setters and getters
 * that each build a storage key from a string constant or literal plus indices. Callers share one
 * lazily created instance, but no progress is held in fields: every read and write goes straight
 * to storage. The gem balance is read, changed and written back, and it is floored at zero when
 * spending. The charm value snaps to 100 once it reaches 71, and its getter forces 100 whenever
 * closers 2 and 3 are both bought. Getters return a fixed default when a key was never written,
 * usually false or 0.
 */
using UnityEngine;
using System;



public class UserInfoManager
{
    static public UserInfoManager _instance;

    public string SCENE_NAME = "scene_name";

    /// <summary>
    /// These static strings are mutable key prefixes, not readonly, so changing one at runtime or
    /// in code changes every key built from it, and values already saved under the old key stop
    /// being found.
    /// </summary>
    static public string OPEN_EPISODE = "open_episode";
    static public string CLEAR_EPISODE = "clear_episode";
    /// <summary>
    /// Used with no separator, so episode 2 maps to "download2", while OPEN_EPISODE and
    /// CLEAR_EPISODE add "_" and give "open_episode_2".
    /// </summary>
    static public string DOWNLOAD = "download";

    static public string SOUND_ON_OFF = "sound_on_off";
    static public string VIBE_ON_OFF = "vibe_on_off";

    static public string TUTORIAL = "tutorial";

    static public string INTRO = "intro";

    static public string ENDING_ = "ending_";
    static public string ILLUST_ = "illust_";

    static public string COUPON = "coupon";
    static public string COUPON_USER_ID = "coupon_user_id";
    static public string EVENT_ = "event_";

    static public string REVIEW = "review";

    static public string AD_HIDE = "ad_hide";

    static public string YELLOW = "yellow";

    static public string SKIP_ = "skip_";

    static public string BUY_CLOSER = "buy_closer";
    static public string EQUIP_CLOSER = "equip_closer";
    static public string SAVE_SPECAIL_DATE_ = "save_specail_date_";

    static public string SAVE_POTION_ = "save_potion_";

    static public string SAVE_BUY_GLASS_ = "save_buy_glass_";

    static public string SAVE_SELCET_NUM = "save_select_num";
    static public string SAVE_SELECT_BUTTON = "save_select_button";
    static public string SAVE_SELECT_BUTTON_POINT = "save_select_button_point";
    static public string SAVE_TALK_INDEX_ = "save_talk_index_";

    static public string SAVE_POTION_TALK_ = "save_potion_talk_";


    static public string SAVE_ACTION_CHOICE_ = "save_action_choice_";


    static public string SAVE_HERO_LOOK = "save_hero_look";

    static public string DAY_CHECK = "day_check";
    static public string DAY_VIDEO_CNT = "day_video_cnt";


    /// <summary>
    /// Creates the shared object on the first call and returns that same object afterwards; the
    /// field is public, so outside code can also replace it.
    /// </summary>
    public static UserInfoManager instance()
    {
        if (_instance == null)
        {
            _instance = new UserInfoManager();
        }

        return _instance;
    }

    /// <summary>
    /// Read, add and write back with no floor: 30 stored plus 20 stores 50, and a negative argument
    /// lowers the balance without the zero clamp that setMinusGem applies.
    /// </summary>
    public void setAddGem(int gold)
    {

        int tempGold = SecurityPlayerPrefs.GetInt("gem", 0);
        int plusGold = tempGold + gold;
        SecurityPlayerPrefs.SetInt("gem", plusGold);
    }

    public int getGem()
    {
        return SecurityPlayerPrefs.GetInt("gem", 0);
    }

    /// <summary>
    /// Spending more than the balance clamps to 0 instead of going negative; for example, 30 stored
    /// minus 50 gives -20 and stores 0. Nothing signals the shortfall, so a caller that must refuse
    /// a purchase has to compare getGem() first.
    /// </summary>
    public void setMinusGem(int minusGold)
    {
        int tempGold = SecurityPlayerPrefs.GetInt("gem", 0);
        int remainGold = tempGold - minusGold;

        if(remainGold <= 0)
            SecurityPlayerPrefs.SetInt("gem", 0);
        else
            SecurityPlayerPrefs.SetInt("gem", remainGold);
    }

    public void setSaveOpenEpisode(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(OPEN_EPISODE + "_" + ep, flag);
    }

    public bool getSaveOpenEpisode(int ep)
    {
        return SecurityPlayerPrefs.GetBool(OPEN_EPISODE + "_" + ep, false);
    }

    public void setSaveClearEpisode(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(CLEAR_EPISODE + "_" + ep, flag);
    }

    public bool getSaveClearEpisode(int ep)
    {
        return SecurityPlayerPrefs.GetBool(CLEAR_EPISODE + "_" + ep, false);
    }

    public void setSaveDownload(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(DOWNLOAD + ep, flag);
    }

    public bool getSaveDownload(int ep)
    {
        return SecurityPlayerPrefs.GetBool(DOWNLOAD + ep, false);
    }

    /// <summary>
    /// Built from a literal rather than the INTRO constant, so the key stays "intro_" + ep, for
    /// example "intro_4", even if INTRO is changed.
    /// </summary>
    public void setSaveIntro(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool("intro_" + ep, flag);
    }

    public bool getSaveIntro(int ep)
    {
        return SecurityPlayerPrefs.GetBool("intro_" + ep, false);
    }

    /// <summary>
    /// The literal has a double underscore, so episode 1 is stored as "save_story_index__1";
    /// readers and writers must keep that exact form. Returns 0 when the key is unset.
    /// </summary>
    public void setSaveStoryIndex(int ep, int story_index)
    {
        SecurityPlayerPrefs.SetInt("save_story_index__" + ep, story_index);
    }

    public int getSaveStoryIndex(int ep)
    {
        return SecurityPlayerPrefs.GetInt("save_story_index__" + ep, 0);
    }

    /// <summary>
    /// The "_" between the indices keeps pairs apart: episode 1, story 15 gives "save_story_1_15",
    /// while episode 11, story 5 gives "save_story_11_5".
    /// </summary>
    public void setSaveStory(int episode_index, int story_index, bool flag)
    {
        SecurityPlayerPrefs.SetBool("save_story_" + episode_index + "_" + story_index, flag);
    }

    public bool getSaveStory(int episode_index, int story_index)
    {
        return SecurityPlayerPrefs.GetBool("save_story_" + episode_index + "_" + story_index, false);
    }

    public void setSaveEpisode(int index, bool flag)
    {
        SecurityPlayerPrefs.SetBool("save_episode_" + index, flag);
    }

    public bool getSaveEpisode(int index)
    {
        return SecurityPlayerPrefs.GetBool("save_episode_" + index, false);
    }

    public void setSaveEpisodeIndex(int index)
    {
        SecurityPlayerPrefs.SetInt("save_episode_index", index);
    }

    public int getSaveEpisodeIndex()
    {
        return SecurityPlayerPrefs.GetInt("save_episode_index", 0);
    }



    /// <summary>
    /// Reads the current value through getSaveCharming, which may first force it to 100, then adds
    /// charm and stores the sum. Any result of 71 or more is overwritten with 100: 60 + 15 = 75
    /// stores 100, while 60 + 10 = 70 stays 70. Once at 100, a negative charm such as -20 gives 80,
    /// which snaps back to 100. There is no floor below zero.
    /// </summary>
    public void setSaveCharming(int charm)
    {
        int tempCharming = instance().getSaveCharming();

        SecurityPlayerPrefs.SetInt("save_charming", tempCharming + charm);


        if (instance().getSaveCharming() >= 71)
        {
            SecurityPlayerPrefs.SetInt("save_charming", 100);
        }
    }

    /// <summary>
    /// This getter has a side effect: when closers 2 and 3 are both bought, it writes 100 before
    /// reading. The result is then 100 whatever was stored, and setSaveCharming adds to that 100.
    /// </summary>
    public int getSaveCharming()
    {
        if (instance().getSaveBuyCloser(2) == true && instance().getSaveBuyCloser(3) == true)
        {
            SecurityPlayerPrefs.SetInt("save_charming", 100);            
        }

        return SecurityPlayerPrefs.GetInt("save_charming", 0);
    }

    /// <summary>
    /// The key has no separator after the prefix, so episode 3, character 1 is stored as
    /// "save_love3_1". Returns 0 when the key is unset.
    /// </summary>
    public void setSaveLovePoint(int ep, int ch_index, int love)
    {
        SecurityPlayerPrefs.SetInt("save_love" + ep + "_" + ch_index, love);
    }

    public int getSaveLovePoint(int ep, int ch_index)
    {
        return SecurityPlayerPrefs.GetInt("save_love" + ep + "_" + ch_index, 0);
    }

    public void setSaveMiniCut(int char_index, int minicut_index, bool flag)
    {
        SecurityPlayerPrefs.SetBool("save_minicut" + char_index + "_" + minicut_index, flag);
    }

    public bool getSaveMiniCut(int char_index, int minicut_index)
    {
        return SecurityPlayerPrefs.GetBool("save_minicut" + char_index + "_" + minicut_index, false);
    }

    public void setSaveIllust(string img_name, bool flag)
    {
        SecurityPlayerPrefs.SetBool("save_illust" + img_name, flag);
    }

    public bool getSaveIllust(string img_name)
    {
        return SecurityPlayerPrefs.GetBool("save_illust" + img_name, false);
    }

    /// <summary>
    /// The key appends img_name and then type, the reverse of the parameter order, with no
    /// separator: image "a" and type "b" give "save_illust_shareab". A null string is concatenated
    /// as empty.
    /// </summary>
    public void setSaveIllustShare(String type, string img_name, bool flag)
    {
        SecurityPlayerPrefs.SetBool("save_illust_share" + img_name + type, flag);
    }

    public bool getSaveIllustShare(String type, string img_name)
    {
        return SecurityPlayerPrefs.GetBool("save_illust_share" + img_name + type, false);
    }

    /// <summary>
    /// The key is the fixed prefix plus ep, "_" and ch_type, so episode 2, type 1 gives
    /// "sns_twitter_ending2_1".
    /// </summary>
    public void setSaveEndingShare(int ep, int ch_type, bool flag)
    {
        SecurityPlayerPrefs.SetBool("sns_twitter_ending" + ep + "_" + ch_type, flag);
    }

    public bool getSaveEndingShare(int ep, int ch_type)
    {
        return SecurityPlayerPrefs.GetBool("sns_twitter_ending" + ep + "_" + ch_type, false);
    }





    /// <summary>
    /// The key is "buy_closer" plus the number with no separator. Closer numbers 2 and 3 also drive
    /// the forced charm value in getSaveCharming.
    /// </summary>
    public void setSaveBuyCloser(int closer_num, bool flag)
    {
        SecurityPlayerPrefs.SetBool(BUY_CLOSER + closer_num, flag);
    }

    public bool getSaveBuyCloser(int closer_num)
    {
        return SecurityPlayerPrefs.GetBool(BUY_CLOSER + closer_num, false);
    }



    public void setSaveEquipCloser(int closer_num, bool flag)
    {
        SecurityPlayerPrefs.SetBool(EQUIP_CLOSER + closer_num, flag);
    }

    public bool getSaveEquipCloser(int closer_num)
    {
        return SecurityPlayerPrefs.GetBool(EQUIP_CLOSER + closer_num, false);
    }





    public void setSaveHeroLook_Skin(String look)
    {
        SecurityPlayerPrefs.SetString(SAVE_HERO_LOOK, look);
    }

    /// <summary>
    /// Returns "look1" when no look has been saved.
    /// </summary>
    public String getSaveHeroLook_Skin()
    {
        return SecurityPlayerPrefs.GetString(SAVE_HERO_LOOK, "look1");
    }



    public void setSaveSpecailDate(int ep, int character, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_SPECAIL_DATE_ + ep + "_" + character, flag);
    }

    public bool getSaveSpecailDate(int ep, int character)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_SPECAIL_DATE_ + ep + "_" + character, false);
    }




    /// <summary>
    /// SAVE_POTION_ already ends in "_" and another "_" is added, so episode 1 is stored as
    /// "save_potion__1". The same doubled form appears in setSavePotionTalk and setSaveEnding.
    /// </summary>
    public void setSavePotion(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_POTION_ + "_" + ep, flag);
    }

    public bool getSavePotion(int ep)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_POTION_ + "_" + ep, false);
    }





    public void setSaveGlass(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_BUY_GLASS_ + ep, flag);
    }

    public bool getSaveGlass(int ep)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_BUY_GLASS_ + ep, false);
    }





    /// <summary>
    /// Four-part key, prefix_ep_story_num, so episode 1, story 2, choice 3 gives
    /// "save_select_num_1_2_3".
    /// </summary>
    public void setSaveSelectChoiceNum(int ep, int story, int num, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_SELCET_NUM + "_" + ep + "_" + story + "_" + num, flag);
    }

    public bool getSaveSelectChoiceNum(int ep, int story, int num)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_SELCET_NUM + "_" + ep + "_" + story + "_" + num, false);
    }



    public void setSaveSelectChoiceBtnIndex(int ep, int story, int select_index, int save_btn_index)
    {
        SecurityPlayerPrefs.SetInt(SAVE_SELECT_BUTTON + "_" + ep + "_" + story + "_" + select_index, save_btn_index);
    }

    /// <summary>
    /// Defaults to -1, so "nothing saved" stays distinct from a saved button index of 0.
    /// </summary>
    public int getSaveSelectChoiceBtnIndex(int ep, int story, int select_index)
    {
        return SecurityPlayerPrefs.GetInt(SAVE_SELECT_BUTTON + "_" + ep + "_" + story + "_" + select_index, -1);
    }


    public void setSaveSelectChoiceBtnPoint(int ep, int story, int select_index, int save_select_point)
    {
        SecurityPlayerPrefs.SetInt(SAVE_SELECT_BUTTON_POINT + "_" + ep + "_" + story + "_" + select_index, save_select_point);
    }

    /// <summary>
    /// Defaults to 0, so an unsaved point cannot be told apart from a saved 0.
    /// </summary>
    public int getSaveSelectChoiceBtnPoint(int ep, int story, int select_index)
    {
        return SecurityPlayerPrefs.GetInt(SAVE_SELECT_BUTTON_POINT + "_" + ep + "_" + story + "_" + select_index, 0);
    }





    public void setSaveActionChoice(int ep, int story, int choice_num, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_ACTION_CHOICE_ + ep + "_" + story + "_" + choice_num, flag);
    }

    public bool getSaveActionChoice(int ep, int story, int choice_num)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_ACTION_CHOICE_ + ep + "_" + story + "_" + choice_num, false);
    }


    

    public void setSavePotionTalk(int ep, bool flag)
    {
        SecurityPlayerPrefs.SetBool(SAVE_POTION_TALK_ + "_" + ep, flag);
    }

    public bool getSavePotionTalk(int ep)
    {
        return SecurityPlayerPrefs.GetBool(SAVE_POTION_TALK_ + "_" + ep, false);
    }







    /// <summary>
    /// With the doubled underscore, episode 2, character 1 is stored as "ending__2_1".
    /// </summary>
    public void setSaveEnding(int ep, int ch_index, bool flag)
    {
        SecurityPlayerPrefs.SetBool(ENDING_ + "_" + ep + "_" + ch_index, flag);
    }

    public bool getSaveEnding(int ep, int ch_index)
    {
        return SecurityPlayerPrefs.GetBool(ENDING_ + "_" + ep + "_" + ch_index, false);
    }


    public void setSaveSoundOnOff(bool flag)
    {
        SecurityPlayerPrefs.SetBool(SOUND_ON_OFF, flag);
    }

    /// <summary>
    /// Reads false on an install where nothing has been saved yet, unless some code writes true
    /// first.
    /// </summary>
    public bool getSaveSoundOnOff()
    {
        return SecurityPlayerPrefs.GetBool(SOUND_ON_OFF, false);
    }



    public void setSaveCoupon(bool flag)
    {
        SecurityPlayerPrefs.SetBool(COUPON, flag);
    }

    /// <summary>
    /// Checked by jCouponQuizManager before a redemption starts; once set true, further coupon
    /// entries are refused.
    /// </summary>
    public bool getSaveCoupon()
    {
        return SecurityPlayerPrefs.GetBool(COUPON, false);
    }

    public void setSaveCouponUserID(string userid)
    {
        SecurityPlayerPrefs.SetString(COUPON_USER_ID, userid);
    }

    /// <summary>
    /// An empty string means no coupon user id yet, and jCouponQuizManager then registers one
    /// before verifying a code.
    /// </summary>
    public string getSaveCouponUserID()
    {
        return SecurityPlayerPrefs.GetString(COUPON_USER_ID, String.Empty);
    }



    /// <summary>
    /// Only ever writes true; clearing an event flag takes setBool with the same built key.
    /// </summary>
    public void setSaveEvent(int event_index)
    {
        SecurityPlayerPrefs.SetBool(EVENT_ + event_index, true);
    }



    public bool getSaveEvent(int event_index)
    {
        return SecurityPlayerPrefs.GetBool(EVENT_ + event_index, false);
    }



    /// <summary>
    /// Like setSaveADHide, this is one-way through this API and has no matching clear.
    /// </summary>
    public void setSaveReview()
    {
        SecurityPlayerPrefs.SetBool(REVIEW, true);
    }

    public bool getSaveReview()
    {
        return SecurityPlayerPrefs.GetBool(REVIEW, false);
    }

    public void setSaveADHide()
    {
        SecurityPlayerPrefs.SetBool(AD_HIDE, true);
    }

    public bool getSaveADHide()
    {
        return SecurityPlayerPrefs.GetBool(AD_HIDE, false);
    }

    /// <summary>
    /// Stores the string as given; comparing it with the current day is left to the caller.
    /// </summary>
    public void setSaveDayCheck(string day)
    {
        SecurityPlayerPrefs.SetString(DAY_CHECK, day);
    }

    public string getSaveDayCheck()
    {
        return SecurityPlayerPrefs.GetString(DAY_CHECK, String.Empty);
    }


    /// <summary>
    /// Overwrites the count rather than incrementing it, so the caller must read, add and write.
    /// </summary>
    public void setSaveVideoCnt(int cnt)
    {
        SecurityPlayerPrefs.SetInt(DAY_VIDEO_CNT, cnt);
    }

    public int getSaveVideoCnt()
    {
        return SecurityPlayerPrefs.GetInt(DAY_VIDEO_CNT, 0);
    }


    /// <summary>
    /// Uses the raw key with no prefix or index added, so it can read or overwrite any flag that
    /// the typed methods use, for example REVIEW.
    /// </summary>
    public void setBool(string key, bool flag)
    {
        SecurityPlayerPrefs.SetBool(key, flag);
    }

    public bool getBool(string key)
    {
        return SecurityPlayerPrefs.GetBool(key, false);
    }
}
