/*
 * Runs the special date panel: it loads three date cards for the current episode from XML and
 * slides the hero in while input is locked. It then lets the player buy a card, replay an owned
 * card's story, or give up. settingDate registers SpecailGiveupNext and CallbackEndLayer on Base's
 * fade callbacks. Starting a story unregisters both; giving up runs the fade, and CallbackEndLayer
 * unregisters both once the panel closes. isActionSpineStop blocks every button until the idle
 * animation has looped twice.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SpecialDate : MonoSingleton<SpecialDate>
{
    public EventDelegate.Callback mPresentUI;
    public List<xmlStroeData> mListDate;
    /// <summary>
    /// A static hook invoked once in Start a frame after this object starts, if anything has
    /// assigned it.
    /// </summary>
    static public onDateItem delegateItem;

    public UILabel Ch_Ment;
    public delegate void onDateItem();
    public GameObject[] mDatePresent;
    public GameObject mCharacter;
    public SkeletonAnimation mSpine_Changsik;
    public bool isActionSpineStop = false;

    public GameObject Panel_SpecailDate;

    /// <summary>
    /// After face1_w completes twice, it unlocks the buttons and plays face1 a single time rather
    /// than looping.
    /// </summary>
    void OnCompleteChangsik(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2)
        {
            isActionSpineStop = false;
            mSpine_Changsik.state.ClearTracks();
            mSpine_Changsik.state.SetAnimation(0, "face1", false);
        }
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (delegateItem != null)
        {
            delegateItem();
        }
    }

    void Update()
    {
    
    }
    /// <summary>
    /// Episode whose date ownership onClickGiveup checks; it is set only when the list is first
    /// loaded.
    /// </summary>
    int mEP;

    /// <summary>
    /// Each call adds both fade callbacks to Base again, so they stack if the panel is reopened
    /// without onClickStory or CallbackEndLayer removing them.
    /// </summary>
    public void settingDate()
    {
        Base.Instance.mFadeInOutCallback += SpecailGiveupNext;
        Base.Instance.mFadeInOutCallback_Two += CallbackEndLayer;

        this.gameObject.SetActive(true);

        // Resets the character's TweenPosition to slide from x=-615 to x=0 at y=-600 every time
        // the panel opens.
        mCharacter.transform.localPosition = new Vector3(-615, -600, 0);
        mCharacter.GetComponent<TweenPosition>().enabled = true;
        mCharacter.GetComponent<TweenPosition>().ResetToBeginning();
        mCharacter.GetComponent<TweenPosition>().from = new Vector3(-615, -600, 0f);
        mCharacter.GetComponent<TweenPosition>().to = new Vector3(0, -600, 0f);
        mCharacter.GetComponent<TweenPosition>().PlayForward();

        mSpine_Changsik.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
        mSpine_Changsik.Initialize(true);

        mSpine_Changsik.state.Complete += OnCompleteChangsik;
        mSpine_Changsik.state.SetAnimation(0, "face1_w", true);

        Base.RoomSceneStoreCheck = false;

        // Locks the Buy, Story and Give up buttons until the idle animation's second loop
        // completes.
        isActionSpineStop = true;

        mSettingDateCount++;
        Debug.Log("ADFASDFASDFASDFADSADF : " + mSettingDateCount + " // " + isActionSpineStop);

        // The card list is read only once and then reused; episode 0, for example, reads
        // Specail_Date_1.
        if (mListDate == null)
        {
            mListDate = new List<xmlStroeData>();

            int epSode = RoomScene.instance().crrEpisode;

            string path = string.Format("Xml/Store/Specail_Date/Specail_Date_{0}", epSode + 1);
            mEP = epSode;

            mListDate = XmlParser.Read<xmlStroeData>(path, false, false);

            DateItemUI();
        }
        else
        {
            DateItemUI();
        }
    }
    int mSettingDateCount;

    /// <summary>
    /// Index of the next card to reveal; it cycles 0, 1, 2, and then a fourth call resets it
    /// without showing anything.
    /// </summary>
    int next = 0;

    /// <summary>
    /// Each call activates one card and plays its scale tween; DateItemUI makes the first call,
    /// which reveals card 0.
    /// </summary>
    public void nextScale()
    {
        if (next == 0)
        {
            mDatePresent[0].SetActive(true);
            mDatePresent[0].GetComponent<TweenScale>().enabled = true;
            mDatePresent[0].GetComponent<TweenScale>().PlayForward();
            next++;
        }
        else if (next == 1)
        {
            mDatePresent[1].SetActive(true);
            mDatePresent[1].GetComponent<TweenScale>().enabled = true;
            mDatePresent[1].GetComponent<TweenScale>().PlayForward();
            next++;
        }
        else if (next == 2)
        {
            mDatePresent[2].SetActive(true);
            mDatePresent[2].GetComponent<TweenScale>().enabled = true;
            mDatePresent[2].GetComponent<TweenScale>().PlayForward();
            next++;
        }
        else
        {
            next = 0;
        }
    }

    /// <summary>
    /// Fills exactly three cards, so mListDate needs at least three entries and mDatePresent three
    /// objects. Owned dates show the Story button; unowned ones show Buy with the price.
    /// </summary>
    public void DateItemUI()
    {
        int epSode = RoomScene.instance().crrEpisode;

        for (int i = 0; i < 3; i++)
        {
            mDatePresent[i].transform.FindChild("bg").FindChild("Title").FindChild("Label_1").GetComponent<UILabel>().text = mListDate[i].date_title_1;
            mDatePresent[i].transform.FindChild("bg").FindChild("Title").FindChild("Label_2").GetComponent<UILabel>().text = mListDate[i].date_title_2;
            mDatePresent[i].transform.FindChild("bg").FindChild("Img").FindChild("Present").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(string.Format("Image/Store/{0}", mListDate[i].date_present_img));
            mDatePresent[i].transform.FindChild("bg").FindChild("Img").FindChild("Ch").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(string.Format("Image/Store/{0}", mListDate[i].date_ch_img));

            if (UserInfoManager.instance().getSaveSpecailDate(epSode, i))
            {
                mDatePresent[i].transform.FindChild("bg").FindChild("Button").FindChild("Buy").gameObject.SetActive(false);
                mDatePresent[i].transform.FindChild("bg").FindChild("Button").FindChild("Story").gameObject.SetActive(true);
            }
            else
            {
                mDatePresent[i].transform.FindChild("bg").FindChild("Button").FindChild("Buy").gameObject.SetActive(true);
                mDatePresent[i].transform.FindChild("bg").FindChild("Button").FindChild("Buy").FindChild("Gem").FindChild("Label").GetComponent<UILabel>().text = "" + mListDate[i].price;
                mDatePresent[i].transform.FindChild("bg").FindChild("Button").FindChild("Story").gameObject.SetActive(false);
            }
        }

        nextScale();
    }

    public void onClickBuy(GameObject button)
    {
        if (isActionSpineStop)
        {
            return;
        }
        // The card object sits three parents above the button (Button, then bg, then the card).
        // Its name from character 12 on is parsed as a one-based number, so a card whose name ends
        // in 3 maps to index 2.
        string cardName = button.transform.parent.parent.parent.name;
        string cardNumber = cardName.Substring(12);

        int Index = int.Parse(cardNumber) - 1;

        string title = string.Format("{0} {1}", mListDate[Index].date_title_1, mListDate[Index].date_title_2);
        int price = mListDate[Index].price;

        Base.Instance.openPopup_BuySpecailDate(title, mListDate[Index].date_present_img, mListDate[Index].date_ch_img, price, "", Index, "", "");
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

    public void onClickStory(GameObject button)
    {
        if (isActionSpineStop)
        {
            return;
        }

        string cardName = button.transform.parent.parent.parent.name;
        string cardNumber = cardName.Substring(12);

        int ch_Index = int.Parse(cardNumber) - 1;

        int epSode = RoomScene.instance().crrEpisode;

        Debug.Log("onClickStory ep : " + epSode + " // ch_index : " + ch_Index);

        if (UserInfoManager.instance().getSaveSpecailDate(epSode, ch_Index))
        {
            Dictionary<string, System.Object> dic = new Dictionary<string, object>();

            Debug.Log("SpecialDate RoomScene._instance.selectDay : " + RoomScene._instance.selectDay);
            // Defaults the day to 4 when no day was picked, which matches the 4 used in
            // INDEX_INFO.
            if (RoomScene._instance.selectDay == -1)
            {
                RoomScene._instance.selectDay = 4;
                Debug.Log("ASDFASDFFD : " + UserInfoManager.instance().getSaveStoryIndex(RoomScene._instance.crrEpisode));
            }

            // Encodes episode, day 4 and card index, so episode 1 with the second card gives
            // "1_4_1".
            dic.Add("INDEX_INFO", string.Format("{0}_{1}_{2}", RoomScene._instance.crrEpisode, 4, ch_Index));

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", dic);
        }
        // Unregisters the fade callbacks even when the date is not owned and no story starts.
        Base.Instance.mFadeInOutCallback -= SpecailGiveupNext;
        Base.Instance.mFadeInOutCallback_Two -= CallbackEndLayer;

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }
    /// <summary>
    /// If no date of the episode is owned, it opens the retry popup. Otherwise it marks story 4 as
    /// seen, moving the saved index to 5 only the first time, and runs Base's fade, whose callbacks
    /// settingDate registered.
    /// </summary>
    public void onClickGiveup()
    {
        if (isActionSpineStop)
        {
            return;
        }

        bool isGetDate1 = UserInfoManager.instance().getSaveSpecailDate(mEP, 0);
        bool isGetDate2 = UserInfoManager.instance().getSaveSpecailDate(mEP, 1);
        bool isGetDate3 = UserInfoManager.instance().getSaveSpecailDate(mEP, 2);

        if (!isGetDate1 && !isGetDate2 && !isGetDate3)
        {
            Base.Instance.SoundPlayBgmSE("SE", "se_button");
            Base.Instance.openPopup_SpecailTry(RoomScene._instance.crrEpisode, RoomScene._instance.selectDay);
        }
        else
        {
            if (UserInfoManager.instance().getSaveStory(mEP, 4) == false)
            {
                UserInfoManager.instance().setSaveStory(mEP, 4, true);
                UserInfoManager.instance().setSaveStoryIndex(mEP, 5);
            }

            StartCoroutine(Base.Instance.FadeInOutCoroutine_Two(0.5f, 1f, 1f, 0.1f));
        }
    }

    /// <summary>
    /// Re-reads the panel from the current scene's RoomScene, so CallbackEndLayer hides that
    /// scene's panel. A pending special event copies the saved story index into Room and clears
    /// both event flags; otherwise index 4 advances to 5.
    /// </summary>
    void SpecailGiveupNext()
    {
        Panel_SpecailDate = BCSceneManager.Instance.CurrentScene().scene.GetComponent<RoomScene>().Panel_SpecailDate.gameObject;
        if (Base.mSpecailEventCheck != 0)
        {
            Room.Instance.mStory_Index = UserInfoManager.instance().getSaveStoryIndex(mEP);
            Base.mSpecailDate = 0;
            Base.mSpecailEventCheck = 0;
        }
        else
        {
            if (Room.Instance.mStory_Index == 4)
            {
                Debug.Log("SpecailGiveupNext : " + Room.Instance.mStory_Index);
                Room.Instance.mStory_Index = 5;
            }
        }

        Store.Instance.onClickBackRoom();
   }

    /// <summary>
    /// Refreshes the day list, removes both fade callbacks so a later opening does not fire them
    /// twice, and hides the panel.
    /// </summary>
    void CallbackEndLayer()
    {
        Room.Instance.settingDayUI();

        Base.Instance.mFadeInOutCallback -= SpecailGiveupNext;
        Base.Instance.mFadeInOutCallback_Two -= CallbackEndLayer;

        Panel_SpecailDate.SetActive(false);
    }
}
