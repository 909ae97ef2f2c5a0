/*
 * Asks whether to download an episode's asset bundles and shows their progress. settingDownLoad
 * must run first so that mEp names the episode. Yes hides the banner and, after the prompt scales
 * out, shows a cycling loading image and starts the bundle request; No scales out and ends the
 * layer. The AssetBundleManager singleton reports back through delegates set in settingDownload_.
 * On completion the episode is saved as downloaded, the banner may return and the episode scene's
 * buttons are refreshed.
 */
using UnityEngine;

public class Popup_DownLoad : BCLayer
{
    public GameObject mSprite_Bg;
    public GameObject mSprite_Text_Bg;
    public GameObject mSprite_Download_Bg;

    public UIProgressBar mProgress;
    public UILabel mLabel_Percent;
    public UILabel mLabel_Cnt;

    int mDownCnt;
    int mEp;
    float mCrrF;
    int mIndex;
    int mTotalSize;
    bool isActionBtn = false;

    int repeatIndex = 0;

    public Popup_DownLoad()
    {

    }

    public void settingDownLoad(int ep)
    {
        mEp = ep;
    }

    public override void StartLayer()
    {
        AnimationUtil.PopupScaleIn(mSprite_Text_Bg.gameObject, null);
        // Turns off the base layer's back-key flag while the prompt and the download are showing.
        backKeyEnable = false;
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    public void onClickDownYesNo(GameObject button)
    {
        // Both buttons set isActionBtn, so only the first tap is handled.
        if (isActionBtn) return;

        if (button.name.Equals("Button_Yes"))
        {
            isActionBtn = true;
            SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
            AnimationUtil.PopupScaleOut(mSprite_Text_Bg.gameObject, new EventDelegate.Callback(startDownLoad));
        }

        if (button.name.Equals("Button_No"))
        {
            isActionBtn = true;
            AnimationUtil.PopupScaleOut(mSprite_Text_Bg.gameObject, new EventDelegate.Callback(this.EndLayer));
        }
    }

    void startDownLoad()
    {
        mSprite_Download_Bg.SetActive(true);
        mSprite_Download_Bg.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Download/loading_01");
        settingDownload_(mEp);

        // The first image switch comes after 0.5 seconds and then every 3.5 seconds, and it
        // repeats until the object is destroyed.
        InvokeRepeating("repeatImg", 0.5f, 3.5f);
    }

    void repeatImg()
    {
        // The index cycles 1, 2, 3, 0 and so on. The first call shows loading_02 because
        // startDownLoad already showed loading_01.
        repeatIndex++;
        if (repeatIndex > 3)
        {
            repeatIndex = 0;
        }

        string[] loadingImg = new string[] { "loading_01", "loading_02", "loading_03", "loading_04" };
        mSprite_Download_Bg.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(string.Format("Image/Download/{0}", loadingImg[repeatIndex]));
    }

    public void settingDownload_(int ep)
    {
        // Opened but not yet downloaded: the progress, complete and failed callbacks are attached
        // so that the manager reports to this popup.
        if (!UserInfoManager.instance().getSaveDownload(ep) && UserInfoManager.instance().getSaveOpenEpisode(ep))
        {
            Singleton<AssetBundleManager>.Instance.downloadProgress = new AssetBundleManager.OnDownLoadProgress(onDownLoadProgress);
            Singleton<AssetBundleManager>.Instance.downloadComplete = new AssetBundleManager.OnDownLoadNotification(onDownLoadComplete);
            Singleton<AssetBundleManager>.Instance.downloadFailed = new AssetBundleManager.OnDownLoadNotification(onDownLoadFailed);

            string[] urls = new string[4];
            for (int i = 0; i < urls.Length; i++)
            {
                // Builds one URL per FILELIST column from the base URL and this episode's file
                // name, four in all. FILELIST has two rows, so ep must be 0 or 1.
                urls[i] = string.Format("{0}{1}", Strings.URL_ASSETBUNDLE, Strings.FILELIST[ep, i]);
                Debug.Log("urls : " + urls[i]);
            }

            StartCoroutine(Singleton<AssetBundleManager>.Instance.assetBundleRequestArray(urls, Integers.ASSETBUNDLE_VERSION));
        }
        else if (UserInfoManager.instance().getSaveDownload(ep) && UserInfoManager.instance().getSaveOpenEpisode(ep))
        {
            // Already downloaded: the callbacks are cleared and the pool is unloaded before the
            // bundles are requested again, so this branch gives no progress or completion callback
            // to this popup.
            Singleton<AssetBundleManager>.Instance.downloadProgress = null;
            Singleton<AssetBundleManager>.Instance.downloadComplete = null;
            Singleton<AssetBundleManager>.Instance.downloadFailed = null;
            Singleton<AssetBundleManager>.Instance.unloadPool();

            string[] urls = new string[4];
            for (int i = 0; i < urls.Length; i++)
            {
                urls[i] = string.Format("{0}{1}", Strings.URL_ASSETBUNDLE, Strings.FILELIST[ep, i]);
                Debug.Log("urls : " + urls[i]);
            }

            StartCoroutine(Singleton<AssetBundleManager>.Instance.assetBundleRequestArray(urls, Integers.ASSETBUNDLE_VERSION));
        }
    }

    void onDownLoadProgress(float progress, int index, int totalSize)
    {
        SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
        mProgress.value = progress;
        // The percentage rounds progress times 100, so a progress of 0.456 shows 46%.
        mLabel_Percent.text = string.Format("{0}%", Mathf.RoundToInt(mProgress.GetComponent<UIProgressBar>().value * 100));
        mLabel_Cnt.text = string.Format("{0} / {1}", index, totalSize);
    }

    void onDownLoadComplete()
    {
        UserInfoManager.instance().setSaveDownload(mEp, true);
        // Fades the whole background out over 1 second and ends the layer when the fade finishes.
        AnimationUtil.PopupAlphaOut(mSprite_Bg.gameObject, new EventDelegate.Callback(this.EndLayer),1f);
        // The banner returns only when the saved ad-hide flag is off.
        if (!UserInfoManager.instance().getSaveADHide())
        {
            SA_Singleton<PelraRaPlugin>.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
        }
        Base.Instance.showToast("다운로드가 완료되었습니다!");
        // Expects the current scene to carry an EpisodeScene component.
        BCSceneManager.Instance.CurrentScene().scene.GetComponent<EpisodeScene>().settingBtn();
    }

    void onDownLoadFailed()
    {
    }


    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

}
