/*
 * Asks for a yes or no before moving to a free-gem offerwall or to the gem store.
 * setPopup_Move_Offerwall must set the message first, because onClickYesNo compares it to decide
 * where Yes goes.
 */
using UnityEngine;

public class Popup_Move_Offerwall : BCLayer {

	public UI2DSprite Popup_BgSprite;
	public UI2DSprite Popup_In_Bg;

	public UILabel mLabel_Ment;

	private string mStrMent = string.Empty;

	public void setPopup_Move_Offerwall(string text){
		Debug.Log ("texttexttexttexttext : " + text);
		mStrMent = text;
		mLabel_Ment.text = mStrMent;
	}


	public override void StartLayer () {
		gameObject.SetActive(true);
		popupAnimation();
	}

	public override void EndLayer () {
		base.EndLayer();
		UnityEngine.Object.Destroy(gameObject);
	}

	public void popupAnimation()
	{
	}

	void onClose ()
	{
		EndLayer ();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onClickYesNo(GameObject button)
	{
		if(button.name.Equals("Button_Yes"))
		{
			// Only this exact message opens the offerwall. Any other text sends Yes to the gem and
			// event popup at tab 0.
			if(mStrMent.Equals("추천 앱을 받고, 무료로 보석을 충전하세요!\n무료충전소로 이동할까요?")){
				BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
				EndLayer();
			}
			else{
				EndLayer();
				Base.Instance.openPopup_GemNEvent(0);
			}
		}

		if(button.name.Equals("Button_No"))
		{
			EndLayer();

		}
		Base.Instance.SoundPlayBgmSE ("SE", "se_button");
	} 

}
