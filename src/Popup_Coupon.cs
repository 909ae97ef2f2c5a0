/*
 * Lets the player enter a coupon code and submit it. onClickCoupon shows a text popup instead of
 * submitting when the code is empty, when it is the placeholder prompt, or when a coupon is
 * already saved. Otherwise it passes the code to the coupon manager and closes. isActionBtn blocks
 * further clicks once closing starts, and EndLayer runs after the scale-out animation.
 */
using UnityEngine;

public class Popup_Coupon : BCLayer
{
    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;
    public UILabel mLabel_Coupon;

    bool isActionBtn = false;

    public Popup_Coupon()
    {

    }
    public override void StartLayer()
    {
        this.gameObject.SetActive(true);
        popupAnimation();
    }

    //Popup In OutAnimation
    void popupAnimation()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void onClickCoupon(GameObject button)
    {
        // onCancel sets this flag, so taps during the close animation are ignored.
        if (isActionBtn) return;

        if (button.name.Equals("Button_Coupon"))
        {
            Base.Instance.SoundPlayBgmSE("SE", "se_button");
            string couponStr = mLabel_Coupon.text;
            Debug.Log("쿠폰 : " + couponStr);

            // The label still shows the placeholder prompt when nothing has been typed, so that
            // exact text counts as no input, just like an empty string.
            if (couponStr.Length == 0 || couponStr.Equals("이곳을 터치하여 쿠폰코드를 입력하세요"))
            {
                Base.Instance.openPopup_Text(Strings.POPUP_COUPON_FAIL);
            }
            else
            {
                // A true saved coupon flag stops the request and shows the already-registered
                // message instead.
                if (UserInfoManager.instance().getSaveCoupon())
                {
                    Base.Instance.openPopup_Text(Strings.POPUP_COUPON_IS_SAME);
                }
                else
                {
                    Singleton<jCouponQuizManager>.Instance.couponEnter(couponStr);
                    onCancel();
                }
            }
        }

        if (button.name.Equals("Button_Close"))
        {
            Base.Instance.SoundPlayBgmSE("SE", "se_button");
            onCancel();
        }
    }

    void onCancel()
    {
        isActionBtn = true;
        AnimationUtil.PopupScaleOut(Popup_In_Bg.gameObject, new EventDelegate.Callback(this.EndLayer));
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

}
