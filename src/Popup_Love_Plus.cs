/*
 * Shows how much affection a character gained after an episode and animates a progress bar up to
 * the stored value. startProgress must fill the fields before the scale-in from StartLayer
 * completes, because its callback starts ProgressValue with them. ProgressValue restarts itself
 * every 0.02 s, adding 0.01 each time until it reaches the stored love divided by 100. It then
 * waits 4 s and calls Popup_Next on the in-game scene. Purchased items 2 and 3 add a bonus to both
 * the bar and the shown percentage.
 */
using UnityEngine;
using System.Collections;

public class Popup_Love_Plus : BCLayer {

	public UI2DSprite Popup_BgSprite;
	public UI2DSprite Popup_In_Bg;

	public UILabel mLabel_Love_Crr;
	public UILabel mLabel_Love_Plus;

	public UIProgressBar mProgress;

	private int mPlusLove = -1;
	private int mCrrLove = -1;
	private int mEpisode = -1;
	private int mChIndex = -1;

	private float mPlusLove_ = 0;
	private float mCrrLove_ = 0;

	/// <summary>
	/// Bonus fraction from purchases, added on top of the bar value at every step.
	/// </summary>
	private float mMyCharming = 0f;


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


	public void startProgress(int ep, int ch_index, int crrLove, int plusLove)
	{
		Base.Instance.SoundPlayBgmSE ("BGM","7_EpisodeClear");
		mProgress.GetComponent<UIProgressBar>().value = 0f; 
		mChIndex = ch_index;
		mEpisode	 = ep;
		mCrrLove = UserInfoManager.instance().getSaveLovePoint(ep, ch_index);
		mPlusLove = plusLove;
		mPlusLove_ = plusLove * 0.01f;

		string[] m_chList = new string[]{"윤보빈", "박다흰", "강하솔"};

		int m_charming = UserInfoManager.instance().getSaveCharming();
		int bonus = 0;
		if(UserInfoManager.instance().getSaveBuyCloser(2))
		{
			mMyCharming = 0.1f;
			bonus = 10;
		}
		if(UserInfoManager.instance().getSaveBuyCloser(3))
		{
			mMyCharming = 0.2f;
			bonus = 20;
		}
		// Owning both items replaces the single-item bonus with 0.3 and 30.
		if(UserInfoManager.instance().getSaveBuyCloser(2) == true
			&& UserInfoManager.instance().getSaveBuyCloser(3)== true)
		{
			mMyCharming = 0.3f;
			bonus = 30;
		}

		// For example, a stored 85 with both items gives 115, which is shown as 100.
		int result  = UserInfoManager.instance().getSaveLovePoint(ep, ch_index) + bonus;
		// ch_index selects from the three names, so it must be 0, 1 or 2.
		mLabel_Love_Plus.text = string.Format("{0}의 [FFFACEFF]호감도 {1}%[-] 상승", m_chList[ch_index], plusLove);

		if(result >= 100)
			result = 100;
		mLabel_Love_Crr.text = string.Format("호감도 {0}%", result);
		backKeyEnable = false;
		Debug.Log("epsode : " + mEpisode + "  mCrrLove : " + mCrrLove + "  mPlusLove : " + mPlusLove);
	}

	public override void EndLayer () {
		base.EndLayer();
		UnityEngine.Object.Destroy(gameObject);
	}

	public void popupAnimation()
	{
		AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, ()=>startProgressValue());
	}
	public void startProgressValue()
	{
		StartCoroutine(ProgressValue(mEpisode, mChIndex,mCrrLove,mPlusLove));
	}


	void onClose ()
	{
		EndLayer ();
	}


	public IEnumerator ProgressValue(int ep, int ch_index, int crrLove, int plusLove)
	{
		yield return new WaitForSeconds (0.01f);
		float totalLove = 0f;

		// A stored value of 50 gives a target of 0.5, reached after about 50 steps of 0.01.
		totalLove = mCrrLove / 100f;


		if(mCrrLove_ >= totalLove)
		{
			// At 100 or more the bar is pinned at 1 and the bonus is not added.
			if(totalLove >= 1)
			{
				mProgress.GetComponent<UIProgressBar>().value = 1f;
			}else
				mProgress.GetComponent<UIProgressBar>().value = (totalLove + mMyCharming);

			yield return new WaitForSeconds (4f);
			onFinish();
		}else
		{
			mCrrLove_ += 0.01f;
			mProgress.GetComponent<UIProgressBar>().value = (mCrrLove_ + mMyCharming);
		
			yield return new WaitForSeconds(0.02f);
			// Each step starts a new coroutine and lets the current one end, instead of looping.
			StartCoroutine(ProgressValue(ep, ch_index, crrLove, plusLove));
		}


	}


	void onFinish()
	{
		BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>().Popup_Next();
	}
		
}
