/*
 * Shows a gem reward message for a daily check-in or another reward. settingGemReward chooses the
 * title sprite and position by type, while other types keep the prefab's title, and writes the gem
 * count. onClose is guarded by isActionClose so repeated taps start only one scale-out. It
 * refreshes Base before the layer is destroyed.
 */
using UnityEngine;

public class Popup_Reward : BCLayer {

	public GameObject Popup_Bg;
	public GameObject mSprite_Img;

	public UILabel mLabel_Day_Ment;
	public UISprite mSprite_Title;

	private bool isActionClose = false;
	public void settingGemReward(string type, int reward)
	{
		if(type.Equals("DayCheck"))
		{
			mSprite_Title.spriteName = "p04_popup_text";
			mSprite_Title.transform.localPosition = new Vector2(0,115);
			mSprite_Title.MakePixelPerfect();
		}else if(type.Equals("Reward"))
		{
			mSprite_Title.spriteName = "popup_text2";
			mSprite_Title.transform.localPosition = new Vector2(0, 122);
			mSprite_Title.MakePixelPerfect();
		}

		string ment = string.Format("[FFFAAFFF]보석 {0}개 지급![-]\n축하 합니다!",	 reward);
		mLabel_Day_Ment.text = ment;
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void StartLayer () {
		gameObject.SetActive(true);
		popupAnimation();
	}

	public void popupAnimation()
	{
		AnimationUtil.PopupScaleIn(mSprite_Img.gameObject,null);
		mSprite_Img.SetActive(true);
	}

	public override void EndLayer () {
		base.EndLayer();
		UnityEngine.Object.Destroy(gameObject);
	}

	public void onClose()
	{
		// Ignores taps after the first, while the scale-out is running.
		if(isActionClose)
			return;

		isActionClose = true;
		Base.refresh();
		AnimationUtil.PopupScaleOut(mSprite_Img.gameObject, ()=>EndLayer());
		Base.Instance.SoundPlayBgmSE ("SE","se_button");
	}

	public void onClickDayCheck()
	{
		onClose();
	}

}
