/*
 * Shows an unlocked illustration or mini-cut image in a popup, records it as saved, and offers
 * Twitter sharing for gems and saving the image to the device. settingIllustMinicut must run
 * before any share, because it parses the episode, chapter and number from the image name, and the
 * share code later uses them to load a "share_sns_" image. StartLayer fades the popup in, then
 * StartPopupIllust keeps OK blocked for three seconds through isActionImg. Twitter events
 * subscribed in OnEnable drive the share. An unauthenticated post first asks for login,
 * OnTwitterAuth then posts, and OnTwitterPost pays through SNSReward, which also refreshes the
 * button badges.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using System;

public class Popup_Illust_MiniCut : BCLayer
{
	/// <summary>
	/// Set only by a successful auth callback; while false, TwitterSendImage asks for login instead
	/// of posting.
	/// </summary>
	private bool IsTwitterAuthenticated = false;

	public GameObject Popup_Bg;
	public GameObject mSprite_Img;
	public GameObject Object_Share;

	public GameObject mBtn_Facebook;
	public GameObject mBtn_Twitter;

	/// <summary>
	/// While true, onClickOK ignores taps. settingIllustMinicut and onClose set it, and
	/// InvokeIllust clears it three seconds after the fade-in.
	/// </summary>
	private bool isActionImg = false;
	private bool mTwitter = false;
	/// <summary>
	/// Set by shareReward when no Facebook share is recorded for this image; SNSReward pays the
	/// Facebook gems only while this is true.
	/// </summary>
	private bool mFacebook = false;

	private string mImgName = String.Empty;
	private string mImg_Type = String.Empty;

	public GameObject mCaptureCamera;
	public screenShot screenShot_;
	public float mCameraSize;

	private Sprite mTempCaptureImg;
	/// <summary>
	/// Filled from underscore-separated parts 2 to 4 of the image name; for "a_b_1_2_3" they become
	/// 1, 2 and 3, which gives "share_sns_1_2_3".
	/// </summary>
	private int mType_Ep = 0;
	private int mType_Ch = 0;
	private int mType_No = 0;

	void OnEnable()
	{
		// Twitter callbacks
		SPTwitter.Instance.OnTwitterInitedAction += OnTwitterInit;
		SPTwitter.Instance.OnAuthCompleteAction += OnTwitterAuth;
		SPTwitter.Instance.OnPostingCompleteAction += OnTwitterPost;
	}

	/// <summary>
	/// EndLayer destroys this object, which runs OnDisable, so the Twitter singleton's events stop
	/// reaching it.
	/// </summary>
	void OnDisable()
	{
		// Twitter callbacks
		SPTwitter.Instance.OnTwitterInitedAction 	-= OnTwitterInit;
		SPTwitter.Instance.OnAuthCompleteAction 	-= OnTwitterAuth;
		SPTwitter.Instance.OnPostingCompleteAction 	-= OnTwitterPost;
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Escape only logs while backKeyEnable is false; no other back handling is done here.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(backKeyEnable == false)
			{
				Debug.Log("backKeyEnable : " + backKeyEnable);
				return;
			}
		}
	}

	/// <summary>
	/// The name needs at least five underscore-separated parts, with parts 2 to 4 as integers;
	/// otherwise indexing or int.Parse throws after the image is already marked saved.
	/// </summary>
	public void settingIllustMinicut(string type, string imgName)
	{
		UserInfoManager.instance().setSaveIllust(imgName,true);
		mImg_Type = type;
		mImgName = imgName;
		string[] nameParts = mImgName.Split('_');
		mType_Ep = int.Parse(nameParts[2]);
		mType_Ch = int.Parse(nameParts[3]);
		mType_No = int.Parse(nameParts[4]);
	
		Debug.Log("imgName : " + imgName + " 세이브 뭐냐 Twitter: " + UserInfoManager.instance().getSaveIllustShare("Twitter", mImgName) + " // Twitter_Illust : " + UserInfoManager.instance().getSaveIllustShare("Twitter_Illust", mImgName));
		Sprite m_img = Singleton<AssetBundleManager>.Instance.getObject(mImgName, typeof(Sprite)) as Sprite;
		mSprite_Img.GetComponent<UIButton>().normalSprite2D = m_img;

		// Both illustration types are stretched to 720x1280. Mini-cut types, and any unknown type,
		// keep their native pixel size and are raised 20 units.
		if(type.Equals("Album_Illust"))
		{
			mSprite_Img.GetComponent<UI2DSprite>().width = 720;
			mSprite_Img.GetComponent<UI2DSprite>().height = 1280;
		}else if(type.Equals("Album_MiniCut"))
		{
			mSprite_Img.GetComponent<UI2DSprite>().MakePixelPerfect();
			mSprite_Img.GetComponent<UI2DSprite>().transform.localPosition = new Vector3(0, 20, 0);
		}else if(type.Equals("Illust"))
		{
			mSprite_Img.GetComponent<UI2DSprite>().width = 720;
			mSprite_Img.GetComponent<UI2DSprite>().height = 1280;
		}else
		{
			mSprite_Img.GetComponent<UI2DSprite>().MakePixelPerfect();
			mSprite_Img.GetComponent<UI2DSprite>().transform.localPosition = new Vector3(0, 20, 0);
		}

		isActionImg = true;
		backKeyEnable = false;
		Debug.Log("일러스트 이름 : " + imgName);

		// Sets the gem badges and the Twitter label from the share flags saved for this image.
		invisibleButton();
	}

	private void InvokeIllust()
	{
		isActionImg = false;
	}

	public override void StartLayer () {
		base.StartLayer();
		backKeyEnable = false;
		// Twitter is initialised as the popup opens so it is ready before any share tap.
		Base.Instance.TwitterInit();
		gameObject.SetActive(true);
		popupAnimation();
	}

	public void popupAnimation()
	{
		AnimationUtil.PopupAlphaIn(Popup_Bg.gameObject, delegate {
			StartPopupIllust();
		},2f);
		mSprite_Img.SetActive(true);
	}

	public override void EndLayer () {
		base.EndLayer();
		UnityEngine.Object.Destroy(gameObject);
	}

	void onClose()
	{
		isActionImg = true;

		// Album views close directly. Every other type calls the in-game scene's Popup_Next before
		// closing.
		if(mImg_Type.Contains("Album_"))
		{
				
			AnimationUtil.PopupAlphaOut(Popup_Bg.gameObject, ()=>EndLayer(), 1f);
		}else
		{
			AnimationUtil.PopupAlphaOut(Popup_Bg.gameObject, ()=>EndPopupIllust(), 1f);
		}
	}

	void EndPopupIllust()
	{
		BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>().Popup_Next();
		EndLayer();
	}

	public void onClickOK()
	{

		if(isActionImg)
			return;

		onClose();
			
	}

	public void onClickEvent(GameObject button)
	{
		// Routes by button name. Facebook only flags the reward and posts nothing here. An image
		// already shared on Twitter gets a toast, and the early return skips the button sound.
		if(button.name.Equals("Facebook"))
		{
			shareReward(button.name);
			Debug.Log("Share Fadebook");
		}
			
		if(button.name.Equals("Twitter"))
		{
			Debug.Log("Share Twitter");
			if(UserInfoManager.instance().getSaveIllustShare("Twitter_Illust", mImgName)){
				Base.Instance.showToast("이미 트위터 공유에 참여하였습니다!");
				return;
			}
			else{
				StartCoroutine(InvisibleShare());
			}
		}

		if(button.name.Equals("Capter"))
		{
			Debug.Log("save capter");

			StartCoroutine(InvisibleCapture());
		}
		Base.Instance.SoundPlayBgmSE ("SE", "se_button");
	}
		
	/// <summary>
	/// Maps sprite heights to a scale, for example 800 gives 0.62 and 500 gives 0.39; 1280 and
	/// every other height give 1.
	/// </summary>
	private float imgSize(UI2DSprite sprite)
	{
		if(sprite.height == 500)
			return 0.39f;
		else if(sprite.height == 800)
			return 0.62f;
		else if(sprite.height	 == 1280)
			return 1f;
		else
			return 1f;
	}

	private void invisibleButton()
	{
		if(!UserInfoManager.instance().getSaveIllustShare("Facebook", mImgName))
		{
			mBtn_Facebook.transform.FindChild("Gem").gameObject.SetActive(true);
		}else
		{
			mBtn_Facebook.transform.FindChild("Gem").gameObject.SetActive(false);
		}

		if(!UserInfoManager.instance().getSaveIllustShare("Twitter_Illust", mImgName))
		{
			// Until this image is shared, the badge shows the per-share gem amount.
			mBtn_Twitter.transform.FindChild("Gem").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}",  Integers.SHARE_GEM);
			mBtn_Twitter.transform.FindChild("Gem").gameObject.SetActive(true);
		}else
		{
			mBtn_Twitter.transform.FindChild("Gem").gameObject.SetActive(false);
			mBtn_Twitter.transform.FindChild("Label").GetComponent<UILabel>().text = "트위터\n공유완료";
		}

	}
		
	private void shareReward(string type)
	{
		if(type.Equals("Facebook"))
		{
			if(!UserInfoManager.instance().getSaveIllustShare(type, mImgName))
			{
				mFacebook = true;
			}
		}
		if(type.Equals("Twitter"))
		{

		}
	}
		
	IEnumerator InvisibleShare()
	{
		// The share panel is hidden for 0.1 s and shown again before the post is sent.
		Object_Share.SetActive(false);
		yield return new WaitForSeconds (0.1f);

		string snsName = String.Format("share_sns_{0}_{1}_{2}", mType_Ep, mType_Ch, mType_No);
		Debug.Log("snsName : " + snsName);
		Sprite snsImg = (Sprite)Singleton<AssetBundleManager>.Instance.getObject(snsName, typeof(Sprite));
		Object_Share.SetActive(true);
		string share_ment = string.Format("{0}\n{1}", "뭇남자들이라면 한 번쯤 생각했을 투명인간 되기!\n드디어 기회가 생겼다?! #투명인간김창식 #투명인간 #김창식 #prilero #미연시  " + (System.DateTime.Now.ToString ("HH-mm-ss")), "https://share.example/app");
		TwitterSendImage(share_ment, snsImg);
	}


	IEnumerator InvisibleCapture()
	{
		Object_Share.SetActive(false);
		yield return new WaitForSeconds (0.1f);
	
		try
		{	
			// setSaveCapture returns null only when it catches a UnityException, and in that case
			// nothing is saved.
			if(setSaveCapture(mImgName) != null)
			{
				Debug.Log("save capter");
				// The timestamp suffix gives repeated saves of the same image distinct file names.
				string captureName = string.Format("{0}_{1}", mImgName, System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
				ScreenshotManager.SaveImage(setSaveCapture(mImgName),captureName, "png");
			}
		}
		catch(UnityException e)
		{
			Debug.LogError("InvisibleCapture Error : " + e.ToString());
		}
		Object_Share.SetActive(true);

	}
		
	public Texture2D setSaveCapture(string fileName)
	{
		try
		{
			Sprite m_img = Singleton<AssetBundleManager>.Instance.getObject(fileName, typeof(Sprite)) as Sprite;
			Texture2D tex = m_img.texture;
			return tex;
		}
		catch(UnityException e)
		{
			Debug.LogError("Cpature error : " + e.ToString());
			return null;
		}

	}

	private void StartPopupIllust()
	{
		Base.Instance.SoundPlayBgmSE ("SE", "se_illust");
		// Re-enables the OK button three seconds after the fade-in finishes.
		Invoke ("InvokeIllust", 3);
	}


	private void OnTwitterInit(TWResult res)
	{
		Debug.Log("OnTwitterInit : " + res.IsSucceeded);
	}

	private void OnTwitterAuth(TWResult res)
	{
		Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
		// After login, builds the same message and image as InvisibleShare; because the flag is
		// now set, TwitterSendImage posts instead of asking for login again.
		if(res.IsSucceeded) {
			IsTwitterAuthenticated = true;

			string snsName = String.Format("share_sns_{0}_{1}_{2}", mType_Ep, mType_Ch, mType_No);
			Sprite snsImg = (Sprite)Singleton<AssetBundleManager>.Instance.getObject(snsName, typeof(Sprite));

			string share_ment = string.Format("{0}\n{1}", "뭇남자들이라면 한 번쯤 생각했을 투명인간 되기!\n드디어 기회가 생겼다?! #투명인간김창식 #투명인간 #김창식 #prilero #미연시  " + (System.DateTime.Now.ToString ("HH-mm-ss")), "https://share.example/app");
			TwitterSendImage(share_ment, snsImg);
		}
	}

	private void OnTwitterPost(TWResult res)
	{
		Debug.Log("OnTwitterPost : " + res.IsSucceeded);
		if(res.IsSucceeded) {
			SNSReward();
			Debug.Log ("성공성공성공");
		}
	}

	private void TwitterSendImage(string message, Sprite Image)
	{
		// The first share tap only asks for login, and the post itself goes out from
		// OnTwitterAuth.
		if(!IsTwitterAuthenticated) 
		{
			SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
			Debug.Log("AA");
		} else {
			
			// A copy is posted and destroyed; the sprite's own texture stays with the asset bundle.
			Texture2D tex = UnityEngine.Object.Instantiate(Image.texture);

			Debug.Log ("tex : " + tex + "text.name : " + tex.name);
			tex.Apply ();
			SA_Singleton<SPTwitter>.Instance.Post(message, tex);
			UnityEngine.Object.Destroy(tex);
			Debug.Log("BB");
		}
	}

	/// <summary>
	/// A successful post pays 3 gems for Twitter_Illust once, and 3 for Facebook only when the
	/// Facebook share was chosen (mFacebook).
	/// </summary>
	private void SNSReward()
	{
		if(mFacebook && !UserInfoManager.instance().getSaveIllustShare("Facebook", mImgName))
		{
			UserInfoManager.instance().setAddGem(Integers.SHARE_GEM);
			UserInfoManager.instance().setSaveIllustShare("Facebook", mImgName, true);
			Base.Instance.showToast(string.Format("{0} {1}", Integers.SHARE_GEM, "보석을 획득하였습니다!"));
		}

		if(!UserInfoManager.instance().getSaveIllustShare("Twitter_Illust", mImgName))
		{
			UserInfoManager.instance().setAddGem(Integers.SHARE_GEM);
			UserInfoManager.instance().setSaveIllustShare("Twitter_Illust", mImgName, true);
			Base.Instance.showToast(string.Format("{0} {1}", Integers.SHARE_GEM, "보석을 획득하였습니다!"));
		}
		// The sound, refresh and badge update run after every successful post, even when both
		// share flags were already saved and no gems were given.
		Base.Instance.SoundPlayBgmSE ("SE", "se_gem_add");
		Base.refresh();
		invisibleButton();

	}
}
