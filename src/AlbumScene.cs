/*
 * Builds the episode list for the album and sends the chosen episode to AlbumEndingScene. Start
 * reads the per-episode update flags from XML, then createEP makes one button per episode. Only
 * episodes that are already open get a click handler. onClickEpsode checks the update flag, then
 * the download state, and only then pushes AlbumEndingScene with "EPISODE_KEY".
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumScene : BCScene
{
	public GameObject mListPanel;
	public GameObject mPrefab_EP;
	private List<GameObject> mListBtnEP;
	public GameObject mListEPGrid;
	public List<EpisodeSceneData> mListEpisodeCheck;
	/// <summary>
	/// Set on a tap and cleared 2 s after a push, or at once when the tap stops early.
	/// </summary>
	private bool isActionBtn = false;
	private string mUpdateCheck = string.Empty;
	
	void OnEnable(){
		Base.Instance.UI_Top.SetActive(true);
	}
	
	void Start()
	{
		Base.Instance.SoundPlayBgmSE("BGM", "2_ShootAhead");
		
		try{
			mListEpisodeCheck = new List<EpisodeSceneData>();
			// If Read throws a UnityException, the error is logged and the list keeps the empty
			// instance made above.
			mListEpisodeCheck = XmlParser.Read<EpisodeSceneData>("Xml/EpisodeScene/EpisodeSceneData_1", false, false);
		}
		catch(UnityException e){
			Debug.Log("mListEpisodeCheck error :  "+e.ToString());
		}
		
		createEP ();
	}
	
	void Update()
	{
	}

	void createEP ()
	{
		mListBtnEP = new List<GameObject> ();
		for (int i = 0; i < Integers.EPISODE_CNT; i++) {
			GameObject mListOne = UnityEngine.Object.Instantiate (mPrefab_EP);
			mListOne.transform.parent = mListEPGrid.transform;
			mListOne.transform.localScale = new Vector3 (1, 1, 1);
			// onClickEpsode reads this name back with Substring(3), so the "EP_" prefix must stay.
			mListOne.name = string.Format ("EP_{0}", i);
			string epNumber = string.Format ("EPISODE {0}", i+1);
			mListOne.transform.FindChild ("bg").FindChild ("Label").GetComponent<UILabel> ().text = epNumber;
			
			// Locked episodes get no handler, so tapping them does nothing.
			if(UserInfoManager.instance().getSaveOpenEpisode(i)){
				mListOne.transform.FindChild("bg").GetComponent<UIButton>().onClick.Add(eventDelegateTemplate(mListOne.transform.FindChild("bg").gameObject,"onClickEpsode"));
				mListOne.transform.FindChild("bg").FindChild("Lock").gameObject.SetActive(false);
			}
			else{
				mListOne.transform.FindChild("bg").FindChild("Lock").gameObject.SetActive(true);
			}
			mListBtnEP.Add (mListOne);
		}
	}

	public void onClickEpsode (GameObject button)
	{
		// The handler is attached to the "bg" child, so the episode name comes from its parent.
		string matchName = button.transform.parent.name;
		Debug.Log ("btn name : " + matchName);

		if (isActionBtn) {
			return;
		}
		isActionBtn = true;

		// "EP_4" gives 4. The same index reads mListEpisodeCheck, so the XML needs one entry per
		// episode in order.
		int episode_index = int.Parse (matchName.Substring (3));

		mUpdateCheck = mListEpisodeCheck[episode_index].ep_aos_update;

		if(mUpdateCheck.Contains("update")){
			Debug.Log("not update episode "+episode_index+" "+mUpdateCheck);
			isActionBtn = false;
			
			return;
		}
		
		// If an open episode is not yet downloaded, the download popup opens with false and the
		// album is not entered.
		if(!UserInfoManager.instance().getSaveDownload(episode_index) && UserInfoManager.instance().getSaveOpenEpisode(episode_index)){
			Base.Instance.openPopup_Download(episode_index, false);
			isActionBtn = false;
			
			return;
		}

		Base.Instance.openPopup_Download(episode_index,true);

		Dictionary<string,object> data = new Dictionary<string, object> ();
		data.Add ("EPISODE_KEY", episode_index);

		BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_PUSH, "AlbumScene", "AlbumEndingScene", data);
		// The guard is released 2 s after the push.
		Invoke ("_isActionBtn", 2.0f);
		
		Debug.Log("save episode "+episode_index);
		
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}
	
	void _isActionBtn ()
	{
		isActionBtn = false;
		Debug.Log ("isActionBtn Invoke : " + isActionBtn);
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
		EventDelegate result = new EventDelegate (this.gameObject.GetComponent<AlbumScene> (), eventName);
		
		EventDelegate.Parameter parameter = new EventDelegate.Parameter ();
		parameter.obj = objectParam;
		parameter.expectedType = typeof(GameObject);
		
		result.parameters [0] = parameter;
		
		return result;
	}
}
