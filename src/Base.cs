using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The start scene's root object ("Base", carrying Base, BCSceneManager and WWWManager). It holds
/// what every scene shares: the top bar and banner, the shared flags, sound, toasts, fades and the
/// popups (openPopup_*). The pushed scenes (MainScene, EpisodeScene, RoomScene, IngameScene,
/// AlbumEndingScene) also derive from Base for these helpers, but Base.Instance is always the root.
/// </summary>
public class Base : BCScene
{
    public delegate void FadeInOutCallback();

    private static Base _instance;

    /// <summary>
    /// The root Base. Set in Awake only by a component whose type is Base itself: the pushed scenes
    /// are subclasses and never replace it.
    /// </summary>
    public static Base Instance
    {
        get { return _instance; }
    }

    public GameObject UI_Top;
    public GameObject UI_Banner;
    public GameObject Object_First_Intro;

    /// <summary>
    /// True while the gem shop is open (MainScene leaves the back key to it).
    /// </summary>
    public static bool OpenGemPopup = false;

    /// <summary>
    /// True while the room shows its store: back then returns to the room (RoomScene.BackPressed).
    /// </summary>
    public static bool RoomSceneStoreCheck = false;

    /// <summary>
    /// Special events (date at story 4, potion at story 6) waiting for RoomScene: raised by
    /// IngameScene when those stories end, cleared when the event is given up.
    /// </summary>
    public static int mSpecailEventCheck = 0;
    public static int mSpecailDate = 0;
    public static int mSepcailPotion = 0;

    /// <summary>
    /// Raised by refresh() so the gem counters redraw.
    /// </summary>
    public static event Action RefreshNotification;

    /// <summary>
    /// Set by IngameScene when a story ends; the next room asks for the middle ad (MiddleAd).
    /// </summary>
    public bool mIsActionEndEp = false;

    /// <summary>
    /// FadeInOutCoroutine_Two raises the first while the screen is covered, the second after the
    /// fade-out.
    /// </summary>
    public FadeInOutCallback mFadeInOutCallback;
    public FadeInOutCallback mFadeInOutCallback_Two;

    /// <summary>
    /// Length of fadeIn() and fadeOut(); IngameScene waits 0.5 s after starting each.
    /// </summary>
    private const float FADE_TIME = 0.5f;

    /// <summary>
    /// The full-screen cover the fades run on, made on first use under the root.
    /// </summary>
    private GameObject mFadeCover;

    void Awake()
    {
        if (GetType() == typeof(Base) && _instance == null)
            _instance = this;
    }

    public static void refresh()
    {
        if (RefreshNotification != null)
            RefreshNotification();
    }

    #region Sound / messages

    /// <summary>
    /// type "BGM" plays name as the music, "SE" as a sound effect. Silent while the saved sound flag
    /// is true (sound off, see MainScene.settingSound).
    /// </summary>
    public void SoundPlayBgmSE(string type, string name)
    {
        if (UserInfoManager.instance().getSaveSoundOnOff())
            return;

        if (type.Equals("BGM"))
            AudioController.PlayMusic(name);
        else if (type.Equals("SE"))
            AudioController.Play(name);
    }

    public void showToast(string message)
    {
        Debug.Log("[Toast] " + message);
    }

    public void sendBuy(string itemName)
    {
        Debug.Log("[Analytics] buy : " + itemName);
    }

    public void sendRetention(string message)
    {
        Debug.Log("[Analytics] retention : " + message);
    }

    public void TwitterInit()
    {
        SPTwitter.Instance.Init();
    }

    /// <summary>
    /// Called each time RoomScene opens, with the episode's story index. The middle ad is asked for
    /// only when the room follows the end of a story (mIsActionEndEp), once per story, and not when
    /// the ads are removed.
    /// </summary>
    public void MiddleAd(int storyIndex)
    {
        if (!mIsActionEndEp)
            return;

        mIsActionEndEp = false;

        if (UserInfoManager.instance().getSaveADHide())
            return;

        Debug.Log("MiddleAd story : " + storyIndex);
        BC21ADLib.ReqADMid();
    }

    #endregion

    #region Tweens / fades

    /// <summary>
    /// Slides target from from to to. The target is shown first: the scenes slide the shared top
    /// bar in (RoomScene on return, IngameScene at a choice) after IngameScene has hidden it.
    /// </summary>
    public void TweenPostionAnimation(GameObject target, Vector3 from, Vector3 to, float duration)
    {
        target.SetActive(true);

        TweenPosition tween = TweenPosition.Begin(target, duration, to);
        tween.from = from;
        tween.onFinished.Clear();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void startAlpha(GameObject target, float duration, float from, float to)
    {
        TweenAlpha tween = TweenAlpha.Begin(target, duration, to);
        tween.from = from;
        tween.onFinished.Clear();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    GameObject fadeCover()
    {
        if (mFadeCover == null)
        {
            mFadeCover = new GameObject("FadeInOut");
            mFadeCover.transform.parent = transform;
            mFadeCover.transform.localScale = new Vector3(1f, 1f, 1f);
            mFadeCover.transform.localPosition = new Vector3(0f, 0f, 0f);
            mFadeCover.SetActive(false);
        }

        return mFadeCover;
    }

    /// <summary>
    /// Covers the screen over 0.5 s.
    /// </summary>
    public IEnumerator fadeIn()
    {
        GameObject cover = fadeCover();
        cover.SetActive(true);
        startAlpha(cover, FADE_TIME, 0f, 1f);
        yield return new WaitForSeconds(FADE_TIME);
    }

    /// <summary>
    /// Uncovers the screen over 0.5 s.
    /// </summary>
    public IEnumerator fadeOut()
    {
        GameObject cover = fadeCover();
        cover.SetActive(true);
        startAlpha(cover, FADE_TIME, 1f, 0f);
        yield return new WaitForSeconds(FADE_TIME);
        cover.SetActive(false);
    }

    /// <summary>
    /// Fade-in over fadeInTime; mFadeInOutCallback runs once the screen is covered; the cover holds
    /// for coverTime, fades out over fadeOutTime, and mFadeInOutCallback_Two runs afterTime after
    /// that. (0.5, 1, 0.5, 1): the chat is cleared under the cover and the story moves on 1 s after
    /// it lifts; (0.5, 1, 1, 0.1): a give-up switches the room under the cover and the popup or
    /// panel closes just after.
    /// </summary>
    public IEnumerator FadeInOutCoroutine_Two(float fadeInTime, float coverTime, float fadeOutTime, float afterTime)
    {
        GameObject cover = fadeCover();
        cover.SetActive(true);
        startAlpha(cover, fadeInTime, 0f, 1f);
        yield return new WaitForSeconds(fadeInTime);

        if (mFadeInOutCallback != null)
            mFadeInOutCallback();

        yield return new WaitForSeconds(coverTime);

        startAlpha(cover, fadeOutTime, 1f, 0f);
        yield return new WaitForSeconds(fadeOutTime);
        cover.SetActive(false);

        yield return new WaitForSeconds(afterTime);

        if (mFadeInOutCallback_Two != null)
            mFadeInOutCallback_Two();
    }

    #endregion

    #region Popups

    /// <summary>
    /// Makes the popup from Resources "Popup/&lt;prefabName&gt;" under the current scene, as
    /// SpecialPotion and IngameScene open theirs; the caller sets it up and adds it with addLayer.
    /// </summary>
    T createPopup<T>(string prefabName) where T : BCLayer
    {
        T popup = Instantiate(Resources.Load<T>("Popup/" + prefabName));
        popup.transform.parent = BCSceneManager.Instance.CurrentScene().scene.transform;
        popup.transform.localScale = new Vector3(1f, 1f, 1f);
        popup.transform.localPosition = new Vector3(0f, 0f, 0f);
        popup.gameObject.SetActive(true);
        return popup;
    }

    void addLayer(BCLayer popup)
    {
        BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().AddLayer(popup);
    }

    public void openPopup_Text(string ment)
    {
        Popup_Text_Defalut popup = createPopup<Popup_Text_Defalut>("Popup_Text_Defalut");
        popup.settingText(ment);
        addLayer(popup);
    }

    /// <summary>
    /// The "go to the free charge station?" prompt: Popup_Move_Offerwall shows ment, and its yes
    /// depends on that text (the gem shop's closing text opens the offerwall, "not enough gems"
    /// opens the gem shop).
    /// </summary>
    public void openPopup_EmptyGem(string ment)
    {
        Popup_Move_Offerwall popup = createPopup<Popup_Move_Offerwall>("Popup_Move_Offerwall");
        popup.setPopup_Move_Offerwall(ment);
        addLayer(popup);
    }

    /// <summary>
    /// Gem shop; toggleIndex 0 opens the in-app tab, any other the event tab.
    /// </summary>
    public void openPopup_GemNEvent(int toggleIndex)
    {
        Popup_Gem popup = createPopup<Popup_Gem>("Popup_Gem");
        // Before StartLayer: the tab toggles read startsActive when they start.
        popup.settingToggle(toggleIndex);
        addLayer(popup);
    }

    public void openPopup_Coupon()
    {
        Popup_Coupon popup = createPopup<Popup_Coupon>("Popup_Coupon");
        addLayer(popup);
    }

    public void openPopup_Coupon_Reward()
    {
        Popup_Coupon_Reward popup = createPopup<Popup_Coupon_Reward>("Popup_Coupon_Reward");
        addLayer(popup);
        // Its StartLayer is empty; this shows it.
        popup.PopupAnimationStart();
    }

    /// <summary>
    /// The daily reward popup (MainScene has just added the gems).
    /// </summary>
    public void openPopup_DayCheck()
    {
        Popup_Reward popup = createPopup<Popup_Reward>("Popup_Reward");
        popup.settingGemReward("DayCheck", Integers.DAY_CHECK_GEM);
        addLayer(popup);
    }

    public void openPopup_Review()
    {
        Popup_Review popup = createPopup<Popup_Review>("Popup_Review");
        addLayer(popup);
    }

    /// <summary>
    /// flag false: the download question for an episode not downloaded yet. flag true (the episode
    /// is downloaded and its scene is pushed right after): no question, its bundles are loaded
    /// again into the pool. That loader is kept under this root object instead of the current scene,
    /// because the push hides the scene and would stop the loading; it is removed when done.
    /// </summary>
    public void openPopup_Download(int ep, bool flag)
    {
        if (!flag)
        {
            Popup_DownLoad popup = createPopup<Popup_DownLoad>("Popup_DownLoad");
            popup.settingDownLoad(ep);
            addLayer(popup);
            return;
        }

        Popup_DownLoad loader = Instantiate(Resources.Load<Popup_DownLoad>("Popup/Popup_DownLoad"));
        loader.transform.parent = transform;
        loader.transform.localScale = new Vector3(1f, 1f, 1f);
        loader.transform.localPosition = new Vector3(0f, 0f, 0f);
        loader.gameObject.SetActive(true);
        loader.settingDownLoad(ep);
        loader.settingDownload_(ep);

        StartCoroutine(removeLoader(loader));
    }

    IEnumerator removeLoader(Popup_DownLoad loader)
    {
        while (loader != null && Singleton<AssetBundleManager>.Instance.isDownloading)
            yield return null;

        if (loader != null)
            Destroy(loader.gameObject);
    }

    public void openPopup_Glass(int ep, int price)
    {
        Popup_Glass popup = createPopup<Popup_Glass>("Popup_Glass");
        popup.settingGlassUI(ep, price);
        addLayer(popup);
    }

    public void openPopup_Illust(string type, string imgName)
    {
        Popup_Illust_MiniCut popup = createPopup<Popup_Illust_MiniCut>("Popup_Illust_MiniCut");
        popup.settingIllustMinicut(type, imgName);
        addLayer(popup);
    }

    /// <summary>
    /// Ending popup built from the story row's texts (heroine type 3).
    /// </summary>
    public void openPopup_Ending(string epTitle, string endingTitle, string endingMent)
    {
        Popup_Ending popup = createPopup<Popup_Ending>("Popup_Ending");
        popup.settingEndingData(epTitle, endingTitle, endingMent);
        addLayer(popup);
    }

    /// <summary>
    /// Ending popup of a heroine (0..2) with the Twitter share.
    /// </summary>
    public void openPopup_Ending2(int ep, int chIndex)
    {
        Popup_Ending_ popup = createPopup<Popup_Ending_>("Popup_Ending_");
        popup.settingEndingInfo(ep, chIndex);
        addLayer(popup);
    }

    /// <summary>
    /// Retry-or-give-up popup of the special date (story 4) or potion (story 6); the prefab is
    /// "Popup/Popup_Date_Try", as SpecialPotion loads it, and the text goes through StartLayer(text).
    /// </summary>
    public void openPopup_SpecailTry(int ep, int story)
    {
        Popup_Room_DateTry popup = createPopup<Popup_Room_DateTry>("Popup_Date_Try");
        popup.settingTry(ep, story);
        BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().AddLayer(popup, Strings.POPUP_SPECAIL_GIVEUP);
    }

    public void openPopup_Buy_Confirm(string itemText, string itemImg, string ch)
    {
        Popup_Buy_Confirm popup = createPopup<Popup_Buy_Confirm>("Popup_Buy_Confirm");
        popup.settingBuyConfirmUI(itemText, itemImg, ch);
        addLayer(popup);
    }

    public void openPopup_Buy_Look_Confirm(string skinName, string lookName, string lookInfo)
    {
        Popup_Buy_Look_Confirm popup = createPopup<Popup_Buy_Look_Confirm>("Popup_Buy_Look_Confirm");
        popup.settingLookInfo(skinName, lookName, lookInfo);
        addLayer(popup);
    }

    /// <summary>
    /// Purchase question for a present (itemType "" from SpecialDate, "Store_Date" from the store)
    /// or a closer (itemType "Look").
    /// </summary>
    public void openPopup_BuySpecailDate(string text, string present, string ch, int price, string itemType, int index, string lookSkin, string lookInfo)
    {
        Popup_Date_Buy popup = createPopup<Popup_Date_Buy>("Popup_Date_Buy");
        popup.settingBuyUI(itemType, index, text, present, ch, price, lookSkin, lookInfo);
        addLayer(popup);
    }

    /// <summary>
    /// Purchase question for the episode's potion (type "Store" from the store, "" from
    /// SpecialPotion).
    /// </summary>
    public void openPopup_BuySpecaiPotion(string type, int index, string text, string present, int price)
    {
        Popup_Potion_Buy popup = createPopup<Popup_Potion_Buy>("Popup_Potion_Buy");
        popup.settingBuyUI(type, index, text, present, price);
        addLayer(popup);
    }

    public void openPotion_Transform(string text, string img)
    {
        PotionTransform popup = createPopup<PotionTransform>("PotionTransform");
        popup.sendItemTextImg(text, img);
        addLayer(popup);
    }

    #endregion
}
