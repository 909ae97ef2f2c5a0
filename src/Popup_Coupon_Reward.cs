/*
 * Shows a reward popup. StartLayer does nothing, so the caller must call PopupAnimationStart to
 * reveal the background and scale the panel in. The close button plays a sound, scales the panel
 * out and then ends and destroys the layer, with isActionBtn ignoring repeated taps.
 */
using UnityEngine;

public class Popup_Coupon_Reward : BCLayer
{
    public Popup_Coupon_Reward()
    {

    }

    public GameObject mSprite_Bg;
    public GameObject mSprite_In_Bg;

    bool isActionBtn = false;

    public override void StartLayer()
    {
        
    }

    public void PopupAnimationStart()
    {
        mSprite_Bg.SetActive(true);
        AnimationUtil.PopupScaleIn(mSprite_In_Bg.gameObject, null);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }


    //popup close
    void close()
    {
    }

    public void onClickClose()
    {
        if (isActionBtn) return;
        isActionBtn = true;

        Base.Instance.SoundPlayBgmSE("SE", "se_button");
        AnimationUtil.PopupScaleOut(mSprite_In_Bg.gameObject, new EventDelegate.Callback(this.EndLayer));
    }

    // Use this for initialization
    void Start ()
    {
	}

    // Update is called once per frame
    void Update()
    {
    }
}
