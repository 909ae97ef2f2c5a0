/*
 * Handles the popup shown when a special date or special potion event in the room scene is given
 * up or retried. settingTry must run first so that mEP and mStory point at the current story,
 * because they start at -1. StartLayer finds both special panels on the current RoomScene and adds
 * two fade callbacks on Base. EndLayer removes those callbacks before destroying the popup. The
 * close button saves progress and starts a fade, and the callbacks then reset the room state and
 * end this layer.
 */
using UnityEngine;

public class Popup_Room_DateTry : BCLayer
{
	public UI2DSprite Popup_BgSprite;
	public UI2DSprite Popup_In_Bg;
	public UILabel mPopup_Ment;
	public GameObject Panel_SpecailDate;
	public GameObject Panel_SpecailPotion;
	private int mEP = -1;
	private int mStory = -1;

	public delegate void onPopupBoxOK();
	public onPopupBoxOK delegateOK { get; set; }

	public delegate void onPopupBoxCancel();
	public onPopupBoxCancel delegateCancel { get; set; }
	
	void OnEnable(){
	
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void settingTry(int ep, int story){
		mEP = ep;
		mStory = story;
	}
	
	public override void StartLayer (string text)
	{
		Panel_SpecailDate = BCSceneManager.Instance.CurrentScene().scene.GetComponent<RoomScene>().Panel_SpecailDate.gameObject;
		Panel_SpecailPotion = BCSceneManager.Instance.CurrentScene().scene.GetComponent<RoomScene>().Panel_SpecialPotion.gameObject;
		
		mPopup_Ment.text = text;
		
		AnimationUtil.PopupScaleIn (Popup_In_Bg.gameObject, null);

		// These handlers stay subscribed until EndLayer removes them, so they must be paired with
		// it.
		Base.Instance.mFadeInOutCallback += SpecailGiveupNext;
		Base.Instance.mFadeInOutCallback_Two += CallbackEndLayer;
	}
	
	public override void EndLayer ()
	{
		base.EndLayer ();
		Base.Instance.mFadeInOutCallback -= SpecailGiveupNext;
		Base.Instance.mFadeInOutCallback_Two -= CallbackEndLayer;
		
		Destroy (gameObject);
	}
	
	public void popupAnimation(string text){
		mPopup_Ment.text = text;
		
		gameObject.SetActive(true);
	}
	
	public void onCancel(){
		this.EndLayer ();
	}
	
	/// <summary>
	/// "Button_Close" marks the story as done and moves the saved index to the next story if that
	/// one is unsaved, then starts the fade. "Button_Try" opens the gem popup and closes this
	/// popup.
	/// </summary>
	public void onClickCloseTry(GameObject button){
		if(button.name.Equals("Button_Close")){
			MonoSingleton<Store>.Instance.onClickBackRoom();

			UserInfoManager.instance().setSaveStory(mEP, mStory, true);
			// Moves the index forward only when story mStory+1 is not saved yet.
			if(!UserInfoManager.instance().getSaveStory(mEP, mStory+1)){
				UserInfoManager.instance().setSaveStoryIndex(mEP, mStory+1);
			}

			StartCoroutine(Base.Instance.FadeInOutCoroutine_Two(0.5f, 1f, 1f, 0.1f));
		}
		
		if(button.name.Equals("Button_Try")){
			Base.Instance.openPopup_GemNEvent(0);

			onCancel();
		}
		
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}
	
	void SpecailGiveupNext(){
		// A non-zero event flag means a special panel is active. Each visible panel is hidden, the
		// story index is restored from the save, and the day and love UI are refreshed before both
		// flags are cleared.
		if(Base.mSpecailEventCheck != 0){
			if(Panel_SpecailDate.activeSelf){
				MonoSingleton<Room>.Instance.mStory_Index = UserInfoManager.instance().getSaveStoryIndex(mEP);
				
				Panel_SpecailDate.SetActive(false); // 데이트 포기
				MonoSingleton<Room>.Instance.settingDayUI();
				StartCoroutine(MonoSingleton<Room>.Instance.loveUICorutinue());
				
				Base.mSpecailDate = 0;
			}
			
			if(Panel_SpecailPotion.activeSelf){
				MonoSingleton<Room>.Instance.mStory_Index = UserInfoManager.instance().getSaveStoryIndex(mEP);
				Panel_SpecailPotion.SetActive(false); // 이벤트 포기-
				MonoSingleton<Room>.Instance.settingDayUI();
				StartCoroutine(MonoSingleton<Room>.Instance.loveUICorutinue());
				
				Base.mSepcailPotion = 0;
			}
			
			Base.mSpecailEventCheck = 0;
		} 
		else{
			// With no event flag, story 4 hides the date panel and moves to 5, and story 6 hides
			// the potion panel and moves to 7. Any other index changes nothing.
			if(MonoSingleton<Room>.Instance.mStory_Index == 4){
				Debug.Log("SpecailGiveupNext : " +  MonoSingleton<Room>.Instance.mStory_Index );
				Panel_SpecailDate.SetActive(false); // 데이트 포기
				
				MonoSingleton<Room>.Instance.mStory_Index = 5;
				MonoSingleton<Room>.Instance.settingDayUI();
			}
			else if(MonoSingleton<Room>.Instance.mStory_Index == 6){
				Debug.Log("SpecailGiveupNext : " +  MonoSingleton<Room>.Instance.mStory_Index );
				Panel_SpecailPotion.SetActive(false); // 이벤트 포기-
				
				MonoSingleton<Room>.Instance.mStory_Index = 7;
				MonoSingleton<Room>.Instance.settingDayUI();
			}
		}
	}
	
	void CallbackEndLayer(){
		this.EndLayer ();
	}
}
