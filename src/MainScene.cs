/*
 * Runs the main menu. On enable it shows the banner UI, asks a server for today's date and listens
 * for the reply, and sets the coupon button from the saved coupon flag. The reply handler compares
 * that date with the last saved day-check date. On a new day it resets the saved video count, adds
 * the day-check gems and opens the day-check popup. Start requests a front ad whose close callback
 * picks a banner layout by scene, and button clicks are routed by GameObject name to scene pushes,
 * sound toggling and popups.
 */
using UnityEngine;

public class MainScene : Base
{
    public GameObject Button_Coupon;
    public GameObject Button_BGM;
    string toDayDate = string.Empty;


    /// <summary>
    /// Runs on every enable, so each return to this menu repeats the date request and the day
    /// check.
    /// </summary>
    void OnEnable()
    {
        Instance.UI_Top.SetActive(false);
        Instance.UI_Banner.SetActive(true);

        Instance.Object_First_Intro.SetActive(false);

        WWWManager.Instance.get(1, "http://billing.example/GetServerTimeToDate");
        WWWManager.Instance.OnHttpRequest += onHttpRequest;

        // The coupon button is hidden once a coupon has been saved. FixedUpdate keeps checking, so
        // the button also disappears if the flag changes while this menu is open.
        if (UserInfoManager.instance().getSaveCoupon())
        {
            Button_Coupon .SetActive(false);
        }
        else
        {
            Button_Coupon.SetActive(true);
        }
            
        

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While a gem popup is open, Escape does nothing here; otherwise it requests the exit
            // ad.
            if (Base.OpenGemPopup)
                return;

            BC21ADLib.ReqADEnd();
        }
    }

    void FixedUpdate()
    {
        if (UserInfoManager.instance().getSaveCoupon() == true)
        {
            Button_Coupon.SetActive(false);
        }
    }


    void Start()
    {

        Debug.Log("initAdComplete MainScene : " + BCSceneManager.Instance.CurrentScene().name.ToString());

        // The front ad is requested only when the plugin reports a successful init. Otherwise no
        // close callback runs and Start shows no banner.
        if (PelraRaPlugin.Instance.isInitSuccess)
        {
            Debug.Log("bottomAD PelraRaPlugin.Instance.isInitSuccess : " + PelraRaPlugin.Instance.isInitSuccess);
            BC21ADLib.ReqADFront(ClosedAdFrontDel, true);
        }


        this.settingSound();
    }


    /// <summary>
    /// Static close callback for the front ad. It reads the scene at close time, so if the player
    /// has already left MainScene, the in-game banner layout is used instead of the main one. Both
    /// are skipped while the saved ad-hide flag is set.
    /// </summary>
    static void ClosedAdFrontDel()
    {
        bool isMainScene = false;
        if (BCSceneManager.Instance.CurrentScene().name.Equals("MainScene"))
        {
            isMainScene = true;
        }

        
        Debug.Log("initAdComplete MainScene : " + BCSceneManager.Instance.CurrentScene().ToString()+"// "+isMainScene);
        if (isMainScene)
        {
            if (!UserInfoManager.instance().getSaveADHide())
            {
                PelraRaPlugin.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            }
        }
        else
        {
            if (!UserInfoManager.instance().getSaveADHide())
            {
                PelraRaPlugin.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            }
        }
    }




    /// <summary>
    /// Dispatches on the clicked object's name. A name that matches no branch still plays the
    /// button sound at the end.
    /// </summary>
    public void onClickMainButton(GameObject button)
    {
        if (button.name.Equals("Button_Start"))
        {
            // Start and Album push a new scene and switch to the in-game banner layout unless ads
            // are hidden.
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "EpisodeScene", null);


            if (!UserInfoManager.instance().getSaveADHide())
            {
                PelraRaPlugin.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            }
        }
        else if (button.name.Equals("Button_Album"))
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "AlbumScene", null);

            if (!UserInfoManager.instance().getSaveADHide())
            {
                PelraRaPlugin.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
            }
        }
        else if (button.name.Equals("Button_BGM"))
        {
           

            // Flips the saved sound flag and lets settingSound apply the new state; that method
            // defines which value means muted.
            if (UserInfoManager.instance().getSaveSoundOnOff() == false)
            {
                UserInfoManager.instance().setSaveSoundOnOff(true);
                this.settingSound();
            }
            else
            {
                UserInfoManager.instance().setSaveSoundOnOff(false);
                this.settingSound();
            }

        }

        else if (button.name.Equals("Button_Coupon"))
        {
            Base.Instance.openPopup_Coupon();
        }

        else if (button.name.Equals("Button_Event"))
        {
            Instance.openPopup_GemNEvent(1);
        }



        Instance.SoundPlayBgmSE("SE", "se_button");
    }




    public void onClickAccount()
    {
        Application.OpenURL("http://admin.example/provision/provision.php?lang=ko");
    }

    /// <summary>
    /// A true saved flag means sound is off: the BGM button shows the off sprite and all audio
    /// stops. False shows the normal sprite and restarts the menu BGM.
    /// </summary>
    void settingSound()
    {
        if (UserInfoManager.instance().getSaveSoundOnOff())
        {
            Button_BGM.GetComponent<UIButton>().normalSprite = "btn_sound_off";
            AudioController.StopAll();
        }
        else
        {
            Button_BGM.GetComponent<UIButton>().normalSprite = "btn_sound";

            SoundPlayBgmSE("BGM", "1_ChildhoodFriend");
        }
    }




    void onHttpRequest(int id, WWW www)
    {
        // On a transport error the handler only logs and unsubscribes, so no day check happens
        // until the next enable.
        if (www.error != null)
        {
            Debug.Log("[Error] " + www.error);
            WWWManager.Instance.OnHttpRequest -= onHttpRequest;
            return;
        }

        try
        {
            JSONObject response = new JSONObject(www.text);
            JSONObject jsonData_Item = response.GetField("Item");
            // Expects {"Item":[{"servertime":"..."}]}; an empty list or a missing field throws,
            // which is caught and logged below.
            JSONObject jsonData_One = jsonData_Item.list[0];



            toDayDate = jsonData_One.GetField("servertime").str;


            string dateString = toDayDate;

            Debug.Log("오늘 날짜 : " + dateString+" 저장된 날짜 : "+UserInfoManager.instance().getSaveDayCheck());

            // An empty saved date means no check has run yet. The first run and a changed date
            // both store the server date and grant Integers.DAY_CHECK_GEM once. For example, saved
            // A and server B grants gems and saves B, while a later reply of B matches and falls
            // to the last branch.
            if (UserInfoManager.instance().getSaveDayCheck().Equals(string.Empty))
            {
                Instance.SoundPlayBgmSE("SE", "se_gem_add");
                UserInfoManager.instance().setSaveVideoCnt(0);
                UserInfoManager.instance().setSaveDayCheck(dateString);
                Debug.Log("처음 저장됨 ///  오늘 날짜 : " + dateString + " 저장된 날짜 : " + UserInfoManager.instance().getSaveDayCheck());

                UserInfoManager.instance().setAddGem(Integers.DAY_CHECK_GEM);

                Instance.openPopup_DayCheck();
            }
            else if (dateString != null && !UserInfoManager.instance().getSaveDayCheck().Equals(dateString))
            {
                Instance.SoundPlayBgmSE("SE", "se_gem_add");
                UserInfoManager.instance().setSaveDayCheck(dateString);
                UserInfoManager.instance().setSaveVideoCnt(0);

                UserInfoManager.instance().setAddGem(Integers.DAY_CHECK_GEM);

                Instance.openPopup_DayCheck();
                Debug.Log("날짜 저장되있고 다시 세이브 ///  오늘 날짜 : " + dateString + " 저장된 날짜 : " + UserInfoManager.instance().getSaveDayCheck());
            }
            else
            {
                // Reached when the server date equals the saved one, or when it is null.
                Debug.LogError("날짜 이상함");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }

        // Each reply takes the handler off, so the next enable attaches it once again.
        WWWManager.Instance.OnHttpRequest -= onHttpRequest;
    }
}
