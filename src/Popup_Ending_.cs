/*
 * Shows the ending popup for one episode and character, and lets the player share it on Twitter
 * once for a gem reward. settingEndingInfo fills in the character spine, the label and the share
 * name. It must run before a share, because the share text and the reward key both use mEp and
 * mCh_Index. A Twitter tap captures the screen and posts through the SPTwitter singleton. When not
 * yet authenticated, the tap only requests login, and OnTwitterAuth retries the post. A successful
 * post reaches SNSReward, which saves the share flag, adds Integers.SHARE_GEM and redraws the
 * button through invisibleEvent.
 */
using UnityEngine;
using System;
using Spine;
using Spine.Unity;

public class Popup_Ending_ : BCLayer
{
    /// <summary>
    /// Belongs to each instance and starts false, so the first share in each popup goes through
    /// AuthenticateUser, and the post itself happens in OnTwitterAuth.
    /// </summary>
    private bool IsTwitterAuthenticated = false;

    public GameObject Popup_BgSprite;
    public GameObject Info_;
    public SkeletonAnimation mSpine_Buy_Look;
    public GameObject Object_Share;
    public GameObject mBtn_Facebook;
    public GameObject mBtn_Twitter;
    public GameObject Obj_Tip;

    public UILabel Label_Info;
    public screenShot mCapture;

    private int mCh_Index = 0;
    private int mEp;

    private bool mFacebook = false;
    private bool mTwitter = false;

    private string mShareTwitterName = string.Empty;

    /// <summary>
    /// These subscriptions are removed in OnDisable. Unity also calls OnDisable when EndLayer
    /// destroys the object, so a closed popup stops receiving Twitter results.
    /// </summary>
    void OnEnable()
    {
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

    /// <summary>
    /// ch_index indexes both three-entry arrays, so only 0 to 2 work; for example, 1 loads
    /// "Spine/g2_dahin_SkeletonData" from Resources. Any other value throws
    /// IndexOutOfRangeException before anything is shown.
    /// </summary>
    public void settingEndingInfo(int ep, int ch_index)
    {
        string[] spineStr = {"g1_bobin", "g2_dahin", "g3_hasol"};
        string[] nameStr = {"윤보빈", "박다흰", "강하솔"};

        mEp = ep;
        mCh_Index = ch_index;
        string spineDataStr = "Spine/" + spineStr[mCh_Index] + "_SkeletonData";
        mSpine_Buy_Look.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(spineDataStr);

        mSpine_Buy_Look.initialSkinName = "look1";
        // The data asset is swapped first. Initialize(true) then rebuilds the skeleton with the
        // look1 skin, so its state exists before the looping face1 animation is set on track 0.
        mSpine_Buy_Look.Initialize(true);
        mSpine_Buy_Look.state.SetAnimation(0, "face1", true);
        // The text is wrapped in an NGUI color tag that [-] closes.
        string endingInfoStr = "[778AABFF]"+ nameStr[mCh_Index] +" 엔딩을\n획득하였습니다.[-]";

        mShareTwitterName = nameStr[mCh_Index];

        Label_Info.text = endingInfoStr;
        backKeyEnable = false;
        Debug.Log("엔딩인덱스 mCh_Index : " + mCh_Index + " name : " + nameStr[mCh_Index] + " spine_name : " + spineStr[mCh_Index]);

        // Runs last, so the Twitter button reflects whether this episode and character were
        // already shared.
        invisibleEvent(mEp, mCh_Index);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void StartLayer()
    {
        base.StartLayer();
        backKeyEnable = false;

        // Twitter is initialised before the popup animates in; the result only reaches
        // OnTwitterInit, which logs it.
        Base.Instance.TwitterInit();
        popupAnimation();
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    public void popupAnimation()
    {
        this.gameObject.SetActive(true);
        AnimationUtil.PopupScaleIn(Info_.gameObject, null);
    }

    public void onClickEvent(GameObject button)
    {
        if (button.name.Equals("Facebook")) {

        }

        if (button.name.Equals("Twitter"))
        {
            Debug.Log("ASDFASDFASDFASDF");
            // A saved share flag blocks a second reward share: the toast is shown and no
            // screenshot is taken.
            if(UserInfoManager.instance().getSaveEndingShare(mEp, mCh_Index)) {
                Base.Instance.showToast("이미 트위터 공유에 참여하였습니다!");
                return;
            }

            Sprite sprite = mCapture.takeScreenShot(720, 500, 0, 263);
            TwitterSendImage(mShareTwitterName + " " + "의 엔딩을 획득하였습니다." + DateTime.Now.ToString("HH-mm-ss") + " #투명인간김창식 #투명인간 #김창식 #1sec #미연시" + "\n" + "https://link.example/game", sprite);

            Debug.Log("Ending Twitter 0");
        }

        // The scene's onNextCallback runs before EndLayer destroys this popup.
        if (button.name.Equals("Back"))
        {
            BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>().onNextCallback();
            EndLayer();
        }
    }

    /// <summary>
    /// If already shared, hides the Gem child and the tip and relabels the button as done. If not
    /// shared, writes Integers.SHARE_GEM into the Gem label.
    /// </summary>
    void invisibleEvent(int ep, int ch_type)
    {
        if(UserInfoManager.instance().getSaveEndingShare(ep, ch_type)) {
            mBtn_Twitter.transform.FindChild("Gem").gameObject.SetActive(false);
            mBtn_Twitter.transform.FindChild("Label").GetComponent<UILabel>().text = "트위터\n공유완료";
            mBtn_Twitter.transform.FindChild("Gem").gameObject.SetActive(false);
            Obj_Tip.SetActive(false);
        }
        else {
            mBtn_Twitter.transform.FindChild("Gem").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}", Integers.SHARE_GEM);
        }
    }

    #region twitter

    /// <summary>
    /// Without authentication this only starts login, and the message and image are dropped;
    /// OnTwitterAuth builds its own. With authentication, the sprite's texture is applied, posted
    /// and then destroyed.
    /// </summary>
    private void TwitterSendImage(string message, Sprite Image) {
        if (!IsTwitterAuthenticated)
        {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
            Debug.Log("Ending Twitter 1");
        }
        else {
            Texture2D tex = Image.texture;
            Debug.Log("tex : " + tex + "text.name : " + tex.name);
            tex.Apply();
            SA_Singleton<SPTwitter>.Instance.Post(message, tex);
            Destroy(tex);
            Debug.Log("Ending Twitter 2");
        }
    }

    void OnTwitterInit(TWResult res) {
        Debug.Log("OnTwitterInit : " + res.IsSucceeded);
    }
    void OnTwitterAuth(TWResult res)
    {
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        // A successful login marks this instance as authenticated and takes a fresh capture, so
        // the retried post goes straight to Post.
        if (res.IsSucceeded)
        {
            IsTwitterAuthenticated = true;
            Sprite sprite = mCapture.takeScreenShot(720, 500, 0, 263);
            TwitterSendImage(mShareTwitterName + " " + "의 엔딩을 획득하였습니다." + "#투명인간김창식 #투명인간 #김창식 #0back #미연시  " + System.DateTime.Now.ToString("HH-mm-ss") + "\n" + "https://link.example/game" , sprite);
            Debug.Log("Ending Twitter 3");
        }
    }
    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            SNSReward();
            Debug.Log("Ending Twitter 4");
        }
    }

    /// <summary>
    /// The flag is checked again, so a later successful post only shows the completion toast and
    /// adds no gems. The flag is saved before the gems are added.
    /// </summary>
    private void SNSReward() {
        if(!UserInfoManager.instance().getSaveEndingShare(mEp, mCh_Index)) {
            Base.Instance.SoundPlayBgmSE("SE", "se_gem_add"); // 효과음

            UserInfoManager.instance().setSaveEndingShare(mEp, mCh_Index, true);
            UserInfoManager.instance().setAddGem(Integers.SHARE_GEM); // 보석
            Base.refresh();
            Base.Instance.showToast(string.Format("{0} {1}", Integers.SHARE_GEM, "보석을 획득하였습니다!"));
        }
        else {
            Base.Instance.showToast("트위터 공유가 완료되었습니다!");
        }

        invisibleEvent(mEp, mCh_Index);
    }

    #endregion

    public void OnApplicationPause(bool pause)
    {
    }
}
