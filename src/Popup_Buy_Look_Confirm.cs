/*
 * Confirms an outfit purchase and offers a one-time Twitter share that pays a gem reward.
 * settingLookInfo stores the skin, look name and description, puts the skin on the Spine preview,
 * writes the label and reports the purchase. StartLayer initialises Twitter and scales the panel
 * in. A share authenticates first if needed; the auth callback then captures and posts again, and
 * a successful post grants Integers.SHARE_GEM gems and marks the button as shared. Closing starts
 * the store's charm progress and clears RoomSceneStoreCheck, which EndLayer sets back to true.
 */
using UnityEngine;

public class Popup_Buy_Look_Confirm : BCLayer
{
    public Popup_Buy_Look_Confirm()
    {

    }

    /// <summary>
    /// Only a successful auth callback sets this. While it is false, a share request authenticates
    /// instead of posting.
    /// </summary>
    bool IsTwitterAuthenticated = false;
    void OnEnable() 
    {
        // Handlers are added here and removed in OnDisable, which also runs on Destroy, so the
        // Twitter singleton stops calling into this popup once it is disabled or destroyed.
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnTwitterPost;
    }

    void OnDisable() 
    {
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction -= OnTwitterPost;
    }

    public GameObject Popup_BgSprite;
    public GameObject Info_;
    public SkeletonAnimation mSpine_Buy_Look;
    public GameObject mSCamera;
    public GameObject mBtn_Facebook;
    public GameObject mBtn_Twitter;
    public UILabel Label_Info;
    public GameObject Object_tip;    

    string mSkinName = string.Empty;
    string mLookName = string.Empty;
    string mLookInfo = string.Empty;

    bool mTwitter = false;

    public GameObject mCaptureCamera;
    public screenShot mCapture;

    //의상 정보 설정
    public void settingLookInfo(string skinName, string lookName, string lookInfo)
    {
        mSkinName = skinName;
        mLookName = lookName;
        mLookInfo= lookInfo;

        Debug.Log("mSkinName : " + mSkinName + "  mLookName : " + mLookName + " mLookInfo : " + mLookInfo);

        //spine 표시
        mSpine_Buy_Look.initialSkinName = mSkinName; 
        // Initialize(true) rebuilds the skeleton so the new initialSkinName takes effect before
        // the looping "face1" animation is set on track 0.
        mSpine_Buy_Look.Initialize(true);
        mSpine_Buy_Look.state.SetAnimation(0, "face1", true);

        //text 설정
        Label_Info.text = string.Format("[778AABFF]{0} 구매완료[-]\n[578CCFFF]{1}![-]", mLookName, mLookInfo);

        mBtn_Twitter.transform.FindChild("Gem").FindChild("Label").GetComponent<UILabel>().text = "" + Integers.SHARE_GEM; //트위터 보상 보석 설정

        // Turns off the base layer's back-key flag; Update handles Escape itself.
        backKeyEnable = false;

        // Stays false while this popup is open; EndLayer sets it to true again after destroying
        // the object.
        Base.RoomSceneStoreCheck = false;

        Base.Instance.sendBuy(mLookName);
    }

    public override void StartLayer()
    {
        Base.Instance.TwitterInit();
        popupAnimation();
    }

    public override void EndLayer()
    {
        base.EndLayer();

        Destroy(this.gameObject);

        Base.RoomSceneStoreCheck = true;
    }

    //Popup In OutAnimation
    public void popupAnimation()
    {
        this.gameObject.SetActive(true);
        AnimationUtil.PopupScaleIn(Info_.gameObject, null);
    }

    void onClose()
    {
        // The saved charm is scaled by 0.01 before it goes to the store coroutine, so a saved 70
        // becomes 0.7.
        float charm = UserInfoManager.instance().getSaveCharming() * 0.01f;
        StartCoroutine(MonoSingleton<Store>.Instance.ProgressCharmingStoreScene(charm));

        // EndLayer runs as the scale-out callback, so the object is destroyed only after the
        // animation finishes.
        AnimationUtil.PopupScaleOut(Info_.gameObject, new EventDelegate.Callback(this.EndLayer));
    }

    public void onClickClose()
    {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        onClose();
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Escape is ignored on iPhone builds. On other platforms it closes the popup like the
        // close button, but without the click sound.
        if(Application.platform != RuntimePlatform.IPhonePlayer && Input.GetKeyDown(KeyCode.Escape))
        {
            Base.RoomSceneStoreCheck = false;
            onClose();
        }
	}


    public void onClickEvent(GameObject button)
    {
        if (button.name.Equals("Twitter"))
        {
            // SNSReward writes the shared-complete text into this label, so later taps return here
            // and the reward can be earned once per popup.
            if (button.transform.FindChild("Label").GetComponent<UILabel>().text.Contains("공유완료"))
            {
                return;
            }
            Base.Instance.SoundPlayBgmSE("SE", "se_button");

            // Captures a 720 by 500 region with offsets 0 and 263, and appends the current time as
            // HH-mm-ss plus the review link to the share message.
            Sprite sp = mCapture.takeScreenShot(720, 500, 0, 263);
            string twitterSns_Message = Strings.SNS_TWITTER_MENT + System.DateTime.Now.ToString("HH-mm-ss");
            TwitterSendImage(twitterSns_Message + "\n" + Strings.REVIEW_LINK, sp);

        }
    }

    void TwitterSendImage(string message, Sprite Image)
    {

        // When the user is not authenticated, this capture is dropped; OnTwitterAuth captures and
        // sends again after login succeeds.
        if (!IsTwitterAuthenticated)
        {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
            Debug.Log("AA");
        }
        else
        {
            Texture2D tex = Image.texture;
            Debug.Log("tex : " + tex + "text.name : " + tex.name);

            // Apply uploads pending pixel changes before the texture goes to Post, and the texture
            // is destroyed as soon as Post returns.
            tex.Apply();
            SA_Singleton<SPTwitter>.Instance.Post(message, tex);
            UnityEngine.Object.Destroy(tex);
            Debug.Log("BB");
        }

    }

    private void OnTwitterInit(TWResult res) {
		Debug.Log ("OnTwitterInit : "  + res.IsSucceeded);
	} 

	private void OnTwitterAuth(TWResult res) 
	{
		Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
		if (res.IsSucceeded) 
		{
            // The flag is set before TwitterSendImage is called, so that call takes the posting
            // branch instead of authenticating again.
            IsTwitterAuthenticated = true;

            Sprite sp = mCapture.takeScreenShot(720, 500, 0, 263);
            string twitterSns_Message = Strings.SNS_TWITTER_MENT + System.DateTime.Now.ToString("HH-mm-ss");
            TwitterSendImage(twitterSns_Message + "\n" + Strings.REVIEW_LINK, sp);
            
		} else {
            Base.Instance.showToast("인증이 실패되었습니다. 인터넷연결상태를 확인해 주세요!");
		}
	}

	private void OnTwitterPost(TWResult res) 
	{
		Debug.Log("OnTwitterPost : " + res.IsSucceeded);
		// Only a successful post grants the reward; a failed post shows the same connection toast
		// as a failed login.
		if (res.IsSucceeded) {
			SNSReward ();
            Debug.Log("성공성공성공");
		} else {
            Base.Instance.showToast("인증이 실패되었습니다. 인터넷연결상태를 확인해 주세요!");
		}
	}

    /// <summary>
    /// Hides the gem badge and the tip and relabels the button, which blocks later shares in
    /// onClickEvent. It then adds SHARE_GEM gems, refreshes the shared display through Base.refresh
    /// and shows a toast that starts with the gem count.
    /// </summary>
    void SNSReward()
    {
        Base.Instance.SoundPlayBgmSE("SE", "se_gem_add");
        mBtn_Twitter.transform.FindChild("Gem").gameObject.SetActive(false);
        mBtn_Twitter.transform.FindChild("Label").GetComponent<UILabel>().text = "트위터\n공유완료";
        Object_tip.SetActive(false);

        UserInfoManager.instance().setAddGem(Integers.SHARE_GEM);
        Base.refresh();

        Base.Instance.showToast(string.Format("{0} {1}", Integers.SHARE_GEM, Strings.GEM_GET_MENT));
    }
}
