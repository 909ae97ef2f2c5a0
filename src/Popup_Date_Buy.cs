/*
 * Asks the player to confirm a gem purchase of a date item or an outfit. settingBuyUI stores the
 * item data, fills the title, price and sprites, loads outfit texts from the Closer XML and
 * reports the item through sendBuy. On Yes with enough gems, onClickBuy branches on mItemType: an
 * empty type is a date item from the date popup, "Store_Date" is a date item from the store, and
 * anything else is an outfit. The outfit branch opens the outfit confirm popup, dresses the room
 * character and equips the outfit. The price is then deducted and the layer ends; with too few
 * gems, the empty-gem popup opens instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Date_Buy : BCLayer
{
    public Popup_Date_Buy()
    {

    }

    // Use this for initialization
    void Start ()
    {
    }
    // Update is called once per frame
    void Update ()
    {
    }

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;

    public UILabel mLabel_Title;
    public UI2DSprite sprite_present;
    public UI2DSprite sprite_ch;
    public UILabel mLabel_Gem;

    /// <summary>
    /// Outfit texts from Xml/Store/Closer. In the outfit branch they are indexed by mGetCHIndex.
    /// </summary>
    List<xmlStroeData> mListCloser;

    /// <summary>
    /// For date items this is the index saved through setSaveSpecailDate; for outfits it is the
    /// outfit index that picks the skin, the display name and the charm.
    /// </summary>
    public int mGetCHIndex = -1;
    public string mGetText = string.Empty;
    public int mGetPrice = -1;
    public string mGetPresent = string.Empty;
    public string mGetCh = string.Empty;

    public string mItemType = string.Empty;

    public string mLookSkin = string.Empty;

    public string mLookInfo = string.Empty;

    public void settingBuyUI(string itemType, int index, string text, string present, string ch, int price, string lookSkin = "", string lookInfo = "")
    {
        try
        {
            mListCloser = new List<xmlStroeData>();
            mListCloser = XmlParser.Read<xmlStroeData>("Xml/Store/Closer", false, false);

            mItemType = itemType;

            mGetCHIndex = index;
            mGetText = text;
            mGetPresent = present;
            mGetCh = ch;
            mGetPrice = price;
            mLookSkin = lookSkin;
            mLookInfo = lookInfo;

            mLabel_Title.text = mGetText;

            mLabel_Gem.text = price.ToString();

            sprite_present.sprite2D = Resources.Load<Sprite>(string.Format("Image/Store/{0}", present));
            sprite_present.MakePixelPerfect();

            sprite_ch.sprite2D = Resources.Load<Sprite>(string.Format("Image/Store/{0}", ch));

            Base.Instance.sendBuy(present);

        }
        catch (UnityException e)
        {
            Debug.LogError("settingBuyUI error : " + e.ToString());
        }
    }

    public override void StartLayer()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, new EventDelegate.Callback(onPopupInEnd));
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    //Popup In OutAnimation
    public void onPopupInEnd()
    {
    }

    public void onPoppupOutEndOK()
    {
        this.gameObject.SetActive(false);
    }

    public void onPoppupOutEndCancel()
    {
        this.gameObject.SetActive(false);
    }

    public void popupAnimation()
    {
        this.gameObject.SetActive(true);
    }

    public void onOK()
    {
        AnimationUtil.PopupScaleOut(Popup_BgSprite.gameObject, new EventDelegate.Callback(onPoppupOutEndOK));
    }

    public void onCancel()
    {
        EndLayer();
    }

    public void onClickBuy(GameObject button)
    {

        if (button.name.Equals("Button_Yes"))
        {
            int crrGem = UserInfoManager.instance().getGem();
            // An exact balance is enough: with 100 gems and a price of 100 the purchase goes
            // through and leaves 0.
            if (crrGem >= mGetPrice)
            {
                // Date purchases are saved under the room scene's current episode together with
                // the item index.
                int saveEpisode = RoomScene.instance().crrEpisode;

                if (mItemType.Equals(string.Empty))//PopupDate 아이템 구매
                {
                    Base.Instance.openPopup_Buy_Confirm(mGetText, mGetPresent, mGetCh);


                    UserInfoManager.instance().setSaveSpecailDate(saveEpisode, mGetCHIndex, true);
                    MonoSingleton<SpecialDate>.Instance.DateItemUI();
                }
                else if (mItemType.Equals("Store_Date"))//StoreScene 아이템 구매
                {
                    Base.Instance.openPopup_Buy_Confirm(mGetText, mGetPresent, mGetCh);
                    UserInfoManager.instance().setSaveSpecailDate(saveEpisode, mGetCHIndex, true);
                    MonoSingleton<Store>.Instance.settingDataPresent();
                }
                else //StoreScene 의상 구매
                {
                    string skinName = changeSkinName(mGetCHIndex);
                    string[] chName = { "평범이", "터프가이", "남친룩", "아이돌"};
                    // chName holds display names for outfit indices 0 to 3, and mListCloser
                    // supplies the matching description for the confirm popup.
                    Base.Instance.openPopup_Buy_Look_Confirm(skinName, chName[mGetCHIndex], mListCloser[mGetCHIndex].closer_ment);

                    //스킨 입히기
                    RoomScene.instance().mSpine_Test.initialSkinName = skinName;
                    RoomScene.instance().mSpine_Test.Initialize(true);
                    RoomScene.instance().mSpine_Test.state.SetAnimation(0, "face1", true);

                    // Saves ownership, the equipped slot, the hero skin and any charm change for
                    // this outfit index.
                    setEquieCloser(mGetCHIndex);

                    Debug.Log("mGetCHIndex : " + mGetCHIndex + " mGetPrice : " + mGetPrice + " // skinName : " + skinName + " // mLookSkin : " + mLookSkin + "// mLookInfo : " + mLookInfo);
                }

                // Gems are deducted only after the branch-specific steps. Base.refresh then
                // updates the shared display, and onCancel destroys this popup last.
                Base.Instance.SoundPlayBgmSE("SE", "se_gem_min");
                UserInfoManager.instance().setMinusGem(mGetPrice);
                Base.refresh();

                onCancel();
            }
            else
            {
                // The popup closes first, then the empty-gem popup opens with the offerwall prompt
                // text.
                onCancel();
                Base.Instance.openPopup_EmptyGem(Strings.POP_MENT_MOVE_OFFWALL);

            }
        }

        if (button.name.Equals("Button_No"))
        {
            onCancel();
        }
        // The click sound plays for every button after the branches, including Yes.
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

    //의상 장착하기
    public void setEquieCloser(int index)//0: 평범이 look1 1: "터프가이 look5 2: "남친룩
    {
        Debug.Log("setEquieCloser idx : " + index);
        string skinName = changeEquieSkin(index);
        UserInfoManager.instance().setSaveBuyCloser(index, true);
        UserInfoManager.instance().setSaveHeroLook_Skin(skinName);
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
                UserInfoManager.instance().setSaveEquipCloser(index, true);
            else
                UserInfoManager.instance().setSaveEquipCloser(i, false);
        }

        //매력치 MAX
        if (index == 2)
        {
            UserInfoManager.instance().setSaveCharming(30);
        }

        if (index == 3)
        {
            UserInfoManager.instance().setSaveCharming(70);
        }

        MonoSingleton<Store>.Instance.haveCloserItemUI(4);
    }

    string changeEquieSkin(int index)
    {
        // Maps 0 to look1, 1 to look5, 2 to look3 and 3 to look4, with any other index falling
        // back to look1. changeSkinName returns the same mapping.
        return index == 0 ? "look1" : index == 1 ? "look5" : index == 2 ? "look3" : index == 3 ? "look4" : "look1";
    }

    string changeSkinName(int index)
    {
        return index == 0 ? "look1" : index == 1 ? "look5" : index == 2 ? "look3" : index == 3 ? "look4" : "look1";
    }
}
