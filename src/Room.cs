/*
 * Drives the room screen. It builds eight day buttons and three heroine love boxes under
 * Object_Room, colours them from saved story, illustration and love-point data, and animates the
 * love bars. Day buttons report their index through their GameObject name, and a tap stores the
 * chosen day in mStory_Index and RoomScene.selectDay, which onClickStory then uses. CHARACTER_LOVE
 * holds the fill already shown, so repeated refreshes only animate upward from there. The store
 * and story buttons slide Object_Room away with a tween whose callback switches to the store
 * panel, in normal or story-start mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;



public class Room : MonoSingleton<Room>
{
    public GameObject mBtnBackRoom;

    public GameObject Object_Room;
    public GameObject Object_Store;
    public GameObject mBtn_Store;

    public GameObject mMyCham;

    public GameObject Prefab_Day;
    /// <summary>
    /// -1 means no day has been tapped yet; onClickStory then falls back to the saved story index
    /// of the current episode.
    /// </summary>
    public int mStory_Index = -1;
    List<GameObject> mListDay = null;

    public GameObject Prefab_Love;
    List<GameObject> mListLove = null;

    public SpecialDate mSpecialDate;
    public SpecialPotion mSpecialPotion;

    /// <summary>
    /// Bonus added to every heroine's love point: 10 if closer 2 is bought, 20 if closer 3 is, 30
    /// if both are. If neither is bought, the previous value is kept.
    /// </summary>
    int chargeCharming = 0;
    static float VALUE_1 = 0;
    static float VALUE_2 = 0;
    static float VALUE_3 = 0;
    /// <summary>
    /// Fill currently shown on each heroine's bar. It starts at 0 because the statics are 0 when
    /// the array is built, and ProgressValue only raises it, so later animations continue from the
    /// last fill.
    /// </summary>
    float[] CHARACTER_LOVE = new float[] { VALUE_1, VALUE_2, VALUE_3 };

    /// <summary>
    /// Blocks repeated story taps while the slide-out tween runs; MoveRoomToStartStore clears it.
    /// </summary>
    bool isActionStory = false;

    void Start()
    {
        this.createDay();
        this.createLove();
    }

    public void createDay()
    {
        mListDay = new List<GameObject>();

        // Two rows of four. Indices 0-3 sit at y 0 with x = i*87 (0, 87, 174, 261), and indices
        // 4-7 repeat those x values at y -90.
        for (int i = 0; i < 8; ++i)
        {
            if (i < 4)
            {
                GameObject prefab = Instantiate(Prefab_Day);
                prefab.transform.parent = Object_Room.transform.FindChild("Month").FindChild("bg").transform;
                prefab.transform.localPosition = new Vector3(0 + i * 87,0, 0);
                prefab.transform.localScale = new Vector3(1, 1, 1);
                // The index is stored as the name so onClickDaySelect can parse it back with
                // int.Parse.
                prefab.name = string.Empty + i;

                // Binds this prefab as the GameObject argument of onClickDaySelect via
                // eventDelegateTemplate.
                prefab.transform.FindChild("_bg").GetComponent<UIButton>().onClick.Add(this.eventDelegateTemplate(prefab, "onClickDaySelect"));

                this.mListDay.Add(prefab);
            }
            else
            {
                GameObject prefab = Instantiate(Prefab_Day);
                prefab.transform.parent = Object_Room.transform.FindChild("Month").FindChild("bg").transform;
                prefab.transform.localPosition = new Vector3(0 + (i - 4) * 87, -90, 0);
                prefab.transform.localScale = new Vector3(1, 1, 1);
                prefab.name = string.Empty + i;

                prefab.transform.FindChild("_bg").GetComponent<UIButton>().onClick.Add(this.eventDelegateTemplate(prefab, "onClickDaySelect"));

                this.mListDay.Add(prefab);
            }
        }

        settingDayUI();
    }


    /// <summary>
    /// Unplayed days get the "_x" background and a day sprite with "_x" appended, so day index 2
    /// becomes "p15_btn_day_3_x". The Select marker is shown only on the saved last story index.
    /// </summary>
    public void settingDayUI()
    {
        RoomScene._instance.RoomSceneBG.SetActive(true);
        string spriteBG = "p15_btn_day";
        string spriteBG_X = "p15_btn_day_x";
        string[] spriteName = { "p15_btn_day_1", "p15_btn_day_2", "p15_btn_day_3", "p15_btn_day_4",
                 "p15_btn_day_5", "p15_btn_day_6", "p15_btn_day_7", "p15_btn_day_8" };

        int episodeIndex = UserInfoManager.instance().getSaveEpisodeIndex();
        int lastStoryNum = UserInfoManager.instance().getSaveStoryIndex(episodeIndex);

        for (int i = 0; i < mListDay.Count; i++)
        {
            if (!UserInfoManager.instance().getSaveStory(episodeIndex, i))
            {
                StringBuilder sb = new StringBuilder(spriteName[i]);
                sb.AppendFormat("{0}", "_x");

                mListDay[i].transform.FindChild("_bg").GetComponent<UIButton>().normalSprite = spriteBG_X;
                mListDay[i].transform.FindChild("_bg").FindChild("_day").GetComponent<UISprite>().spriteName = sb.ToString();
            }
            else
            {
                mListDay[i].transform.FindChild("_bg").GetComponent<UIButton>().normalSprite = spriteBG;
                mListDay[i].transform.FindChild("_bg").FindChild("_day").GetComponent<UISprite>().spriteName = spriteName[i];
            }

            if (lastStoryNum == i)
            {
                mListDay[i].transform.FindChild("_bg").FindChild("Select").gameObject.SetActive(true);
            }
            else
            {
                mListDay[i].transform.FindChild("_bg").FindChild("Select").gameObject.SetActive(false);
            }

        }


        // If the episode's first story is unplayed, day 0 is still drawn as playable and selected,
        // overriding what the loop set for it.
        if (!UserInfoManager.instance().getSaveStory(episodeIndex, 0))
        {
            mListDay[0].transform.FindChild("_bg").GetComponent<UIButton>().normalSprite = spriteBG;
            mListDay[0].transform.FindChild("_bg").FindChild("_day").GetComponent<UISprite>().spriteName = spriteName[0];
            mListDay[0].transform.FindChild("_bg").FindChild("Select").gameObject.SetActive(true);
        }

        // The bars are animated again after the day buttons are refreshed; at Start createLove
        // builds them and starts the animation itself.
        if (mListLove != null)
            StartCoroutine(MonoSingleton<Room>.Instance.loveUICorutinue());

    }

    /// <summary>
    /// Assumes all eight day buttons exist in mListDay; it shows the marker on btn_index and hides
    /// the rest.
    /// </summary>
    void selectDayButton(int btn_index)
    {
        for (int el = 0; el < 8; el++)
        {
            if (btn_index == el)
            {
                mListDay[el].transform.FindChild("_bg").FindChild("Select").gameObject.SetActive(true);
            }
            else
            {
                mListDay[el].transform.FindChild("_bg").FindChild("Select").gameObject.SetActive(false);
            }
        }
    }

    public void onClickDaySelect(GameObject button)
    {
        int index = int.Parse(button.name);
        int episodeIndex = UserInfoManager.instance().getSaveEpisodeIndex();

        // Days past the saved story index are ignored, but the saved index itself can be picked.
        // With a saved index of 3, tapping day 3 selects it and tapping day 4 returns.
        if (UserInfoManager.instance().getSaveStoryIndex(episodeIndex) < index)
            return;

        mStory_Index = index;
        RoomScene._instance.selectDay = mStory_Index;
        Debug.Log("RoomScene    index : " + index + " // mStory_Index : " + mStory_Index+" // RoomScene._instance.selectDay : "+ RoomScene._instance.selectDay);

        this.selectDayButton(index);
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

    public void createLove()
    {
        // Three boxes stacked 112 units apart (y 0, -112, -224), named "0" to "2" and filled from
        // the parallel name and image arrays.
        mListLove = new List<GameObject>();

        string[] love_name = {"윤보빈", "박다흰", "강하솔" };
        string[] love_Image = { "p15_heroine_box1", "p15_heroine_box2", "p15_heroine_box3" };

        for (int i = 0; i < 3; ++i)
        {
            GameObject prefab = Instantiate(Prefab_Love);
            prefab.transform.parent = Object_Room.transform.FindChild("Love").FindChild("bg_").FindChild("bg_in").transform;
            prefab.transform.localPosition = new Vector3(0f, 0 + i * -112, 0);
            prefab.transform.transform.localScale = new Vector3(1, 1, 1);
            prefab.name = string.Empty+i;

            prefab.transform.FindChild("bg_").FindChild("ch_img").GetComponent<UISprite>().spriteName = love_Image[i];
            prefab.transform.FindChild("bg_").FindChild("ch_img").FindChild("Label").GetComponent<UILabel>().text = love_name[i];

            this.mListLove.Add(prefab);
        }


       StartCoroutine(this.loveUICorutinue());

    }

    /// <summary>
    /// Sets the closer bonus first, waits for the end of the frame, then refreshes the three boxes
    /// 0.2 seconds apart so their bars start one after another.
    /// </summary>
    public IEnumerator loveUICorutinue()
    {
        if (UserInfoManager.instance().getSaveBuyCloser(2))
        {
            chargeCharming = 10;
        }
        if (UserInfoManager.instance().getSaveBuyCloser(3))
        {
            chargeCharming = 20;
        }

        if (UserInfoManager.instance().getSaveBuyCloser(2) && UserInfoManager.instance().getSaveBuyCloser(3))
        {
            chargeCharming = 30;
        }

        yield return new WaitForEndOfFrame();

        this.settingLoveUI(0);
        yield return new WaitForSeconds(0.2f);
        this.settingLoveUI(1);
        yield return new WaitForSeconds(0.2f);
        this.settingLoveUI(2);

    }



    /// <summary>
    /// The target fill is (saved love point + bonus) * 0.01, so 45 + 10 gives 0.55. While the shown
    /// fill is below it, each run adds 0.015, waits 0.05 seconds and starts a new run. For 0.55
    /// that is 37 steps (37 * 0.015 = 0.555), after which the next run sets the bar to exactly
    /// 0.55.
    /// </summary>
    public IEnumerator ProgressValue(GameObject Progress, GameObject Label_Percent, int char_index)
    {
        yield return new WaitForEndOfFrame();

        // The episode comes from RoomScene.crrEpisode here, while settingLoveUI reads the saved
        // episode index.
        int ep = RoomScene._instance.crrEpisode;
        int[] lovePoints = { UserInfoManager.instance().getSaveLovePoint(ep, 0) + chargeCharming, UserInfoManager.instance().getSaveLovePoint(ep, 1) + chargeCharming, UserInfoManager.instance().getSaveLovePoint(ep, 2) + chargeCharming };
        float targetValue = lovePoints[char_index] * 0.01f;

        if (CHARACTER_LOVE[char_index] >= targetValue)
        {
            Progress.GetComponent<UIProgressBar>().value = targetValue;
            // Targets above 1 are allowed, for example 120 points gives 1.2, so once the shown
            // fill reaches 1.0 the bar is pinned to full.
            if (CHARACTER_LOVE[char_index] >= 1.0f)
            {
                Progress.GetComponent<UIProgressBar>().value = 1.0f;
            }
        }
        else
        {
            CHARACTER_LOVE[char_index] += 0.015f;
            Progress.GetComponent<UIProgressBar>().value = CHARACTER_LOVE[char_index];
            yield return new WaitForSeconds(0.05f);
            StartCoroutine(ProgressValue(Progress, Label_Percent, char_index));
        }
        
        string percent = string.Empty;

        // Each run, including the intermediate ones, writes the label from the point total, capped
        // at "100%".
        if (lovePoints[char_index] >= 100)
        {
            percent = "100%";
        }
        else
        {
            percent = string.Format("{0}%", lovePoints[char_index]);
        }

        Label_Percent.GetComponent<UILabel>().text = percent;

    }


    /// <summary>
    /// Refreshes the illustration slots of all three boxes on every call, whatever the index, but
    /// starts the bar animation only for the box at index.
    /// </summary>
    public void settingLoveUI(int index)
    { 
        int episodeIndex = UserInfoManager.instance().getSaveEpisodeIndex();

        GameObject Progress = mListLove[index].transform.FindChild("bg_").FindChild("Progress").gameObject;
        GameObject Label_Percent = mListLove[index].transform.FindChild("bg_").FindChild("Label_Percent").gameObject;

        GameObject[] LoveBox = { mListLove[0].gameObject, mListLove[1].gameObject, mListLove[2].gameObject };

        for (int n = 0; n < LoveBox.Length; n++)
        {
            for (int m = 0; m < LoveBox.Length; m++)
            {
                // Key per episode, heroine n and slot m, for example "illust_ep_1_2_0"; the slot
                // object names are numbered m + 1.
                string strkey = string.Format("illust_ep_{0}_{1}_{2}", episodeIndex, n, m);

                if (UserInfoManager.instance().getSaveIllust(strkey))
                {
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).GetComponent<UISprite>().spriteName = "p15_illust_on";
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}획득", Strings.ILLUST_DAY_CHECH[episodeIndex, n, m]);
                    // The label colour is set to white only for owned illustrations; the other
                    // branch leaves the colour unchanged.
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).FindChild("Label").GetComponent<UILabel>().color = Color.white;
                }
                else
                {
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).GetComponent<UISprite>().spriteName = "p15_illust_off";
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}미획득", Strings.ILLUST_DAY_CHECH[episodeIndex, n, m]);
                }

                // A zero entry in Integers.ILLUST_CHECH hides that slot entirely.
                if (Integers.ILLUST_CHECH[episodeIndex, n, m] == 0)
                {
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).gameObject.SetActive(false);
                }
                else
                {
                    LoveBox[n].transform.FindChild("bg_").FindChild("Sprite_Save_Illust_" + (m + 1)).gameObject.SetActive(true);
                }
            }
        }

        StartCoroutine(ProgressValue(Progress, Label_Percent, index));
    }



    /// <summary>
    /// Passed as the tween callback in onClickStore; it opens the store panel in normal mode, shows
    /// mMyCham and hides the room.
    /// </summary>
    void MoveRoomToStore()
    {
        mBtn_Store.SetActive(false);
        Object_Store.SetActive(true);
        AnimationUtil.TweenPositionAmation(Object_Store, null, 424f, 0, 0, 0, 0.5f, "animationCurveIn");


        mMyCham.SetActive(true);




        Object_Room.SetActive(false);
    }

    /// <summary>
    /// Shows the room again with the same tween values used to slide the store in, then hides the
    /// store panel.
    /// </summary>
    void MoveStoreToRoom()
    {
        Object_Room.SetActive(true);

        AnimationUtil.TweenPositionAmation(Object_Room, null, 424f, 0, 0, 0, 0.5f, "animationCurveIn");
        Object_Store.SetActive(false);
    }


    //텔링 -> 스토어로
    void MoveRoomToStartStore()
    {
        this.mBtn_Store.SetActive(false);

        Object_Store.SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Room.SetActive(false);

        mMyCham.SetActive(true);
        float charmValue = UserInfoManager.instance().getSaveCharming() * 0.01f;
        StartCoroutine(RoomScene.instance().ProgressCharmingRoomScene(charmValue));

        MonoSingleton<Store>.Instance.mButton_Start_Now.SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Toggle[0].SetActive(false);
        MonoSingleton<Store>.Instance.mButton_Toggle[1].SetActive(false);
        MonoSingleton<Store>.Instance.mButton_Toggle[2].SetActive(false);
        MonoSingleton<Store>.Instance.mUI_Toggle[1].SetActive(false);
        MonoSingleton<Store>.Instance.mUI_Toggle[2].SetActive(false);

        AnimationUtil.TweenPositionAmation(Object_Store, null, 424f, 0, 0, 0, 0.5f, "animationCurveIn");

        this.mBtnBackRoom.SetActive(true);
        // Cleared here so the story button works again once the store has opened.
        isActionStory = false;
    }

    /// <summary>
    /// Restores every store button that MoveRoomToStartStore hid and hides start-now again.
    /// </summary>
    void MoveBackToRoom()
    {

        this.mBtn_Store.SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Room.SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Start_Now.SetActive(false);
        MonoSingleton<Store>.Instance.mButton_Toggle[0].SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Toggle[1].SetActive(true);
        MonoSingleton<Store>.Instance.mButton_Toggle[2].SetActive(true);
        MonoSingleton<Store>.Instance.mUI_Toggle[1].SetActive(true);
        MonoSingleton<Store>.Instance.mUI_Toggle[2].SetActive(true);

        AnimationUtil.TweenPositionAmation(Object_Room, null, 424f, 0, 0, 0, 0.5f, "animationCurveIn");

        mMyCham.SetActive(false);
        Object_Room.SetActive(true);
    }

    /// <summary>
    /// Slides the room out with MoveRoomToStore as the callback.
    /// </summary>
    public void onClickStore()
    {
        AnimationUtil.TweenPositionAmation(Object_Room, MoveRoomToStore, 0, 0, 424f, 0, 0.5f, "animationCurveOut");

    }


    public void onClickStory()
    {
        // Ignored while RoomScene reports a room-store action in progress, or while an earlier
        // story tap is still sliding.
        if (RoomScene.instance().isActionRoomStore)
            return;

        if (isActionStory)
            return;

        isActionStory = true;

        Base.RoomSceneStoreCheck = true;
        int episodeIndex = UserInfoManager.instance().getSaveEpisodeIndex();



        // When the episode's first story is unplayed, no day is written to RoomScene.selectDay.
        // Otherwise the tapped day is used, or the saved story index if none was tapped. Both
        // paths then slide to the store in story-start mode.
        if (!UserInfoManager.instance().getSaveStory(episodeIndex, 0))
        {
            AnimationUtil.TweenPositionAmation(Object_Room, MoveRoomToStartStore, 0, 0, 424f, 0, 0.5f, "animationCurveOut");
        }
        else
        {
            if (mStory_Index == -1)
            {
                mStory_Index = UserInfoManager.instance().getSaveStoryIndex(episodeIndex);
                RoomScene._instance.selectDay = mStory_Index;
            }
            else
            {
                RoomScene._instance.selectDay = mStory_Index;
            }

            AnimationUtil.TweenPositionAmation(Object_Room, MoveRoomToStartStore, 0, 0, 424f, 0, 0.5f, "animationCurveOut");
        }

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }



    /// <summary>
    /// Builds an EventDelegate that calls the named method on this Room component, with objectParam
    /// as its single GameObject argument. The named method must take one parameter, or
    /// parameters[0] does not exist.
    /// </summary>
    public EventDelegate eventDelegateTemplate(GameObject objectParam, string eventName)
    {
        EventDelegate eventDelegate = new EventDelegate(base.gameObject.GetComponent<Room>(), eventName);
        EventDelegate.Parameter parameter = new EventDelegate.Parameter { obj = objectParam, expectedType = typeof(GameObject) };
        eventDelegate.parameters[0] = parameter;
        return eventDelegate;
    }
}
