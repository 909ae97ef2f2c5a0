/*
 * Shows the album page for one episode, with one tab per character (indices 0 to 2), up to three
 * illustration slots and one ending slot per tab. StartWithData must run before Start: it reads
 * the episode index from "EPISODE_KEY", which AlbumScene passes when it pushes this scene. Start
 * waits one frame, sets the title and builds tab 0 through settingUI. Each toggle tap moves
 * mCh_Index and rebuilds the tab through settingUI. An illustration tap opens a popup, and the
 * ending button opens IngameScene in replay mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlbumEndingScene : Base
{
	/// <summary>
	/// Indexed by character index 0 to 2, in the same order as toggleIndex and settingCharacter.
	/// </summary>
	public GameObject[] Object_Ch_UI;
	public GameObject[] Button_Ch;
	public GameObject[] mSprite_Ch;
	
	/// <summary>
	/// Replaced with a fresh array of four on every settingUI call, so values set in the Inspector
	/// are not kept.
	/// </summary>
	public GameObject[] Button_Illust;
	public UILabel Label_Album_Title;
	public UILabel Label_Title;
	
	private int mEp_Index = 0;
	private int mCh_Index = 0;
	private int mIllust_Index = 0;
	/// <summary>
	/// Blocks repeated illustration taps. It is cleared by ActionBtn 0.5 s after a popup opens, or
	/// at once when the slot is locked.
	/// </summary>
	private bool isActionIllBtn = false;
	
	Dictionary<string, object> mEPIndex = new Dictionary<string, object> ();
	
	void OnEnable(){
		Base.Instance.UI_Top.SetActive(true);
	}
	
	public override void StartWithData (Dictionary<string, object> datas)
	{
		mEPIndex = datas;

		Debug.Log ("datas : " + mEPIndex["EPISODE_KEY"]);
		
		// The value may be boxed as an int or as a string, because ToString followed by int.Parse
		// accepts both.
		mEp_Index = int.Parse(mEPIndex["EPISODE_KEY"].ToString());
		Debug.Log ("앨범씬 : " + mEp_Index);
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		Base.Instance.SoundPlayBgmSE("BGM", "2_ShootAhead");
		yield return new WaitForEndOfFrame();
		
		// mEp_Index is zero-based, so episode 0 is shown as 1.
		Label_Title.text = string.Format("EPSODE {0}", mEp_Index + 1);
		
		settingUI (Object_Ch_UI[mCh_Index]);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void settingUI (GameObject obj)
	{
		// Handlers are added again every time this runs, so after switching tabs one child object
		// can hold several listeners; isActionIllBtn keeps one tap to one action. The ending button
		// has no such guard, so its handler goes through EventDelegate.Add, which skips a copy.
		Button_Illust = new GameObject[4];
		// Each tab object must have children "Illust_0" to "Illust_3", each holding
		// "Btn_Illust_n". If a child is missing, FindChild returns null and the setup stops with
		// an exception.
		for (int i = 0; i < 4; i++) {
			Button_Illust [i] = obj.transform.FindChild ("Illust_" + i).gameObject;
			Button_Illust [i].transform.FindChild ("Btn_Illust_" + i).GetComponent<UIButton> ().onClick.Add (eventDelegateTemplate (Button_Illust [i].transform.FindChild ("Btn_Illust_" + i).gameObject, "onClickIllust"));
			if (i == 3) {
				GameObject ending = Button_Illust [i].transform.FindChild ("Btn_Illust_3").FindChild ("Btn_Ending").gameObject;
				EventDelegate.Add (ending.GetComponent<UIButton> ().onClick, eventDelegateTemplate (ending, "onClickReadEndig"));
			}
		}
		
		// Only slots 0 to 2 consult the table. Slot 3, the ending slot, is always shown.
		for (int j = 0; j < 3; j++) {
			// If ILLUST_CHECH[1,2,0] is 0, slot 0 of character 2 in episode 1 is hidden.
			if(Integers.ILLUST_CHECH[mEp_Index,mCh_Index,j] == 0){
				Button_Illust [j].gameObject.SetActive(false);
			}
			else{
				Button_Illust [j].gameObject.SetActive(true);
				
				// For ep 1, ch 2, slot 0 this gives "illust_ep_1_2_0", the same key onClickIllust
				// builds, so both formats must stay identical.
				string illust_Index = string.Format ("illust_ep_{0}_{1}_{2}", mEp_Index, mCh_Index, j);
				if (UserInfoManager.instance ().getSaveIllust (illust_Index)) {
					Button_Illust [j].transform.FindChild ("Lock").gameObject.SetActive (false);
				} else {
					Button_Illust [j].transform.FindChild ("Lock").gameObject.SetActive (true);
				}
				
				string photo_Name = string.Format ("photo_{0}_{1}_{2}", mEp_Index, mCh_Index, j);
				
				Sprite sprite = Singleton<AssetBundleManager>.Instance.getObject(photo_Name, typeof(Sprite)) as Sprite;
				Button_Illust [j].transform.FindChild ("Btn_Illust_" + j).FindChild ("Img").GetComponent<UI2DSprite> ().sprite2D = sprite;
			}
		}
		
		// The ending lock is decided by the ending save for this episode and character, not by an
		// illustration key.
		if (UserInfoManager.instance ().getSaveEnding (mEp_Index, mCh_Index)) {
			Debug.Log("이응이응? name : "+Button_Illust[3].name+"  ep : "+mEp_Index+"  ch : "+mCh_Index+" : "+UserInfoManager.instance().getSaveEnding(mEp_Index, mCh_Index));
			Button_Illust [3].transform.FindChild ("Lock").gameObject.SetActive (false);
		} else {
			Debug.Log("노노? name : "+Button_Illust[3].name+"  ep : "+mEp_Index+"  ch : "+mCh_Index+" : "+UserInfoManager.instance().getSaveEnding(mEp_Index, mCh_Index));
			Button_Illust [3].transform.FindChild ("Lock").gameObject.SetActive (true);
		}
		
		// The ending image uses the same photo naming as the other slots, with slot number 3.
		string ending_Sprite = string.Format ("photo_{0}_{1}_{2}", mEp_Index, mCh_Index, 3);
		Sprite spr = Singleton<AssetBundleManager>.Instance.getObject (ending_Sprite, typeof(Sprite)) as Sprite;
		
		Button_Illust [3].transform.FindChild ("Btn_Illust_3").FindChild ("Img").GetComponent<UI2DSprite> ().sprite2D = spr;
	}
	
	/// <summary>
	/// Any name not listed maps to 0.
	/// </summary>
	int toggleIndex(string btnName){
		if(btnName.Equals("Toggle_Bobin"))
			return 0;
		
		if(btnName.Equals("Toggle_Dahin"))
			return 1;
		
		if(btnName.Equals("Toggle_Hasol"))
			return 2;
		
		return 0;
	}
	
	public void onClickTopToggle(GameObject button){
		
		Debug.Log(button.name);
		int check = toggleIndex(button.name);
		// Tapping the tab that is already shown does nothing, not even the button sound.
		if(mCh_Index == check){
			return;
		}
		
		// An unknown name maps to 0. When another tab is shown, it passes the check above, matches
		// no branch and only plays the sound.
		if(button.name.Equals("Toggle_Bobin")){
			mCh_Index = 0;
			settingUI(Object_Ch_UI[mCh_Index]);
			settingCharacter(mCh_Index);
		}
		
		if(button.name.Equals("Toggle_Dahin")){
			mCh_Index = 1;
			settingUI(Object_Ch_UI[mCh_Index]);
			settingCharacter(mCh_Index);
		}
		
		if(button.name.Equals("Toggle_Hasol")){
			mCh_Index = 2;
			settingUI(Object_Ch_UI[mCh_Index]);
			settingCharacter(mCh_Index);
		}

		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}
	
	/// <summary>
	/// ch indexes both chName and mSprite_Ch, so it must be 0 to 2. Resetting the tween before
	/// PlayForward restarts the fade on each switch.
	/// </summary>
	void settingCharacter(int ch){
		string[] chName = {"p18_g1_01", "p18_g1_02", "p18_g1_03"};
		string path = string.Format("Image/Chracter/{0}", chName[ch]);
		
		Debug.Log("path : "+path);
		mSprite_Ch[ch].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(path);
		mSprite_Ch[ch].GetComponent<TweenAlpha>().enabled = true;
		mSprite_Ch[ch].GetComponent<TweenAlpha>().ResetToBeginning();
		mSprite_Ch[ch].GetComponent<TweenAlpha>().PlayForward();
	}
	
	public void onClickIllust(GameObject button){
		if (isActionIllBtn) {
			return;
		}
		isActionIllBtn = true;

		// "Btn_Illust_" has 11 characters, so "Btn_Illust_3" gives 3.
		int index = int.Parse (button.name.Substring (11));
		
		// Slot 3 is unlocked by the ending save and opens the "Album_Illust" popup. The other
		// slots check their illustration key and open "Album_MiniCut".
		if (index == 3) {
			if(UserInfoManager.instance().getSaveEnding(mEp_Index,mCh_Index)){
				string illust_Index = string.Format("illust_ep_{0}_{1}_{2}", mEp_Index, mCh_Index, index);
				
				Base.Instance.openPopup_Illust ("Album_Illust", illust_Index);
				
				Debug.Log("save Ending");
			}
			else{
				Debug.Log("not save Ending");
				isActionIllBtn = false;
				return;
			}
		}
		else if (button.name.Equals ("Btn_Illust_" + index)) {
			string illust_Index = string.Format("illust_ep_{0}_{1}_{2}", mEp_Index, mCh_Index, index);
			if(UserInfoManager.instance().getSaveIllust(illust_Index)){
				Base.Instance.openPopup_Illust ("Album_MiniCut", illust_Index);
				Debug.Log("save Illust");
			}
			else{
				Debug.Log("not save Illust");
				isActionIllBtn = false;
				return;
			}
		}
		
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
		// The guard stays set for 0.5 s after a popup opens.
		Invoke ("ActionBtn", 0.5f);
	}

	void ActionBtn(){
		isActionIllBtn = false;
	}

	/// <summary>
	/// Pushes IngameScene with, for example, "Replay_Ending_1_2" for episode 1, character 2. Only a
	/// saved ending gets this far and plays the sound.
	/// </summary>
	public void onClickReadEndig(GameObject button){
		if (UserInfoManager.instance ().getSaveEnding (mEp_Index, mCh_Index)) {
			Debug.Log("save Ending");
			
			Dictionary<string,object> ending_index = new Dictionary<string, object> ();
			ending_index.Add ("INDEX_INFO", string.Format("Replay_Ending_{0}_{1}", mEp_Index, mCh_Index ));
			
			BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_PUSHFORADD, "IngameScene", ending_index);
		} else {
			Debug.Log("not save Ending");
			return;
		}
		
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}

	//닫기
	public void onClickBack ()
	{
		BackPressed ();
	}
	
	public override void BackPressed ()
	{
		base.BackPressed ();
	}
	
	//event delegate helper
	public EventDelegate eventDelegateTemplate(GameObject objectParam, string eventName)
	{
		// Binds the named method on this component. That method must take one GameObject, and
		// objectParam fills that parameter.
		EventDelegate result = new EventDelegate (this.gameObject.GetComponent<AlbumEndingScene> (), eventName);
		
		EventDelegate.Parameter parameter = new EventDelegate.Parameter ();
		parameter.obj = objectParam;
		parameter.expectedType = typeof(GameObject);
		
		result.parameters [0] = parameter;
		
		return result;
	}
}
