/*
 * Runs a store screen with three tabs (outfits, special dates, a potion) plus the character
 * preview, and two small components that keep gem-count labels current. Each tab's create method
 * reads its XML list once and builds its item rows from a prefab only on the first call. It wires
 * each row's buttons through eventDelegateTemplate, so the click handler receives the clicked
 * button and recovers the row index from the row's name. Later calls only refresh the labels and
 * buttons from the purchase and equip flags kept by UserInfoManager. Buying opens a Base popup and
 * does not deduct gems here. Start builds the outfit tab, so mListCloser and mListDataCloser exist
 * before any outfit handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleSQL;

using Spine;
using Spine.Unity;

/// <summary>
/// Scene singleton behind every store button handler; the tab, room-transition and start-now
/// callbacks all act on the scene objects referenced below.
/// </summary>
public class Store : MonoSingleton<Store> {
    /// <summary>
    /// Particle effect switched on and played when an already bought outfit is equipped.
    /// </summary>
    public GameObject Particle_SlowHart;

    public GameObject mBtnBackRoom;
    
    /// <summary>
    /// Tab buttons, indexed as toggleNum maps them: 0 outfits, 1 presents, 2 potion; the code sets
    /// exactly one UIToggle value true at a time.
    /// </summary>
    public GameObject[] mButton_Toggle;
    public GameObject[] mUI_Toggle;
    public GameObject mButton_Room;
    public GameObject mButton_Start_Now;
    
    public GameObject mBtn_Store;
    public GameObject mMyCham;
    /// <summary>
    /// Charm progress bar that ProgressCharmingStoreScene advances step by step.
    /// </summary>
    public UIProgressBar mPmyCharm;
    public UILabel mLabel_Charm_Percent;
    
    public GameObject Object_Store;
    public GameObject Object_Room;
    
    public GameObject mStore_Closer_UI;
    public GameObject mStore_Closer_Grid;
    
    public GameObject mStore_Present_UI;
    public GameObject mStore_Potion_UI;
    
    // Prefab
    public GameObject mPrefab_Closer;
    public GameObject mPrefab_Present;
    public GameObject mPrefab_Potion;

    /// <summary>
    /// Label effect color for the equipped-state outfit button; NOT_EQUIPE_COLOR is used for bought
    /// but not equipped.
    /// </summary>
    private Color EQUIPE_COLOR = new Color (180f/255f, 197f/255f, 201f/255f);
    private Color NOT_EQUIPE_COLOR = new Color (139f/255f, 119f/255f, 169f/255f);

    // Closer
    private List<GameObject> mListCloser;
    
    // Present
    private List<GameObject> mListPresent;
    
    // Potion
    private List<GameObject> mListPotion;

    // Data
    private List<xmlStroeData> mListDataCloser = null;
    private List<xmlStroeData> mListDataPresent = null;
    private List<xmlStroeData> mListDataPotion = null;
    
    public SpecialDate mSpecialDate;
    public SpecialPotion mSpecialPotion;

    /// <summary>
    /// Spine character preview whose skin is swapped when an outfit is tried on or equipped.
    /// </summary>
    public SkeletonAnimation mSpine_Test;
    /// <summary>
    /// Guards Look_Change so the slide-in tween is not restarted while the preview animation is
    /// running; OnComplete clears it.
    /// </summary>
    private bool isActionLookChange = false;
    public GameObject Animation_Potion;
    
    /// <summary>
    /// Blocks repeated outfit-button clicks until the face1_w animation finishes, or until the
    /// click turns out to target the equipped outfit.
    /// </summary>
    private bool isActionFree = false;
    
    /// <summary>
    /// Spine completion callback: once the current entry reads face1_w and has completed its second
    /// loop, both guards are released and the preview goes back to looping face1 on track 0.
    /// </summary>
    private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount) 
    {
        if (state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2) {
            isActionLookChange = false;
            isActionFree = false;
            mSpine_Test.state.ClearTracks();
            mSpine_Test.state.SetAnimation (0, "face1", true);
        }
    }

    /// <summary>
    /// Builds the outfit tab up front, matching toggleIndex starting at 0, which marks the outfit
    /// tab as current.
    /// </summary>
    void Start () {
        createCloserUI();
    }
    
    #region Closer
    /// <summary>
    /// Loads Xml/Store/Closer once, then on the first call spawns one row per data entry under the
    /// grid and hooks its Buy and Free buttons. Rows are named in reverse: with 4 entries, row 0 is
    /// "Closer_3" and row 3 is "Closer_0". The handlers invert this to find the data index. Later
    /// calls skip creation and only refresh through setCloserUI.
    /// </summary>
    public void createCloserUI() {
        if (mListDataCloser == null) {
            mListDataCloser = new List<xmlStroeData> ();
            mListDataCloser = XmlParser.Read <xmlStroeData>("Xml/Store/Closer", false, false);
        }

        if (mListCloser == null) {
            mListCloser = new List<GameObject>();
            for(int i=0; i < mListDataCloser.Count;i++)
            {
                GameObject clone = GameObject.Instantiate(mPrefab_Closer);
                clone.transform.parent = mStore_Closer_Grid.transform;
                clone.transform.localPosition = new Vector3(0f,0f,0f);
                clone.transform.localScale = new Vector3(1f,1f,1f);
                clone.name = "Closer_" + (mListDataCloser.Count-1 - i);
                
                // eventDelegateTemplate binds the button itself as the handler's argument, which
                // is how onClickCloserBuy later reads the row name from
                // button.transform.parent.parent.parent.
                clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").GetComponent<UIButton>().onClick.Add(eventDelegateTemplate(clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject,"onClickCloserBuy"));  
                clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").GetComponent<UIButton>().onClick.Add(eventDelegateTemplate(clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").gameObject,"onClickCloserFree")); 
                mListCloser.Add(clone);
            }
            // Fills the new rows before Reposition, so the grid lays out complete items.
            settingDataCloser();
            mStore_Closer_Grid.GetComponent<UIGrid>().Reposition();
        }
        else 
        {
           setCloserUI();
        }
        
    }
    
    /// <summary>
    /// Wraps setCloserUI so a UnityException raised while filling rows is logged instead of
    /// stopping creation; other exception types still propagate.
    /// </summary>
    private void settingDataCloser() {
        try {
            setCloserUI();
        }
        catch(UnityException e) {
            Debug.LogError("closer xml error : " + e);
        }
    }
    
    /// <summary>
    /// Row i shows data entry i, with its sprite loaded from Resources at
    /// Image/Store/&lt;closer_img&gt; and the price written to the Buy label. The method then hides
    /// mStore_Closer_UI, re-lays the grid and applies the buy and equip state to the buttons.
    /// </summary>
    public void setCloserUI() {
        for(int i = 0; i < mListCloser.Count; ++i) {
            string textureName = string.Format ("Image/Store/{0}", mListDataCloser[i].closer_img);        
            mListCloser[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Item_Img").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(textureName);
            mListCloser[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Name").FindChild ("Label_Item_Name").GetComponent<UILabel> ().text = mListDataCloser[i].closer_name;
            mListCloser[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Charm_Point").FindChild ("Label").GetComponent<UILabel> ().text = mListDataCloser[i].closer_ment;
            mListCloser[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").FindChild ("Label_Gold").GetComponent<UILabel> ().text = string.Empty + mListDataCloser[i].price;
        }
        mStore_Closer_UI.SetActive(false);
        mStore_Closer_Grid.GetComponent<UIGrid>().Reposition();
        haveCloserItemUI(mListCloser.Count);
    }
    
    /// <summary>
    /// Walks the first four data entries and styles the row at each entry's closer_btn_index, not
    /// at i. A bought and equipped outfit gets the p16_img_a sprite, the equipped label and
    /// EQUIPE_COLOR. A bought but unequipped one gets p16_btn_c, the equip label and
    /// NOT_EQUIPE_COLOR. Both bought cases hide Buy. An unbought outfit shows Buy and the try-on
    /// label.
    /// </summary>
    public void haveCloserItemUI(int item_cnt) {
        for (int i = 0; i < 4; i++) {
            if(UserInfoManager.instance().getSaveBuyCloser(mListDataCloser[i].closer_index)) {
                if(UserInfoManager.instance().getSaveEquipCloser(mListDataCloser[i].closer_index)) {
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").GetComponent<UIButton>().normalSprite = "p16_img_a";
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").FindChild("Label").GetComponent<UILabel>().text = "착용중";
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").FindChild("Label").GetComponent<UILabel>().effectColor = EQUIPE_COLOR;
                }
                else {
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").GetComponent<UIButton>().normalSprite = "p16_btn_c";
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").FindChild("Label").GetComponent<UILabel>().text = "착용하기";
                    mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").FindChild("Label").GetComponent<UILabel>().effectColor = NOT_EQUIPE_COLOR;
                }
                mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(false);
            }
            else {
                mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(true);
                mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").GetComponent<UIButton>().normalSprite = "p16_btn_c";
                mListCloser[mListDataCloser[i].closer_btn_index].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Free").FindChild("Label").GetComponent<UILabel>().text = "입어보기";
            }
        }
    }
    
    /// <summary>
    /// Current fill of the charm bar animation, advanced in 0.01 steps; it is not reset between
    /// runs here, so a later run starts from where the previous one stopped.
    /// </summary>
    private float myCharmFloat;
    private int myCharmPercent = 0;
    
    /// <summary>
    /// Self-restarting coroutine: each pass waits 0.01s, and while myCharmFloat is below the target
    /// it sets the bar and percent label, adds 0.01, waits 0.02s and starts a new copy. From 0 to a
    /// target of 0.5 that is about 50 passes, roughly 1.5 seconds. The final pass writes the
    /// rounded target to the label without touching the bar.
    /// </summary>
    public IEnumerator ProgressCharmingStoreScene (float crrFloat) {
        yield return new WaitForSeconds(0.01f);
        if(myCharmFloat >= crrFloat){
            mLabel_Charm_Percent.text = string.Format("{0}%", Mathf.Round(crrFloat*100f));
        }else {
        mPmyCharm.value = myCharmFloat;
        mLabel_Charm_Percent.text = string.Format("{0}%", Mathf.Round(mPmyCharm.value*100f));
        myCharmFloat += 0.01f;
        yield return new WaitForSeconds(0.02f);
        StartCoroutine (ProgressCharmingStoreScene (crrFloat));
        }
    }
    
    /// <summary>
    /// Plays the click sound, recovers the data index from the row name and opens the purchase
    /// popup only if the price is within the player's gems; otherwise it opens the low-gem popup.
    /// </summary>
    public void onClickCloserBuy(GameObject button) {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        
        string buy_name = button.transform.parent.parent.parent.name.ToString();        
        
        int myGem = UserInfoManager.instance().getGem();     
        
        // Substring(7) drops the "Closer_" prefix and the subtraction undoes the reversed naming:
        // with 4 rows, "Closer_3" gives 4 - 1 - 3 = 0.
        int index = mListCloser.Count -1 - int.Parse (buy_name.Substring(7).ToString());

        if(mListDataCloser[index].price <= myGem) {
            string title = mListDataCloser[index].closer_name;
            string url = mListDataCloser[index].closer_img;
            int cost = mListDataCloser[index].price;
            string skinName = changeSkinNamePopup(mListDataCloser[index].closer_index);
            string closerMent = mListDataCloser[index].closer_ment;
            Debug.Log("스토어씬 index : " + mListDataCloser[index].closer_index + " // price : " + cost + " // skinName : " + skinName + " // closerMent : " + closerMent);
            // Passes "Look" as the purchase kind and closer_index as the item id; the popup, not
            // this method, handles the gem exchange.
            Base.Instance.openPopup_BuySpecailDate(title, url, string.Empty, cost, "Look", mListDataCloser[index].closer_index, skinName,closerMent);
        }else{
            Base.Instance.openPopup_EmptyGem("보석이 부족합니다.\n무료충전소로 이동할까요?");
        }
    }

    /// <summary>
    /// The Free button's label text selects the action. The equipped label does nothing. The equip
    /// label plays the heart particle, slides the preview in, applies the skin and saves it as
    /// equipped. Any other label, the try-on state, previews the skin without saving.
    /// </summary>
    public void onClickCloserFree(GameObject button) {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        if (isActionFree) {
            return;
        }
        isActionFree = true;
        string name = button.transform.parent.parent.parent.name.ToString();
        if(button.transform.FindChild("Label").GetComponent<UILabel>().text.Equals("착용중")) {
            isActionFree = false;
            return;
        }
        else if(button.transform.FindChild("Label").GetComponent<UILabel>().text.Equals("착용하기")) {
            Particle_SlowHart.SetActive(true);
            Particle_SlowHart.GetComponent<ParticleSystem>().Play();
            Look_Change();
            
            // 3 - n reverses the name suffix for four rows, so "Closer_3" maps to data entry 0,
            // the same entry onClickCloserBuy would pick.
            int index = 3 - int.Parse (name.Substring(7));
            string skinName = changeSkinName(mListDataCloser[index].closer_index);
            mSpine_Test.initialSkinName = skinName;
            // Initialize(true) rebuilds the skeleton so the new initialSkinName takes effect
            // before the face1_w animation starts.
            mSpine_Test.Initialize (true);
            mSpine_Test.state.Complete += new Spine.AnimationState.CompleteDelegate (OnComplete);
            mSpine_Test.state.SetAnimation (0, "face1_w", true);
            Debug.Log("closer_index : " + mListDataCloser[index].closer_index + " // 3 - index :  " + index + " // skinName : " + skinName);
            // Saving the equip state also re-styles all outfit buttons through setEquieCloser.
            setEquieCloser(mListDataCloser[index].closer_index);

        }
        else {
            Look_Change();
            int nameIndex = int.Parse (name.Substring(7));
            int index = 3 - nameIndex;
             Debug.Log ("index : " + nameIndex + "  index_ (3 - index): " + index + " mListDataCloser[index].closer_index : " + mListDataCloser[index].closer_index);
            string skinName = changeSkinName(mListDataCloser[index].closer_index);
            mSpine_Test.initialSkinName = skinName;
            mSpine_Test.Initialize (true);
            mSpine_Test.state.Complete += new Spine.AnimationState.CompleteDelegate (OnComplete);
            mSpine_Test.state.SetAnimation (0, "face1_w", true);
        }
    }
    
    /// <summary>
    /// Starts the preview's slide-in from a fixed off-screen position by resetting and replaying
    /// its TweenPosition over 2.5 seconds; it does nothing while an earlier change is still flagged
    /// as running.
    /// </summary>
    private void Look_Change() {
        if(isActionLookChange) {
            return;
        }
        
        isActionLookChange = true;
        mSpine_Test.transform.localPosition = new Vector3(-653f, -600f, -1.53f);
        mSpine_Test.GetComponent<TweenPosition>().enabled = true;
        mSpine_Test.GetComponent<TweenPosition>().ResetToBeginning();
        mSpine_Test.GetComponent<TweenPosition>().duration = 2.5f;
        mSpine_Test.GetComponent<TweenPosition>().PlayForward();
    }
    
    /// <summary>
    /// Saves the skin for the hero's look and marks outfit id index as the only equipped one among
    /// ids 0 to 3, then refreshes the buttons. An id outside 0 to 3 clears all four flags and saves
    /// look1.
    /// </summary>
    public void setEquieCloser(int index) {
        string skinName = changeSkinName(index);
        UserInfoManager.instance().setSaveHeroLook_Skin(skinName);
        for(int i = 0; i < 4; ++i) {
            if (i == index) {
                UserInfoManager.instance().setSaveEquipCloser(index, true);
            }
            else {
                UserInfoManager.instance().setSaveEquipCloser(i, false);
            }
            Debug.Log (string.Format("EquipCloser {0} : {1}", i, UserInfoManager.instance().getSaveEquipCloser(i)) + string.Format("BuyCloser {0} : {1}", i, UserInfoManager.instance().getSaveBuyCloser(i)));
        }
        haveCloserItemUI(4);
    }
    
    /// <summary>
    /// Maps an outfit id to its Spine skin name: 0 to look1, 1 to look5, 2 to look3, 3 to look4,
    /// and any other value falls back to look1.
    /// </summary>
    private string changeSkinName(int index) {
        if(index == 0) {
            return "look1";
        }
        else if(index == 1) {
            return "look5";
        }
        else if(index == 2) {
            return "look3";
        }
        else if(index == 3) {
            return "look4";
        }else{
            return "look1";
        }

    }
    
    /// <summary>
    /// Same id-to-skin mapping as changeSkinName, used for the name passed to the purchase popup.
    /// </summary>
    private string changeSkinNamePopup(int index) {
        if(index == 0) {
            return "look1";
        }
        else if(index == 1) {
            return "look5";
        }
        else if(index == 2) {
            return "look3";
        }
        else if(index == 3) {
            return "look4";
        }else{
            return "look1";
        }

    }
    #endregion Closer
    
    #region Present

    /// <summary>
    /// On the first call, loads the special-date XML for the current episode, one-based in the path
    /// (crrEpisode 0 reads Specail_Date_1). It then places three rows 210 units apart (y = 0, -210,
    /// -420), named Present_0 to Present_2. Every call ends in settingDataPresent.
    /// </summary>
    public void createPresentUI() {
        if (mListPresent == null) {
            mListPresent = new List<GameObject>();
            mListDataPresent = new List<xmlStroeData>();
            string specailDateUri = string.Format("Xml/Store/Specail_Date/Specail_Date_{0}", RoomScene.instance().crrEpisode+1);
            mListDataPresent = XmlParser.Read <xmlStroeData>(specailDateUri, false, false);
            string[] charUrl = new string[3];
            charUrl[0] = "img_girl_heroine1";
            charUrl[1] = "img_girl_heroine2";
            charUrl[2] = "img_girl_heroine3";
            for(int i=0; i < 3;i++)
            {
                GameObject clone = GameObject.Instantiate(mPrefab_Present);
                clone.transform.parent = mStore_Present_UI.transform;
                clone.transform.localPosition = new Vector3(0f,0f+(i*-210f),0f);
                clone.transform.localScale = new Vector3(1f,1f,1f);
                clone.name = "Present_" + i;
                
                clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").GetComponent<UIButton>().onClick.Add(eventDelegateTemplate(clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject,"onClickPresentBuy"));
                // These heroine sprite names are placeholders only; settingDataPresent overwrites
                // Char_Img with each entry's date_ch_img.
                clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Char_Img").GetComponent<UISprite>().spriteName = charUrl[i];
                mListPresent.Add(clone);
                Debug.Log ("mListPresent[" + i + "] : " + mListPresent[i].name);
            }
            
            settingDataPresent();
        }
        else {
            settingDataPresent();
        }
    }
    
    /// <summary>
    /// Fills the three rows from the first three XML entries. A date already bought for this
    /// episode and row shows Button_Get instead of Buy; otherwise Buy shows and carries the price.
    /// </summary>
    public void settingDataPresent() {
        for(int i =0; i < 3; ++i) {
            string date_title = mListDataPresent[i].date_title;
            string date_present_img = mListDataPresent[i].date_present_img;
            string date_ch_img = mListDataPresent[i].date_ch_img;
            
            mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Ment").FindChild("Label").GetComponent<UILabel>().text = date_title;
            mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Char_Img").GetComponent<UISprite>().spriteName = date_ch_img;
            mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Item_Img").GetComponent<UISprite>().spriteName = date_present_img;

            if(UserInfoManager.instance().getSaveSpecailDate(RoomScene.instance().crrEpisode, i)) {
                mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(false);
                mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Get").gameObject.SetActive(true);
            }else{
                mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(true);
                mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").FindChild("Label_Gold").GetComponent<UILabel>().text=string.Empty + mListDataPresent[i].price;
                mListPresent[i].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Get").gameObject.SetActive(false);
            }
        }
    }
    
    private void setPresentUI() {
    }

    /// <summary>
    /// Substring(8) strips the "Present_" prefix, so the row index equals the data index and is
    /// passed to the popup as the item id under the "Store_Date" kind.
    /// </summary>
    public void onClickPresentBuy(GameObject button) {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        int index = int.Parse (button.transform.parent.parent.parent.name.Substring(8));  
        
        // The popup title joins the two title fields with a space.
        string buyTitle = string.Format("{0} {1}", mListDataPresent[index].date_title_1, mListDataPresent[index].date_title_2);
        
        int cost = mListDataPresent[index].price;
        Base.Instance.openPopup_BuySpecailDate(buyTitle, mListDataPresent[index].date_present_img, mListDataPresent[index].date_ch_img, cost ,"Store_Date", index, string.Empty, string.Empty);
        Debug.Log("onClickPresentBuy " + index);
    }
    #endregion Present
    
    #region Potion

    /// <summary>
    /// Loads Xml/Store/Potion and creates the single Potion_0 row once; every call then refreshes
    /// it through setPotionUI.
    /// </summary>
    public void createPostionUI() {
        if (mListPotion == null) {
            mListPotion = new List<GameObject>();
            
            mListDataPotion = new List<xmlStroeData> ();
            mListDataPotion = XmlParser.Read <xmlStroeData>("Xml/Store/Potion", false, false);
            
            GameObject clone = GameObject.Instantiate(mPrefab_Potion);
            clone.transform.parent = mStore_Potion_UI.transform;
            clone.transform.localPosition = new Vector3(0f,0f,0f);
            clone.transform.localScale = new Vector3(1f,1f,1f);
            clone.name = "Potion_0";
            
            clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").GetComponent<UIButton>().onClick.Add(eventDelegateTemplate(clone.transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject,"onClickBuyPotion"));
            
            mListPotion.Add(clone);
        }
        setPotionUI();
    }
    
    /// <summary>
    /// The header text numbers the episode from UserInfoManager's saved episode index plus one,
    /// while the bought flag and price use RoomScene's crrEpisode. Bought shows Button_Get;
    /// otherwise Buy with the price.
    /// </summary>
    public void setPotionUI() {
            int crrEpisode = UserInfoManager.instance().getSaveEpisodeIndex();
            string episodeText = string.Format("에피소드 {0}\n투명물약", crrEpisode+1);
            
            Debug.Log("oomScene.instance().crrEpisode : " + RoomScene.instance().crrEpisode + " // episodeText : " + episodeText);
            
            if(UserInfoManager.instance().getSavePotion(RoomScene.instance().crrEpisode)) {
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Ment").FindChild("Label").GetComponent<UILabel>().text = episodeText;
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(false);
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Get").gameObject.SetActive(true);
            }else{
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Ment").FindChild("Label").GetComponent<UILabel>().text = episodeText;
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").gameObject.SetActive(true);
                // The displayed price is the one onClickBuyPotion charges: the crrEpisode entry.
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Buy").FindChild("Label_Gold").GetComponent<UILabel>().text=string.Empty + mListDataPotion[RoomScene.instance().crrEpisode].price;
                mListPotion[0].transform.FindChild("bg").FindChild("Item_Bg").FindChild("Button_Get").gameObject.SetActive(false);
                
            }
    }
    
    /// <summary>
    /// Reads the potion entry at the current episode's index for title, image and price, and hands
    /// the purchase to the potion popup with "Store" as its source.
    /// </summary>
    public void onClickBuyPotion(GameObject button) {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        Debug.Log("투명물약 button.name : " + button.name);
        
        string title = mListDataPotion[RoomScene._instance.crrEpisode].potion_text;
        string url = mListDataPotion[RoomScene._instance.crrEpisode].potion_img;
        int cost = mListDataPotion[RoomScene._instance.crrEpisode].price;
        
        Base.Instance.openPopup_BuySpecaiPotion("Store", RoomScene._instance.crrEpisode, title, url, cost);
    }

    #endregion Potion
    /// <summary>
    /// Index of the tab currently shown; starts at 0 because Start builds the outfit tab.
    /// </summary>
    private int toggleIndex = 0;
    
    /// <summary>
    /// Maps a tab button's GameObject name to its index; any unrecognized name counts as the outfit
    /// tab, 0.
    /// </summary>
    private int toggleNum(string buttonName) {
        if(buttonName.Equals("Closer")) {
            return 0;
        }
        else if(buttonName.Equals("Present")) {
            return 1;
        }
        else if(buttonName.Equals("Potion")) {
            return 2;
        }
        return 0;
    }
    
    /// <summary>
    /// Ignores clicks on the tab already shown, builds or refreshes the chosen tab and sets exactly
    /// one tab toggle on. Choosing the outfit tab also restarts the charm bar animation toward the
    /// saved charm value, for example 73 giving 0.73.
    /// </summary>
    public void onClickToggle(GameObject button) {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        
        int clickedIndex = toggleNum (button.name);
        
        if(clickedIndex == toggleIndex) {
            return;
        }
        if(button.name.Equals("Closer")) {
            createCloserUI();
            mButton_Toggle[0].GetComponent<UIToggle>().value = true;
            mButton_Toggle[1].GetComponent<UIToggle>().value = false;
            mButton_Toggle[2].GetComponent<UIToggle>().value = false;
            myCharmPercent = UserInfoManager.instance().getSaveCharming();
            float crrFloat = myCharmPercent * 0.01f;
            StartCoroutine(ProgressCharmingStoreScene(crrFloat));
            Debug.Log("my Charming : " + myCharmPercent + " // crrFloat : " + crrFloat);
            
            
        }
        if(button.name.Equals("Present")) {
            createPresentUI();
            mButton_Toggle[0].GetComponent<UIToggle>().value = false;
            mButton_Toggle[1].GetComponent<UIToggle>().value = true;
            mButton_Toggle[2].GetComponent<UIToggle>().value = false;
        }
        
        if(button.name.Equals("Potion")) {
            createPostionUI();
            mButton_Toggle[0].GetComponent<UIToggle>().value = false;
            mButton_Toggle[1].GetComponent<UIToggle>().value = false;
            mButton_Toggle[2].GetComponent<UIToggle>().value = true;
        }
        toggleIndex = clickedIndex;
    }
    
    #region SideButtonAction
    
    /// <summary>
    /// Activates the store, tweens it in with the in curve and hides the room.
    /// </summary>
    private void MoveRoomToStore() {
        Object_Store.SetActive (true);
        AnimationUtil.TweenPositionAmation (Object_Store, null,
                                            424f, 0f, 0f, 0f, 0.5f, "animationCurveIn");
        Object_Room.SetActive (false);
    }
    
    /// <summary>
    /// Hides the store, shows the room and starts its love UI coroutine on the Room singleton. It
    /// also resets the tabs to the outfit tab and shows the store entry button.
    /// </summary>
    private void MoveStoreToRoom() {
        mMyCham.SetActive (false);
        
        Object_Room.SetActive (true);
        StartCoroutine(MonoSingleton<Room>.Instance.loveUICorutinue());
        AnimationUtil.TweenPositionAmation (Object_Room, null,
                                            424f, 0f, 0f, 0f, 0.5f, "animationCurveIn");
        
        mButton_Toggle[0].GetComponent<UIToggle>().value = true;
        mButton_Toggle[1].GetComponent<UIToggle>().value = false;
        mButton_Toggle[2].GetComponent<UIToggle>().value = false;
        
        mBtn_Store.SetActive (true);
                
        Object_Store.SetActive (false);
    }
    #endregion SideButtonAction
    
    /// <summary>
    /// Flags Base.RoomSceneStoreCheck before asking RoomScene to handle the back action.
    /// </summary>
    public void onClickRoom() {
        Base.RoomSceneStoreCheck = true;
        RoomScene.instance().BackPressed();
    }
    
    /// <summary>
    /// Hides the back button, then tweens the store out and passes MoveStoryToRoom as the callback
    /// to AnimationUtil.
    /// </summary>
    public void onClickBackRoom() {
            mBtnBackRoom.SetActive(false);
            AnimationUtil.TweenPositionAmation(Object_Store, 
                                               () => MoveStoryToRoom(), 
                                               0f, 0f, 424f, 0f, 0.5f, "animationCurveOut"); 
    }
    
    /// <summary>
    /// Restores the room view: it shows all three tab buttons with the outfit tab selected, swaps
    /// the start-now button for the room button and hides the store.
    /// </summary>
    private void MoveStoryToRoom() {
        mMyCham.SetActive (false);
        
        Object_Room.SetActive (true);
        AnimationUtil.TweenPositionAmation (Object_Room, null,
                                            424f, 0f, 0f, 0f, 0.5f, "animationCurveIn");
        
        mButton_Toggle[0].gameObject.SetActive(true);
        mButton_Toggle[1].gameObject.SetActive(true);
        mButton_Toggle[2].gameObject.SetActive(true);
        
        mButton_Toggle[0].GetComponent<UIToggle>().value = true;
        mButton_Toggle[1].GetComponent<UIToggle>().value = false;
        mButton_Toggle[2].GetComponent<UIToggle>().value = false;
        
        mBtn_Store.SetActive (true);
                
        Object_Store.SetActive (false);
        
        mButton_Room.SetActive(true);
        mButton_Start_Now.SetActive(false);
        
        mBtnBackRoom.SetActive(false);
    }
    
    /// <summary>
    /// selectDay 4 opens the special date and 6 the special potion, both over the hidden room
    /// background. Any other value pushes IngameScene with INDEX_INFO "episode_day". A selectDay of
    /// -1 is first replaced by the saved story index, so episode 2 with a stored day 5 sends "2_5".
    /// </summary>
    public void onClickNowStart() {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        Debug.Log ("RoomScene._instance.selectDay " + RoomScene._instance.selectDay);        
        if(RoomScene._instance.selectDay == 4){
            RoomScene._instance.RoomSceneBG.SetActive (false);
            mSpecialDate.settingDate ();
        }else if(RoomScene._instance.selectDay == 6) {
            RoomScene._instance.RoomSceneBG.SetActive (false);
            mSpecialPotion.settingPotion();
        }else {
            Dictionary<string, object> param = new Dictionary<string, object>();
            if(RoomScene._instance.selectDay == -1){
                RoomScene._instance.selectDay = UserInfoManager.instance().getSaveStoryIndex(RoomScene.instance().crrEpisode);
                Debug.Log ("onClickNowStart SelectDay : " + RoomScene._instance.selectDay);
            }

            // Cleared here, in contrast to onClickRoom, which sets it before going back.
            Base.RoomSceneStoreCheck = false;
            param.Add("INDEX_INFO", string.Format("{0}_{1}", RoomScene._instance.crrEpisode, RoomScene._instance.selectDay));
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", param);
        }
    }
    
    /// <summary>
    /// Builds an NGUI EventDelegate that calls the named Store method on this object and fills its
    /// first parameter with objectParam as a GameObject. Each handler wired this way takes a single
    /// GameObject parameter, the clicked button.
    /// </summary>
    public EventDelegate eventDelegateTemplate(GameObject objectParam, string eventName) {
        EventDelegate eventTemplate = new EventDelegate(this.gameObject.GetComponent<Store>(), eventName);
        EventDelegate.Parameter parameter = new EventDelegate.Parameter();
        parameter.obj = objectParam;
        parameter.expectedType = typeof(GameObject);
        eventTemplate.parameters[0] = parameter;
        return eventTemplate;
    }
}


/// <summary>
/// Keeps a gem-count label in step with Base refresh notifications while the component is enabled.
/// </summary>
public class Prefab_Button_Gem : MonoBehaviour {

    public UILabel Label_Gold;

    void OnEnable() {
        // Subscribes on every enable; OnDisable (also run on destroy) takes the handler off again.
        Base.RefreshNotification += updateGold;
        Base.refresh();
    }

    void OnDisable() {
        Base.RefreshNotification -= updateGold;
    }

    /// <summary>
    /// Writes the current gem count whenever a label is assigned, whether or not the label is
    /// active.
    /// </summary>
    private void updateGold() {
        if (Label_Gold != null && Label_Gold.isActiveAndEnabled) {
            Label_Gold.text = string.Empty + UserInfoManager.instance().getGem();
        } else if (Label_Gold != null) {
            Label_Gold.text = string.Empty + UserInfoManager.instance().getGem();
        }
    }

    void Start () {
    }
    
    void Update () {
        
    }
}

/// <summary>
/// Same gem-label refresh as Prefab_Button_Gem, for a standalone label.
/// </summary>
public class Prefab_Label_Gem : MonoBehaviour {
    public UILabel Label_Gold;

    void OnEnable() {
        // Subscribes on every enable; OnDisable (also run on destroy) takes the handler off again.
        Base.RefreshNotification += updateGold;
        Base.refresh();
    }

    void OnDisable() {
        Base.RefreshNotification -= updateGold;
    }

    /// <summary>
    /// Writes the current gem count whenever Label_Gold is assigned, active or not.
    /// </summary>
    private void updateGold() {
        if (Label_Gold != null && Label_Gold.isActiveAndEnabled) {
            Label_Gold.text = string.Empty + UserInfoManager.instance().getGem();
        } else if (Label_Gold != null) {
            Label_Gold.text = string.Empty + UserInfoManager.instance().getGem();
        }
    }

    void Start () {
    }
    
    void Update () {
        
    }
}
