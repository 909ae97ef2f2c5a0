/*
 * Shows a one-message popup that the back key cannot close. settingText must be called before it
 * opens, because it sets the text and turns off backKeyEnable. onClickClose turns backKeyEnable on
 * again and ends the layer, and one fixed message also opens the offerwall.
 */
using UnityEngine;

public class Popup_Text_Defalut : BCLayer
{
	public GameObject mSprite_Bg;
	public GameObject mSprite_In_Bg;
	public UILabel mLabel_Mnet;

	private bool isActionClose = false;
	private string mMent = string.Empty;

	public void settingText(string ment){
		mMent = ment;

		mLabel_Mnet.text = mMent;
		backKeyEnable = false;
	}
	
	public override void StartLayer ()
	{
		gameObject.SetActive (true);
		
		PopupAnimation ();
	}
	
	public void PopupAnimation ()
	{
		AnimationUtil.PopupScaleIn (mSprite_In_Bg.gameObject, null);
	}
	
	public override void EndLayer ()
	{
		base.EndLayer ();

		Destroy (gameObject);
	}
	
	private void onClose(){
		isActionClose = false;
		backKeyEnable = true;
		EndLayer ();
	}
	
	public void onClickClose ()
	{
		if(isActionClose){
			return;
		}
		// Blocks repeated taps until onClose runs.
		isActionClose = true;
		
		if(mMent.Equals("무료로 보석을 충전할 수 있는 무료충전소로\n이동합니다!")){
			// Destroy in EndLayer takes effect at the end of the frame, so the offerwall call
			// below still runs.
			onClose ();
			BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
		}
		else{
			onClose ();
		}

		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
