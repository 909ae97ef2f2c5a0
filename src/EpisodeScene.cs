/*
 * Builds the episode-selection screen. On Start it plays background music, reads episode rows from
 * an XML resource and fills a fixed array of scene buttons with labels, images and lock overlays,
 * based on each episode's saved open and download state and its update flag. Every fixed step it
 * turns the scroll panel's horizontal clip offset into a page index and lights the matching page
 * indicator. A button tap parses the episode index from the button name and checks the update
 * flag, download state and whether the previous episode was cleared. It then opens a download
 * popup and may push an intro or room scene, blocking repeat taps for two seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EpisodeScene : Base {
	#region - // Public Variables
	
	public GameObject Top_UI_EP;
	
	public GameObject Prefab_Btn_EP;
	/// <summary>
	/// Indexed by data row in createEPButton, so it needs at least as many entries as mListEPData;
	/// settingBtn also reads entry 2.
	/// </summary>
	public GameObject[] mButton_EP;
	private List<GameObject> mListBtnEP;
	
	public GameObject Background_In_Bg;
	
	public List<EpisodeSceneData> mListEPData;
	
	public GameObject EP_Selct_CNT_UI;
	/// <summary>
	/// Page indicators; settingBtn addresses entries 0 to 2, so at least three are needed.
	/// </summary>
	public GameObject[] Sprite_Cnt;
	
	public GameObject List;
	
	public UIScrollView mEP_Scrollview;
	public UIGrid Grid;
	
	/// <summary>
	/// Kept across frames, so a zero scroll offset reuses the last computed page (0 at start).
	/// </summary>
	int pageNum = 0;
	#endregion
	
	#region - // Private Variables
	private int mEPIndex = 1;
	private int mLRIndex = 1;
	
	/// <summary>
	/// While true, onClickEpButton ignores taps; InvokeisActionEPBtn clears it two seconds after a
	/// scene push.
	/// </summary>
	private bool isActionEPBtn = false;
	private bool isActionLR = false;
	
	/// <summary>
	/// Holds the ep_aos_update value of the episode last examined; the value "update" marks an
	/// episode that is shown locked and cannot be entered.
	/// </summary>
	private string mUpdateCheck = string.Empty;
	#endregion
	
	#region - // Override Variables
	#endregion
	
	
	
	
	void OnEnable () {
		Base.Instance.UI_Top.SetActive(true);
	}//

	void OnDisable () {
	
	}//

	// Use this for initialization
	void Start () {
		SoundPlayBgmSE("BGM", "2_ShootAhead");
		
		settingData();
	}//
	
	// Update is called once per frame
	void Update () {
		
	}//
	
	void FixedUpdate () {
		setPageNum();
	}

	void setPageNum()
	{
		float dragPos = mEP_Scrollview.transform.GetComponent<UIPanel>().clipOffset.x;
		
		if(dragPos != 0)
		{
			// The integer cast truncates toward zero: an offset of 1100 gives 1100/530 = 2.07, so
			// page 2; 400 gives page 0; -600 gives -1, which matches no indicator, so all are set
			// off.
			pageNum = (int)(dragPos / 530);
			
			// Page 0 sets only the first two indicators, so a third indicator keeps whatever
			// sprite it had.
			if(pageNum == 0)
			{
				Sprite_Cnt[0].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_on");
				Sprite_Cnt[1].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_off");
			}else
			{
				for(int i = 0; i < Sprite_Cnt.Length; i++)
				{
					if(i == pageNum)
					{
						Sprite_Cnt[pageNum].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_on");
					}else
					{
						Sprite_Cnt[i].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_off");
					}
				}
			}
		}else
		{
			for(int i = 0; i < Sprite_Cnt.Length; i++)
			{
				if(i == pageNum)
				{
					Sprite_Cnt[pageNum].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_on");
				}else
				{
					Sprite_Cnt[i].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_off");
				}
			}
		}
	}
	
	#region - // Custom Functions
	public void setTopUI(bool flag) {
		if(flag) {
			Top_UI_EP.SetActive(true);
		}else {
			Top_UI_EP.SetActive(false);
		}
	}
	
	private void settingData() {
		// Only UnityException is caught and logged; any other exception raised while loading or
		// building buttons propagates out of Start.
		try {
			if(mListEPData != null) { mListEPData.Clear(); mListEPData = null; }
			mListEPData = new List<EpisodeSceneData>();
			// The parsed list replaces the empty list created just above.
			mListEPData = XmlParser.Read<EpisodeSceneData>(@"Xml/EpisodeScene/EpisodeSceneData_1", false, false);
		
			createEPButton();
		}catch(UnityException e) { Debug.LogError("EpisodeScene error : " + e.ToString()); }
	}//
	
	private void createEPButton() {
		if(mListBtnEP != null) {
			mListBtnEP.Clear();
			mListBtnEP = null;
		}
		
		mListBtnEP = new List<GameObject>();
		
		Debug.Log("mListEPData.count : " + mListEPData.Count);
		
		// Each data row fills the button at the same index, then chooses its lock overlay, label
		// and image from the saved state.
		for(int i = 0; i < mListEPData.Count; i++) {
			mButton_EP[i].transform.FindChild("Label_EP").GetComponent<UILabel>().text = mListEPData[i].ep_index;
			mButton_EP[i].transform.FindChild("Label_EP_Title").GetComponent<UILabel>().text = mListEPData[i].ep_title;
			
			// 최초 에피소드는 무조껀 오픈.
			if(i == 0 && !UserInfoManager.instance().getSaveOpenEpisode(0)) {
				// The first episode, if never saved as open, is marked open here and shown
				// unlocked with its own image; on later runs it is already open and takes the
				// branch below.
				UserInfoManager.instance().setSaveOpenEpisode(0, true);
				
				mButton_EP[i].transform.GetComponent<BoxCollider2D>().enabled = true;
				mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").gameObject.SetActive(false);
				
				string episodeImg = mListEPData[i].ep_img;
				string mPath = string.Format("Image/Episode/{0}", episodeImg);
				mButton_EP[i].transform.FindChild("Sprite_EP").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(mPath);
			}else {
				mUpdateCheck = mListEPData[i].ep_aos_update;
				
				// Not yet opened: the lock overlay is always shown with the placeholder image, and
				// the lock label is ep_label_update when flagged "update", otherwise ep_label.
				if(!UserInfoManager.instance().getSaveOpenEpisode(i)) {
					
					if(mUpdateCheck.Equals("update")) {
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").gameObject.SetActive(true);
				
						string episodeImg = "";
						string mPath_j = "Image/Episode/p14_img_episode1_x";
						mButton_EP[i].transform.FindChild("Sprite_EP").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(mPath_j);
						
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").FindChild("Label").GetComponent<UILabel>().text = mListEPData[i].ep_label_update;
					}else {
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").gameObject.SetActive(true);
						
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").FindChild("Label").GetComponent<UILabel>().text = mListEPData[i].ep_label;
						
						string episodeImg = mListEPData[i].ep_img;
						string mPath_j = "Image/Episode/p14_img_episode1_x";
						mButton_EP[i].transform.FindChild("Sprite_EP").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(mPath_j);
					}
				}else {
					// Already opened: a flagged episode still shows the lock and placeholder,
					// while an unflagged one hides the lock and loads Image/Episode/{ep_img}.
					if(mUpdateCheck.Equals("update")) {
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").gameObject.SetActive(true);
						
						string episodeImg = "";
						string mPath_j = "Image/Episode/p14_img_episode1_x";
						mButton_EP[i].transform.FindChild("Sprite_EP").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(mPath_j);
						
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").FindChild("Label").GetComponent<UILabel>().text = mListEPData[i].ep_label_update;
					}else {
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").gameObject.SetActive(false);
						
						string episodeImg = mListEPData[i].ep_img;
						string mPath_j = string.Format("Image/Episode/{0}", episodeImg);
						mButton_EP[i].transform.FindChild("Sprite_EP").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(mPath_j);
						
						mButton_EP[i].transform.FindChild("Sprite_Label_Lcok").FindChild("Label").GetComponent<UILabel>().text = mListEPData[i].ep_label;
					}
				}
				
			}
		}
		
		// Only the buttons filled from data stay active.
		for(int i = 0; i < mButton_EP.Length; i++) {
			// With 5 buttons and 3 rows, buttons 3 and 4 are hidden and 0 to 2 shown.
			if(i >= mListEPData.Count) {
				mButton_EP[i].SetActive(false);
			}else {
				mButton_EP[i].SetActive(true);
			}
		}
		
		// Runs after the activation loop, so it can override button 2's active state.
		settingBtn();
	}//
	
	public void settingBtn() {
		int noOpenCnt = 0;
		
		for(int ii = 0; ii < mListEPData.Count; ii++) {
			if(UserInfoManager.instance().getSaveDownload(ii)) {
				noOpenCnt++;
			}
		}
		
		// If episode 1 is downloaded, it shows three indicators 45 units apart (x = -40, 5, 50)
		// and button 2. Otherwise it shows two indicators at -20 and 20 and hides button 2.
		if(UserInfoManager.instance().getSaveDownload(1)) {
			Sprite_Cnt[0].SetActive(true);
			Sprite_Cnt[1].SetActive(true);
			Sprite_Cnt[2].SetActive(true);
			
			mButton_EP[2].SetActive(true);
			
			Sprite_Cnt[0].transform.localPosition = new Vector2(-40, 0);
			Sprite_Cnt[1].transform.localPosition = new Vector2(5, 0);
			Sprite_Cnt[2].transform.localPosition = new Vector2(50, 0);
		}else {
			Sprite_Cnt[0].SetActive(true);
			Sprite_Cnt[1].SetActive(true);
			Sprite_Cnt[2].SetActive(false);
			
			mButton_EP[2].SetActive(false);
			
			Sprite_Cnt[0].transform.localPosition = new Vector2(-20, 0);
			Sprite_Cnt[1].transform.localPosition = new Vector2(20, 0);
		}
	}//
	#endregion
	
	#region - // Event callback
	public void onClickEpButton(GameObject button) {
		if(isActionEPBtn) return;
		
		// Names follow "EP_<n>": Substring(3) drops the three-character prefix, so "EP_2" gives 2.
		// n must be a valid index into mListEPData, and a non-numeric tail makes int.Parse throw.
		int mKey = int.Parse(button.name.Substring(3));
		
		mUpdateCheck = mListEPData[mKey].ep_aos_update;
		
		// A flagged episode returns here before the button sound plays.
		if(mUpdateCheck.Equals("update")) {
			Debug.LogError("not update");
			return;
		}
		
		// "EP_02" parses to 2 but does not equal "EP_2", so nothing opens, though the sound still
		// plays.
		if(button.name.Equals("EP_"+mKey)) {
			
			Debug.Log(button.name + "// download : " + UserInfoManager.instance().getSaveDownload(mKey));
			// Not downloaded: episode 0, or an episode whose predecessor is cleared, gets the
			// download popup with false, and the second case returns before the sound. Otherwise
			// only the sound plays.
			if(!UserInfoManager.instance().getSaveDownload(mKey)) {
				if(mKey == 0) {
					Base.Instance.openPopup_Download(mKey, false);
				}else if(UserInfoManager.instance().getSaveClearEpisode(mKey-1)) {
					Base.Instance.openPopup_Download(mKey, false);
					return;
				}
			}else {
				
				Base.Instance.openPopup_Download(mKey, true);
				
				// EP1
				if(mKey == 0) {
					// Both branches block repeat taps until the reset runs.
					if(!UserInfoManager.instance().getSaveIntro(0)) {
						// Intro not yet seen: it pushes IngameScene with INDEX_INFO "Intro_<key>";
						// otherwise the else branch pushes RoomScene with EPISODE_KEY. Both save
						// the episode index.
						Dictionary<string, object> tDic = new Dictionary<string, object>();
						isActionEPBtn = true;
						
						// 애니메이션 재생되는 시간 후에 다음씬으로 넘어갑니다.
						Invoke("InvokeisActionEPBtn", 2.0f);
						
						tDic.Add("INDEX_INFO", "Intro_" + mKey);
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", tDic);
						
						UserInfoManager.instance().setSaveEpisodeIndex(mKey);
						
					}else {
						isActionEPBtn = true;
						
						// 애니메이션 재생되는 시간 후에 다음씬으로 넘어갑니다.
						Invoke("InvokeisActionEPBtn", 2.0f);
						
						Dictionary<string, object> tDic = new Dictionary<string, object>();
						tDic.Add("EPISODE_KEY", mKey);
						
						UserInfoManager.instance().setSaveEpisodeIndex(mKey);
						
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "RoomScene", tDic);
					}
					
				}else {
					// Later episodes need the previous one cleared. This return happens after the
					// popup has already opened and skips the sound.
					if(!UserInfoManager.instance().getSaveClearEpisode(mKey-1)) {
						Debug.Log("이전에피소드 클리어 안함");
						return;
					}
					
					if(!UserInfoManager.instance().getSaveIntro(mKey)) {
						Dictionary<string, object> tDic = new Dictionary<string, object>();
						isActionEPBtn = true;
						
						// 애니메이션 재생되는 시간 후에 다음씬으로 넘어갑니다.
						Invoke("InvokeisActionEPBtn", 2.0f);
						
						tDic.Add("INDEX_INFO", "Intro_" + mKey);
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", tDic);
						
						UserInfoManager.instance().setSaveEpisodeIndex(mKey);
						
					}else {
						isActionEPBtn = true;
						
						// 애니메이션 재생되는 시간 후에 다음씬으로 넘어갑니다.
						Invoke("InvokeisActionEPBtn", 2.0f);
						
						Dictionary<string, object> tDic = new Dictionary<string, object>();
						tDic.Add("EPISODE_KEY", mKey);
						
						UserInfoManager.instance().setSaveEpisodeIndex(mKey);
						
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "RoomScene", tDic);
					}
				}
			}
		}
		
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}
	
	/// <summary>
	/// Called by name through Invoke two seconds after a scene push to accept taps again.
	/// </summary>
	void InvokeisActionEPBtn() {
		isActionEPBtn = false;
	}
	
	public void onClickLeftRight(GameObject button) {
		
	}
	
	/// <summary>
	/// Clears the left/right action flag.
	/// </summary>
	void InvokeisActionRL () {
		isActionLR = false;
	}// InvokeisActionRL
	
	#region -
	/// <summary>
	/// Adds a TweenPosition if the object has none, then replays it from the start. It moves from
	/// (crr_x, crr_y) to (mov_x, mov_y) over 0.6 seconds.
	/// </summary>
	private void setTweenPosition(GameObject gui, float crr_x, float crr_y, float mov_x, float mov_y) {
		if(gui.GetComponent<TweenPosition>() == null) {
			gui.AddComponent<TweenPosition>();
			gui.GetComponent<TweenPosition>().enabled = true;
		}
		
		gui.GetComponent<TweenPosition>().ResetToBeginning();
		gui.GetComponent<TweenPosition>().from = new Vector3(crr_x, crr_y, 0);
		gui.GetComponent<TweenPosition>().to = new Vector3(mov_x, mov_y, 0);
		gui.GetComponent<TweenPosition>().duration = 0.6f;
		gui.GetComponent<TweenPosition>().PlayForward();
	}
	
	private void setEpCountUI() {
		// Walks i from 1 to Count-2 and lights indicator i-1 when i equals mLRIndex; with 4 rows,
		// i is 1 and 2, so indicators 0 and 1 are set.
		for(int i = 1; i < mListEPData.Count -1; i++) {
			if(i == mLRIndex) {
				Sprite_Cnt[i-1].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_on");
			}else {
				Sprite_Cnt[i-1].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Episode/p14_page_number_off");
			}
		}
	}
	#endregion
	
	/**
	 * - 객체(EpisodeSceneGrid, EpisodeSceneController)를 전달하여 호출할 함수를 정의합니다.
	 * 
	 * @param GameObject
	 *   objectParam : 전달 객체
	 * @param string
	 *   eventName : 이벤트
	 * 
	 * @return EventDelegate
	 */
	public EventDelegate eventDelegateTemplate(GameObject objectParam, string eventName) {
		// Targets the method named eventName on this component and replaces its first parameter
		// entry with objectParam, typed as GameObject. The named method is expected to take that
		// object.
		EventDelegate eventD = new EventDelegate(this.gameObject.GetComponent<EpisodeScene>(), eventName);
		EventDelegate.Parameter param = new EventDelegate.Parameter();
		param.obj = objectParam;
		param.expectedType = typeof(GameObject);
		eventD.parameters[0] = param;
		return eventD;
	}
	#endregion
	
	#region - // Override Functions	
	/// <summary>
	/// Back handling is left entirely to Base.
	/// </summary>
	public override void BackPressed () {
		base.BackPressed();
	}
	#endregion
}
