/*
 * Gem shop popup with an in-app purchase tab and a free tab of offerwalls, a capped video ad and
 * five share events. Share event 0 posts a bundled image through the SPTwitter singleton, logging
 * in first when needed; events 1 to 4 open a page and pay out when the app resumes. All share
 * payouts go through SNSReward, which pays each saved event at most once and redraws the buttons.
 * isActionFree records that the player used a shop button and decides whether closing animates out
 * or redirects to the empty-gem prompt. Base.OpenGemPopup is true between StartLayer and EndLayer.
 */
using UnityEngine;

public class Popup_Gem : BCLayer {

    /// <summary>
    /// Starts false in each new popup, so the first Twitter share requests login, and OnTwitterAuth
    /// performs the post.
    /// </summary>
    private bool IsTwitterAuthenticated = false;

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;
    public UILabel mLabel_Gem;
    public GameObject mBtn_Toogle_Ingpp;
    public GameObject mBtn_Toogle_Event;
    public GameObject Object_Inapp;
    public GameObject Object_Event;
    public GameObject Toggle_Inapp;
    public GameObject Toggle_Event;
    public GameObject[] mButton_Event;
    public GameObject[] mButton_Event_On; // EventButton_On
    public UILabel Label_Video_Cnt;
    public UILabel Label_Video_Reward;

    public GameObject mBtn_Free_1;
    public GameObject mBtn_Free_2;
    public GameObject mBtn_Free_3;
    public GameObject mBtn_Free_4;
    public GameObject mBtn_Free_Video;

    /// <summary>
    /// Set by any free, in-app or event tap and cleared in OnDisable; Update and onClickClose read
    /// it to choose the close path.
    /// </summary>
    private bool isActionFree = false;
    private bool isActionClose = false;
    private bool isActionEventBtn = false;

    private bool isSendTwitter = false;
    private bool isSendFaceBook = false;
    private bool isSendKakaoStory = false;
    private bool isSendFacebookLike = false;

    private bool isSendTwitterFollower = false;
    private bool isSendYellowID = false;

    /// <summary>
    /// 0 selects the in-app tab at start; any other value selects the event tab.
    /// </summary>
    public int mIndex = -1;
    /// <summary>
    /// Holds the tapped event until its reward arrives from OnTwitterPost or OnApplicationPause,
    /// which both pass it to SNSReward.
    /// </summary>
    private int mEventIndex = -1;

    /// <summary>
    /// Call this before the popup starts: besides setting the tab, it draws the event buttons and
    /// the video counter.
    /// </summary>
    public void settingToggle(int index) {
        mIndex = index;

        settingShareEventUI();
    }

    void settingShareEventUI() {
        for (int i = 0; i < 5; i++) {
            if(UserInfoManager.instance ().getSaveEvent(i)) {
                mButton_Event[i].SetActive(false);
                mButton_Event_On[i].SetActive(true);
            }
            else {
                mButton_Event[i].SetActive(true);
                // Unclaimed events show the Integers.SHARE_GEM reward on their Sprite/Label child.
                mButton_Event[i].transform.FindChild("Sprite").FindChild("Label").GetComponent<UILabel>().text = string.Empty + Integers.SHARE_GEM;
                mButton_Event_On[i].SetActive(false);


            }
        }

        if(mIndex == 0) {
            Toggle_Inapp.GetComponent<UIToggle>().startsActive = true;
            Toggle_Event.GetComponent<UIToggle>().startsActive = false;
        }
        else {
            Toggle_Inapp.GetComponent<UIToggle>().startsActive = false;
            Toggle_Event.GetComponent<UIToggle>().startsActive = true;
        }

        int videoCnt = UserInfoManager.instance().getSaveVideoCnt();
        // The count is shown over a fixed 5; for example, 3 views gives "3/5".
        Label_Video_Cnt.text = string.Format("{0}/5", videoCnt);
        Label_Video_Reward.text = string.Format("{0}", Integers.VIDEO_REWARD);
    }

    void OnEnable()
    {
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnTwitterPost;
        // videoReward runs each time the video ad service reports a finished ad while this popup
        // is enabled.
        BecomeVideoAds.BecomeVideoAdsFinished += videoReward;

        Base.refresh();

    }
    void OnDisable()
    {
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction -= OnTwitterPost;
        BecomeVideoAds.BecomeVideoAdsFinished -= videoReward;

        // Clears isActionFree, so the close path starts over the next time the popup is enabled.
        isActionFree = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Escape closes with the scale-out animation once the player has used a shop button;
        // otherwise it opens the first offerwall and ends the popup at once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isActionFree)
            {
                Debug.Log("Popup_Gem 1 : " + BCSceneManager.Instance.CurrentScene().name);
                onClose();
            }
            else {
                isActionFree = false;
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
                EndLayer();
            }
        }
    }

    public override void StartLayer()
    {
        base.StartLayer();
       
        // Raised for the popup's lifetime and lowered again in EndLayer.
        Base.OpenGemPopup = true;
        Base.Instance.TwitterInit();
        
        this.gameObject.SetActive(true);
        backKeyEnable = false;
        popupAnimation();
    }

    public void popupAnimation()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Base.OpenGemPopup = false;
        Destroy(this.gameObject);
    }

    void onClose()
    {
        // Guards against a second close request starting another scale-out; EndLayer runs as the
        // animation's callback.
        if (isActionClose)
            return;

        isActionClose = true;
        AnimationUtil.PopupScaleOut(Popup_In_Bg.gameObject, new EventDelegate.Callback(EndLayer));
    }

    public void onClickClose()
    {
        // If nothing was tapped, the popup ends at once and the empty-gem prompt offers the free
        // charge; the button sound plays on both paths.
        if (isActionFree)
        {
            onClose();
        }
        else {
            EndLayer();
            Base.Instance.openPopup_EmptyGem("추천 앱을 받고, 무료로 보석을 충전하세요!\n무료충전소로 이동할까요?");
        }
       
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

    public void onClickToggleButton(GameObject button)
    {
        if (button.name.Equals("Inapp"))
        {
        }

        if (button.name.Equals("Event"))
        {
        }
    }

    void settingToggleUI(int toggle)
    {
        // 0 shows the in-app group and 1 the event group; any other value falls back to in-app.
        if (toggle == 0)
        {
            Object_Inapp.SetActive(true);
            Object_Event.SetActive(false);
        }
        else if (toggle == 1)
        {
            Object_Inapp.SetActive(false);
            Object_Event.SetActive(true);
        }
        else
        {
            Object_Inapp.SetActive(true);
            Object_Event.SetActive(false);
        }
    }

    public void onClickGoldFree(GameObject button)
    {
        if (button.name.Equals("Free_1")) {
            Debug.Log("뀨뀨 1");
           BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
        }

        if (button.name.Equals("Free_2")) {
            Debug.Log("뀨뀨 2");
            BecomeOfferwallAds.Instance.showOfferwall_FreeCharge2();
        }

        if (button.name.Equals("Free_3")) {
            Debug.Log("뀨뀨 3");
            BecomeOfferwallAds.Instance.showOfferwall_FreeCharge3();
        }

        if (button.name.Equals("Free_4")) {
            Debug.Log("뀨뀨 4");
            BecomeOfferwallAds.Instance.showOfferwall_FreeCharge4();
        }

        if(button.name.Equals("Free_5")) {

            // Once the saved count reaches Integers.VIDEO_COUNT, the return skips the ad, the
            // sound and isActionFree. The count rises only in videoReward.
            if(UserInfoManager.instance().getSaveVideoCnt() >= Integers.VIDEO_COUNT) {
                Debug.LogError("비디오광고 5번 넘어감");
                Base.Instance.showToast("비디오광고는 하루에 5번만 시청할 수 있습니다.");

                return;
            }

            BecomeVideoAds.Instance.showUnityAd();
            Debug.Log("Free_5 Videod");
        }

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        isActionFree = true;
    }


    public void onClickInapp(GameObject button)
    {

        if (button.name.Equals("Inapp_1")) {
            Debug.Log("Inapp_1");
            // Each button passes a fixed product id to BecomeInappManager; no gems are added here.
            SA_Singleton<BecomeInappManager>.Instance.InappPurchase("sik_gem_1000");
        }

        if (button.name.Equals("Inapp_2")) {
            Debug.Log("Inapp_2");
            SA_Singleton<BecomeInappManager>.Instance.InappPurchase("sik_gem_5000");
        }

        if (button.name.Equals("Inapp_3")) {
            Debug.Log("Inapp_3");
            SA_Singleton<BecomeInappManager>.Instance.InappPurchase("sik_gem_10000");
        }

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        isActionFree = true;
    }

    public void onClickEvent(GameObject button)
    {
        if (isActionEventBtn)
            return;

        isActionFree = true;
        isActionEventBtn = true;

        // The name must be "Event_" followed by the index, so "Event_2" gives 2; a name that
        // int.Parse cannot read throws.
        int eventIndex = int.Parse(button.name.Substring(6));

        if (button.name.Equals("Event_" + eventIndex))
        {
            // A claimed event does nothing; an open one is stored in mEventIndex and started at
            // once.
            if (UserInfoManager.instance().getSaveEvent(eventIndex))
            {
                isActionEventBtn = false;
            }
            else {
                isActionEventBtn = false;
                
                mEventIndex = eventIndex;
                EventLogic(mEventIndex);
            }

            Debug.Log(eventIndex + " : " + UserInfoManager.instance().getSaveEvent(eventIndex));
        }

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

    void EventLogic(int index) {
        switch (index) {
            // Event 0 loads the bundled texture and shares it. Without login it only triggers
            // authentication, and OnTwitterAuth then posts again.
            case 0: // 트위터 공유하기

                Texture2D capture = Resources.Load<Texture2D>("Image/graphicimage_0");
                TwitterSendImage("뭇남자들이라면 한 번쯤 생각했을 투명인간 되기!\n드디어 기회가 생겼다?! #투명인간김창식 #투명인간 #김창식 #0back #미연시" + System.DateTime.Now.ToString("HH-mm-ss") + "\n" + "https://link.example/game", capture);
               
                break;

            case 1: // 트위터 팔로우
                // Events 1 to 4 set a pending flag and leave the app through OpenURL;
                // OnApplicationPause pays out when the app resumes.
                isSendTwitterFollower = true;
                Application.OpenURL("https://twitter.example/studio");
                break;
            case 2: // 페이스북 좋아요
                isSendFacebookLike = true;
                Application.OpenURL("https://facebook.example/studio");
                break;
            case 3: // 카카오 스토리 팔로우
                isSendKakaoStory = true;
                Application.OpenURL("https://story.example/ch/studio");
                break;
            case 4: // 카카오
                isSendYellowID = true;
                Application.OpenURL("http://plus.example/home/@studio");
                break;

        }
    }

    #region twitter

    void OnTwitterInit(TWResult res) {
        Debug.Log("OnTwitterInit : " + res.IsSucceeded);
    }
    void OnTwitterAuth(TWResult res)
    {
       
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            IsTwitterAuthenticated = true;
            // On success, the same bundled image is loaded again and posted, now that
            // IsTwitterAuthenticated is true.
            isActionEventBtn = false;

            Texture2D capture = Resources.Load<Texture2D>("Image/graphicimage_0");
            TwitterSendImage("뭇남자들이라면 한 번쯤 생각했을 투명인간 되기!\n드디어 기회가 생겼다?! #투명인간김창식 #투명인간 #김창식 #0back #미연시  " + System.DateTime.Now.ToString("HH-mm-ss") + "\n" + "https://link.example/game", capture);

        }
    }
    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
           
            // Success pays the event stored in mEventIndex; failure only unlocks the event
            // buttons.
            isActionEventBtn = false;
            SNSReward(mEventIndex);
            Debug.Log("성공성공성공");
        }
        else
        {
            isActionEventBtn = false;
        }
    }

    /// <summary>
    /// Text-only counterpart of TwitterSendImage: without login it unlocks the event buttons and
    /// requests authentication; otherwise it posts the message.
    /// </summary>
    private void TwitterTextSend(string message)
    {
        if (!IsTwitterAuthenticated)
        {
            isActionEventBtn = false;
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
        }
        else
            SA_Singleton<SPTwitter>.Instance.Post(message);
    }

    /// <summary>
    /// With login, the texture is applied, posted and then destroyed; without login, only
    /// authentication starts.
    /// </summary>
    private void TwitterSendImage(string message, Texture2D tex)
    {
        if (!IsTwitterAuthenticated)
        {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
            Debug.Log("AA");
        }
        else
        {
            Debug.Log("tex : " + tex + "text.name : " + tex.name);
            tex.Apply();
            SA_Singleton<SPTwitter>.Instance.Post(message, tex);
            Destroy(tex);
            Debug.Log("BB");
        }
    }

    private void SNSReward(int eventIndex) {
        // Pays only if the event is not yet saved, so a repeated call adds nothing. The event is
        // saved before gems are added, and settingShareEventUI then redraws it as done.
        if(!UserInfoManager.instance().getSaveEvent(eventIndex)) {
            Base.Instance.SoundPlayBgmSE("SE", "se_gem_add"); // 효과음

            UserInfoManager.instance().setSaveEvent(eventIndex);
            UserInfoManager.instance().setAddGem(Integers.SHARE_GEM); // 보석
            Base.refresh();
            Base.Instance.showToast(string.Format("{0} {1}", Integers.SHARE_GEM, "보석을 획득하였습니다!"));
            settingShareEventUI();
        }
    }

    #endregion

    void OnApplicationPause(bool paused)
    {
        // On resume, each pending flag is cleared before SNSReward runs, so one return from the
        // opened page pays at most once per flag.
        if (!paused)
        {
            if (isSendKakaoStory)
            {
                isActionEventBtn = false;
                isSendKakaoStory = false;
                SNSReward(mEventIndex);
            }

            if (isSendFacebookLike)
            {
                isActionEventBtn = false;
                isSendFacebookLike = false;
                SNSReward(mEventIndex);
            }

            if (isSendTwitterFollower)
            {
                isActionEventBtn = false;
                isSendTwitterFollower = false;
                SNSReward(mEventIndex);
            }

            if (isSendYellowID)
            {
                isActionEventBtn = false;
                isSendYellowID = false;
                SNSReward(mEventIndex);
            }
        }
    }

    private void videoReward() {
        Base.Instance.SoundPlayBgmSE("SE", "se_gem_add"); // 효과음

        // Reads, increments and saves the count, then shows the saved value: for example, 2
        // becomes 3 and the label reads "3/5".
        int video_cnt = UserInfoManager.instance().getSaveVideoCnt();
        UserInfoManager.instance().setSaveVideoCnt(video_cnt + 1);
        Label_Video_Cnt.text = string.Format("{0}/5", UserInfoManager.instance().getSaveVideoCnt());
        UserInfoManager.instance().setAddGem(Integers.VIDEO_REWARD);
        Base.refresh();
        Base.Instance.showToast(string.Format("비디오광고 보상으로 {0} 보석을 획득했습니다!", Integers.VIDEO_REWARD));
    }
}
