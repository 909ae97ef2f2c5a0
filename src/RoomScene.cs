/*
 * Drives the room screen: it reads the episode from the scene data, plays the hero's Spine idle
 * animation and slides between the room and the closer store. StartWithData runs before Start,
 * because Start relies on crrEpisode to decide between pushing the intro scene and staying in the
 * room. The store button stays locked through isActionRoomStore until the idle animation has
 * looped twice. Start also opens the special date or potion panels when Base flags a pending
 * special event. BackPressed routes back to the room while the store is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Spine;

public class RoomScene : Base
{
    public GameObject Potion_Animation;
    public GameObject Top_UI;
    public GameObject Object_Room;
    public GameObject Object_Store;
    public GameObject mBtn_Store;
    public GameObject mMyCham;
    public UIProgressBar mPmyCharm;
    public UILabel mLabel_Charm_Percent;
    public GameObject Prefab_Day;
    private List<GameObject> mListDay;
    public GameObject Prefab_Love;
    private List<GameObject> mListLove;

    public GameObject mBtnBackRoom;
    public GameObject mStore_Closer_UI;
    public GameObject Panel_SpecailDate;
    public GameObject Panel_SpecialPotion;

    public SkeletonAnimation mSpine_Test;

    /// <summary>
    /// Kept at -1 until a day is picked; SpecialDate.onClickStory changes -1 to 4 before it
    /// launches a date story.
    /// </summary>
    public int selectDay = -1;
    /// <summary>
    /// Stays -1 until StartWithData parses EPISODE_KEY; the intro check, story indexes and the
    /// special date XML path all read it.
    /// </summary>
    public int crrEpisode = -1;

    public static RoomScene _instance;

    public GameObject RoomSceneBG;
    public SpecialDate mSpecialDate;
    public SpecialPotion mSpecialPotion;

    public UILabel mLabel_Month;

    void OnEnable()
    {
    }

    /// <summary>
    /// Returns the instance that Start assigns to _instance, and constructs one only if none has
    /// been assigned yet.
    /// </summary>
    public static RoomScene instance()
    {
        if (_instance == null)
            _instance = new RoomScene();
        return _instance;
    }

    public override void StartWithData(Dictionary<string, System.Object> datas)
    {
        base.StartWithData(datas);
        Debug.Log("EPSODE_KEY 0 : " + crrEpisode);
        // Throws if EPISODE_KEY is missing or is not an integer string, so every caller that opens
        // this scene must supply it.
        crrEpisode = int.Parse(datas["EPISODE_KEY"].ToString());
        Debug.Log("EPSODE_KEY : " + datas["EPISODE_KEY"].ToString());

        // If the intro was already seen, the top bar slides in now; otherwise Start pushes the
        // intro scene instead.
        if (UserInfoManager.instance().getSaveIntro(crrEpisode))
            setTopUI(true);
    }

    /// <summary>
    /// Holds the charm bar's animated value between visits, so a later store visit counts up from
    /// the last value rather than from zero.
    /// </summary>
    private float myCharmFloat = 0;

    IEnumerator Start()
    {
        Debug.Log("0 : " + UserInfoManager.instance().getSaveStoryIndex(0) + " // 1 : " + UserInfoManager.instance().getSaveStoryIndex(1));

        Instance.SoundPlayBgmSE("BGM", "2_ShootAhead");

        // Locks the store button until OnCompleteChangsik releases it after the idle animation.
        isActionRoomStore = true;
        _instance = this;

        string[] month = { "3월", "5월" };
        // Indexes a two-label array with the saved episode index, so that index must be 0 or 1 or
        // this throws.
        mLabel_Month.text = month[UserInfoManager.instance().getSaveEpisodeIndex()];

        yield return new WaitForSeconds(0.5f);

        if (!UserInfoManager.instance().getSaveIntro(crrEpisode))
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", null);
        }
        else
        {
            instance();
        }

        // Ensures at least one closer is equipped before the store can be opened.
        initCloser();

        yield return new WaitForEndOfFrame();

        Object_Store.SetActive(false);

        mSpine_Test.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
        mSpine_Test.Initialize(true);

        // The Complete handler must be attached before face1_w starts looping so that it sees the
        // loop count reach 2.
        mSpine_Test.state.Complete += OnCompleteChangsik;
        mSpine_Test.state.SetAnimation(0, "face1_w", true);

        // Offers the review popup once: in the first episode, at story index 3, and only while no
        // review has been saved.
        if (UserInfoManager.instance().getSaveEpisodeIndex() == 0 && UserInfoManager.instance().getSaveStoryIndex(crrEpisode) == 3
            && !UserInfoManager.instance().getSaveReview())
        {
            Instance.openPopup_Review();
        }

        Debug.Log("Base.mSpecailEventCheck : " + mSpecailEventCheck);
        if (mSpecailEventCheck != 0)
        {
            Debug.Log("RoomScene._instance.selectDay : " + RoomScene._instance.selectDay + "story_index : " + UserInfoManager.instance().getSaveStoryIndex(crrEpisode));
            // The date and potion flags are checked separately; if both are set, both panels are
            // set up over the hidden background.
            if (mSpecailDate != 0)
            {
                RoomScene._instance.RoomSceneBG.SetActive(false);
                mSpecialDate.settingDate();
            }
            if (mSepcailPotion != 0)
            {
                RoomScene._instance.RoomSceneBG.SetActive(false);
                mSpecialPotion.settingPotion();
            }
        }

        Base.Instance.MiddleAd(UserInfoManager.instance().getSaveStoryIndex(crrEpisode));
    }

    /// <summary>
    /// Once face1_w completes with a loop count of 2, it switches to the looping face1 pose and
    /// unlocks the store button.
    /// </summary>
    void OnCompleteChangsik(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2)
        {
            isActionRoomStore = false;
            mSpine_Test.state.ClearTracks();
            mSpine_Test.state.SetAnimation(0, "face1", true);
        }
    }

    void Update()
    {
    
    }

    /// <summary>
    /// Counts the equipped closers over the entries read from the Closer XML; if none is equipped
    /// (including when the list is empty), it equips index 0.
    /// </summary>
    void initCloser()
    {
        List<xmlStroeData> list = new List<xmlStroeData>();
        list = XmlParser.Read<xmlStroeData>("Xml/Store/Closer", false, false);

        int equippedCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (UserInfoManager.instance().getSaveEquipCloser(i))
            {
                equippedCount++;
            }
        }

        if (equippedCount <= 0)
        {
            UserInfoManager.instance().setSaveEquipCloser(0, true);
        }
    }

    /// <summary>
    /// Tweens the top UI over one second: true slides it from y=100 down to 0, false slides it back
    /// up to 100.
    /// </summary>
    public void setTopUI(bool flag)
    {
        if (flag)
        {
            TweenPostionAnimation(Instance.UI_Top, new Vector3(0, 100, 0), new Vector3(0, 0, 0), 1.0f);
        }
        else
        {
            TweenPostionAnimation(Instance.UI_Top, new Vector3(0, 0, 0), new Vector3(0, 100, 0), 1.0f);
        }
    }

    #region StoreAnimtion

    /// <summary>
    /// Runs as the end callback of the room slide-out tween; it shows the store sliding in from
    /// x=424 and starts the charm bar count.
    /// </summary>
    void MoveRoomToStore()
    {
        mBtn_Store.SetActive(false);

        Object_Store.SetActive(true);
        AnimationUtil.TweenPositionAmation(Object_Store, null, 424, 0, 0, 0, 0.5f, "animationCurveIn");
        Object_Room.SetActive(false);
        mStore_Closer_UI.SetActive(true);
        mMyCham.SetActive(true);
        float charmFloat = UserInfoManager.instance().getSaveCharming() * 0.01f;
        StartCoroutine(ProgressCharmingRoomScene(charmFloat));
    }

    /// <summary>
    /// Steps the bar by 0.01 about every 0.03 s and restarts itself until it reaches the target.
    /// For example, a saved charm of 37 gives 0.37; from 0 that takes about 37 steps, and the final
    /// pass snaps to the saved value and shows 37%.
    /// </summary>
    public IEnumerator ProgressCharmingRoomScene(float crrFloat)
    {
        yield return new WaitForSeconds(0.01f);
        // Once the target is reached, or if it is lower than the current value, the bar jumps
        // straight to the saved charm with no animation.
        if (myCharmFloat >= crrFloat)
        {
            myCharmFloat = UserInfoManager.instance().getSaveCharming() * 0.01f;
            mPmyCharm.value = myCharmFloat;
            mLabel_Charm_Percent.text = string.Format("{0}%", Mathf.Round(crrFloat * 100f));
        }
        else
        {
            mPmyCharm.value = myCharmFloat;
            mLabel_Charm_Percent.text = string.Format("{0}%", Mathf.Round(mPmyCharm.value * 100f));
            myCharmFloat += 0.01f;
            yield return new WaitForSeconds(0.02f);
            StartCoroutine(ProgressCharmingRoomScene(crrFloat));
        }
    }

    /// <summary>
    /// Reverses MoveRoomToStore: the room slides back in from x=424 and the store is hidden.
    /// </summary>
    void MoveStoreToRoom()
    {
        Object_Room.SetActive(true);
        AnimationUtil.TweenPositionAmation(Object_Room, null, 424, 0, 0, 0, 0.5f, "animationCurveIn");
        Object_Store.SetActive(false);
    }

    /// <summary>
    /// Ignores clicks while a transition or the intro animation holds the lock. A click sets the
    /// lock, clears it again after 0.8 s through Invoke, and slides the room out over 0.5 s with
    /// MoveRoomToStore as the end callback.
    /// </summary>
    public void onClickStore()
    {
        Debug.Log("isActionRoomStore : " + isActionRoomStore);
        if (isActionRoomStore)
        {
            return;
        }

        isActionRoomStore = true;
        mStore_Closer_UI.SetActive(false);

        Invoke("_isActionRoomStore", 0.8f);

        AnimationUtil.TweenPositionAmation(Object_Room, MoveRoomToStore, 0, 0, 424, 0, 0.5f, "animationCurveOut");

        // Tells BackPressed that the store is showing, so the back key returns to the room instead
        // of leaving the scene.
        RoomSceneStoreCheck = true;

        Instance.SoundPlayBgmSE("SE", "se_button");
    }

    public bool isActionRoomStore = false;
    /// <summary>
    /// Invoked by name from onClickStore, so renaming it breaks the delayed unlock.
    /// </summary>
    public void _isActionRoomStore()
    {
        isActionRoomStore = false;
    }

    /// <summary>
    /// With the store open, back returns to the room and starts the love UI coroutine after one
    /// second; otherwise Base handles it.
    /// </summary>
    public override void BackPressed()
    {
        Debug.Log("RoomSceneBackCheck : " + RoomSceneStoreCheck);
        if (RoomSceneStoreCheck)
        {
            Store.Instance.onClickBackRoom();
            RoomSceneStoreCheck = false;
            Invoke("InvokeLoveUI", 1f);
        }
        else
        {
            base.BackPressed();
        }
    }

    public void InvokeLoveUI()
    {
        StartCoroutine(Room.Instance.loveUICorutinue());
    }
    #endregion
    /// <summary>
    /// Builds an NGUI delegate that calls the named method on this RoomScene with objectParam as
    /// its argument. It writes into parameters[0], so the named method must take a GameObject as
    /// its first parameter.
    /// </summary>
    public EventDelegate eventDelegateTemplate(GameObject objectParam, string eventName)
    {
        EventDelegate eventDelegate = new EventDelegate(this.gameObject.GetComponent<RoomScene>(), eventName);
        EventDelegate.Parameter parameter = new EventDelegate.Parameter();
        parameter.obj = objectParam;
        parameter.expectedType = typeof(GameObject);

        eventDelegate.parameters[0] = parameter;
        return eventDelegate;
    }
}
