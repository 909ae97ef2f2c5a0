/*
 * Asks the player to write a review. After the scale-in and a 0.3 s wait, a Spine character loops
 * "face1_w", and OnComplete then switches it to "face6" and shows the talk box and review button.
 * The first tap opens the review page. When the app resumes, OnApplicationPause saves the review
 * flag and turns the button into a confirm button, and the next tap closes the popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using System;
using Spine;

public class Popup_Review : BCLayer {

	public GameObject Popup_Bg;
	public GameObject mSprite_Img;
	public SkeletonAnimation mSpine;
	public GameObject TalkBox;
	public UILabel mTalkbox_Label;

	public GameObject mBtnYes;
	public GameObject mBtn_Review;

	private bool isActionReview = false;
	private bool isActionReviewOK = false;

	public override void StartLayer () {
		backKeyEnable = false;
		mBtnYes.transform.FindChild("Label").GetComponent<UILabel>().text = "리뷰쓰러가기>>";
		gameObject.SetActive(true);
		popupAnimation();
	}

	void OnComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		
		// Switches only when the "face1_w" track reports a loopCount of 2. The back key stays
		// disabled until then.
		if(state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2)
		{
			mSpine.state.ClearTracks();
			mSpine.state.SetAnimation(0,  "face6", true);
			TalkBox.SetActive(true);
			mBtn_Review.SetActive(true);
			backKeyEnable = true;
		}
	}

	public void popupAnimation()
	{
		AnimationUtil.PopupScaleIn(mSprite_Img.gameObject, ()=>moveSpine());
	}

	private void moveSpine()
	{
		StartCoroutine(moveSpine2());
	}

	IEnumerator moveSpine2()
	{
		yield return new WaitForSeconds (0.3f);
		mSpine.gameObject.SetActive(true);

		// Subscribed once per popup, just before the looping animation starts.
		mSpine.state.Complete += OnComplete;
		mSpine.state.SetAnimation(0,  "face1_w", true);
	}

	public override void EndLayer () {
		base.EndLayer();
		isActionReview = false;
		UnityEngine.Object.Destroy(gameObject);
	}


	// Use this for initialization
	void Start () {
	}

	void Update () {
	}

	public void onClickReview()
	{
		// The button's label text doubles as the popup state; its first text opens the page at
		// most once per popup.
		if(mBtnYes.transform.FindChild("Label").GetComponent<UILabel>().text.Equals("리뷰쓰러가기>>")){
			if(isActionReview)
				return;

			Application.OpenURL("https://share.example/app");
			isActionReview = true;
		}

		// The confirm step also needs isActionReviewOK, which only OnApplicationPause sets.
		if(mBtnYes.transform.FindChild("Label").GetComponent<UILabel>().text.Equals("확인") && isActionReviewOK)
		{
			UserInfoManager.instance().setSaveReview();
			EndLayer();
		}
		Base.Instance.SoundPlayBgmSE ("SE","se_button");
	}

	void close()
	{

		EndLayer ();
	}

	public void onClickClose()
	{
		close();
	}

	void  OnApplicationPause ( bool   pause  ){
		// Any resume counts, whether or not the review page was opened from here.
		if (!pause){    
			Base.Instance.SoundPlayBgmSE ("SE", "se_gem_add");
			UserInfoManager.instance().setSaveReview();
			isActionReviewOK = true;
			mBtnYes.transform.FindChild("Label").GetComponent<UILabel>().text = "확인";
			mTalkbox_Label.text = "잘했어\n앞으로도 그렇게\n계속 하도록\n\n";
		}
	} 
}
