/*
 * Shows the result of a purchase. settingBuyConfirmUI fills the label, loads the item sprite and
 * an optional character sprite from Resources under Image/Store, then reports the purchase through
 * Base.Instance.sendBuy. StartLayer scales the inner background in. The OK button plays a click
 * sound and closes the popup, which ends the layer and destroys its object.
 */
using UnityEngine;

public class Popup_Buy_Confirm : BCLayer
{
    public Popup_Buy_Confirm()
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

    public UILabel mLabel_Item;
    public UI2DSprite mSprite_Img;
    public UI2DSprite mSprite_Ch;

    //구매 상품 설정
    public void settingBuyConfirmUI(string itemText, string itemImg, string ch)
    {
        // A null or empty character name clears the character sprite, so no path made from an
        // empty name is ever loaded.
        if (ch == null || ch.Equals(string.Empty))
        {
            mSprite_Ch.sprite2D = null;
        }
        else
        {
            string chPath = string.Format("Image/Store/{0}", ch);
            mSprite_Ch.sprite2D = (Sprite)Resources.Load(chPath, typeof(Sprite));
        }
        mLabel_Item.text = itemText;

        string itemImgPath = string.Format("Image/Store/{0}", itemImg);
        mSprite_Img.sprite2D = (Sprite)Resources.Load(itemImgPath, typeof(Sprite));
        // Resizes the widget to the loaded image's native pixel size, since item images can differ
        // in size.
        mSprite_Img.MakePixelPerfect();

        Base.Instance.sendBuy(itemText);
    }

    public override void StartLayer()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        // The GameObject is destroyed after base.EndLayer, so an instance serves one showing only.
        Destroy(this.gameObject);
    }


    //popup close
    void onClose()
    {
        EndLayer();
    }

    public void onClickOK()
    {
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        onClose();
    }

}
