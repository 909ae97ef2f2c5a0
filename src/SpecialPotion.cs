/*
 * Runs a per-episode special potion screen: settingPotion loads the episode's XML script, then
 * either plays a scripted conversation or goes straight to the buy panel or the bought-potion
 * panel, depending on saved flags. The conversation advances one xmlData row per tap.
 * onClickTalkWidget hides the current box, onNextCallback moves mPotionIndex unless an animation
 * lock is set, and loadPotionData hands the row to potionLayout, which places Spine characters and
 * fills a box through createTalkBox. A STORY_END row saves the talk-seen flag and shows the
 * purchase state. settingPotion subscribes two Base fade callbacks, and onClickStory and
 * CallbackEndLayer unsubscribe them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using jsonspace;

public class SpecialPotion : MonoSingleton<SpecialPotion>
{
	/// <summary>
	/// Cursor into mListPotion, starting at 1, so row 0 of a script is never dispatched. Only
	/// onNextCallback and the skip loop in loadPotionData move it, and settingPotion does not reset
	/// it.
	/// </summary>
	int mPotionIndex = 1;

	public GameObject Potion_Before;
	public UILabel mLabel_Before_Price;
	public GameObject Potion_After;
	/// <summary>
	/// settingAfterPotionUI turns these on one per call, in order 0, 1, 2, driven by
	/// nextPotionIndex.
	/// </summary>
	public GameObject[] Obj_Potion;

	public GameObject Charecter_L;
	public GameObject Character_C;
	public GameObject Character_R;

	public GameObject mTalkBox_L_M;
	public GameObject mTalkBox_L_T;
	public GameObject mTalkBox_C_T;
	public GameObject mTalkBox_C_M;
	public GameObject mTalkBox_R_M;

	public UILabel mLabel_Price;

	public GameObject mTalk_Widget;
	
	string mBgm = string.Empty;

	List<xmlData> mListPotion;

	List<xmlStroeData> mListDataPotion;

	/// <summary>
	/// The first character name placed in each slot is stored here and never cleared in this class.
	/// A non-empty value keeps that slot from being hidden on later rows that leave the slot empty.
	/// </summary>
	string mCharacter_L = string.Empty;
	string mCharacter_C = string.Empty;
	string mCharacter_R = string.Empty;

	/// <summary>
	/// The box that onClickTalkWidget hides on the next tap. mTempName and mTempTalkType decide
	/// whether createTalkBox replays the box's entrance tween.
	/// </summary>
	GameObject mTempTalkBox;
	string mTempName = string.Empty;
	string mTempTalkType = string.Empty;

	/// <summary>
	/// Zero-based episode copied from RoomScene.crrEpisode. File paths and display names add 1, so
	/// episode 0 reads Xml/Store/Specail_Potion/Specail_Potion_1.
	/// </summary>
	int mEP; 

	public SkeletonAnimation mSpine_Ch_L;
	public SkeletonAnimation mSpine_Ch_C;
	public SkeletonAnimation mSpine_Ch_R;
	/// <summary>
	/// While isActionSpine is true, onNextCallback ignores taps. OnCompleteCh clears it together
	/// with mTempCh.
	/// </summary>
	public SkeletonAnimation mTempCh;
	bool isActionSpine = false;

	public GameObject Panel_SpecialPotion;

	/// <summary>
	/// Spine raises Complete at the end of every loop of a looping animation. When track 0's entry
	/// prints as "face1_w" and its loopCount reaches 2, the character switches to a single play of
	/// "face1" and the tap lock is released. The mTempCh null check makes the switch happen once
	/// even if the handler is subscribed more than once.
	/// </summary>
	void OnCompleteCh(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (state.GetCurrent(trackIndex).ToString().Equals("face1_w"))
		{
			if(loopCount == 2)
			{
				if(mTempCh != null)
				{
					mTempCh.state.ClearTracks();
					mTempCh.state.SetAnimation(0, "face1", false);

					mTempCh = null;
					isActionSpine = false;
				}
			}			
		}		
	}

	/// <summary>
	/// Entry point for the screen. It subscribes the fade callbacks, shows the object and price
	/// label, and reloads the episode script. If the talk was already seen it skips the
	/// conversation, slides the centre character in and shows the buy or bought panel. Otherwise it
	/// starts dispatching rows from the current mPotionIndex.
	/// </summary>
	public void settingPotion()
	{
		Base.Instance.mFadeInOutCallback += SpecailGiveupNext;
		Base.Instance.mFadeInOutCallback_Two += CallbackEndLayer;

		Base.RoomSceneStoreCheck = false;

		gameObject.SetActive (true);

		mLabel_Price.text = Integers.Price_Potion.ToString ();

		if(mListPotion != null)
		{
			mListPotion.Clear();
			mListPotion = null;
		}

		mListPotion = new List<xmlData>();

		mEP = RoomScene._instance.crrEpisode;
		string P_item_file = string.Format("Xml/Store/Specail_Potion/Specail_Potion_{0}", mEP + 1);

		Debug.Log(P_item_file);
		mListPotion = XmlParser.Read<xmlData>(P_item_file,false);
						
		// Talk already seen: the centre character enters from x = -436.2 to 0 while looping
		// "face1_w". OnCompleteCh then settles it on "face1".
		if(UserInfoManager.instance().getSavePotionTalk(mEP))
		{
			// The spine child's own TweenPosition is destroyed so that only the container's tween
			// moves the character. Unity's Destroy takes effect at the end of the frame.
			Destroy(mSpine_Ch_C.GetComponent<TweenPosition>());

			Character_C.SetActive(true);
			mSpine_Ch_C.transform.localPosition = new Vector2(0, -540);

			Character_C.GetComponent<TweenPosition> ().enabled = true;
			Character_C.GetComponent<TweenPosition>().ResetToBeginning();

			Character_C.GetComponent<TweenPosition> ().from = new Vector3 (-436.2f, -60.04f, -1.53f);
			Character_C.GetComponent<TweenPosition> ().to = new Vector3 (0, -60.04f, -1.53f);
			Character_C.GetComponent<TweenPosition> ().PlayForward ();

			// Changing skeletonDataAsset or initialSkinName has no visible effect until
			// Initialize(true) rebuilds the skeleton, which is also why state is used only after
			// it.
			mSpine_Ch_C.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/b1_changshick_SkeletonData");
			mSpine_Ch_C.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
			mSpine_Ch_C.Initialize(true);

			mSpine_Ch_C.state.Complete += OnCompleteCh;
			mSpine_Ch_C.state.SetAnimation(0, "face1_w", true);
			mTempCh = mSpine_Ch_C;

			// Already bought: the talk widget is hidden and the next potion object is revealed.
			if(UserInfoManager.instance().getSavePotion(mEP))
			{
				mTalk_Widget.SetActive(false);

				Potion_After.SetActive(true);
				settingAfterPotionUI();
			}
			else
			{
				Potion_Before.SetActive(true);
			}
		}
		else
		{
			loadPotionData();
		}
	}

	/// <summary>
	/// Waits one second on the coroutine clock, then dispatches the row at the cursor.
	/// </summary>
	IEnumerator PotionDataCouroutine()
	{
		yield return new WaitForSeconds(1f);

		loadPotionData();
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	
	}

	/// <summary>
	/// Dispatches the row at mPotionIndex. Only TALK and STORY_END rows do anything; any other type
	/// leaves the screen unchanged.
	/// </summary>
	void loadPotionData()
	{
		// When the talk is marked seen, the cursor is pushed forward to the first STORY_END row.
		// The loop has no bound, so the script must contain such a row at or after the cursor, or
		// the List indexer throws ArgumentOutOfRangeException.
		if(UserInfoManager.instance().getSavePotionTalk(mEP))
		{
			while(mListPotion[mPotionIndex].type != Integers.XML_TYPE_STORY_END)
			{
				mPotionIndex++;	
			}
		}

		switch(mListPotion[mPotionIndex].type)
		{
			case Integers.XML_TYPE_TALK :
			{
				potionLayout (mListPotion[mPotionIndex]);
			}
			break;
						
			case Integers.XML_TYPE_STORY_END :
			{
				// Saving this flag is what makes later settingPotion calls skip the conversation.
				UserInfoManager.instance().setSavePotionTalk(mEP, true);

				Charecter_L.SetActive(false);
				Character_R.SetActive(false);

				mTalkBox_C_M.SetActive(false);
				mTalkBox_C_T.SetActive(false);
				mTalkBox_L_M.SetActive(false);
				mTalkBox_R_M.SetActive(false);

				mTalk_Widget.SetActive(false);

				if(!UserInfoManager.instance().getSavePotion(mEP))
				{
					Potion_Before.SetActive(true);

					// Concatenating with an empty string turns the integer price into label text.
					mLabel_Before_Price.text = string.Empty + Integers.Price_Potion;

					Potion_After.SetActive(false);
				}
				else
				{
					// Same centre-character entrance as in settingPotion, shown here once the
					// conversation ends on an already bought potion.
					Destroy(mSpine_Ch_C.GetComponent<TweenPosition>());

					Character_C.SetActive(true);
					mSpine_Ch_C.transform.localPosition = new Vector2(0, -540);
					
					Character_C.GetComponent<TweenPosition> ().enabled = true;
					Character_C.GetComponent<TweenPosition>().ResetToBeginning();
					
					Character_C.GetComponent<TweenPosition> ().from = new Vector3 (-436.2f, -60.04f, -1.53f);
					Character_C.GetComponent<TweenPosition> ().to = new Vector3 (0, -60.04f, -1.53f);
					Character_C.GetComponent<TweenPosition> ().PlayForward ();

					mSpine_Ch_C.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/b1_changshick_SkeletonData");
					mSpine_Ch_C.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
					mSpine_Ch_C.Initialize(true);
					
					mSpine_Ch_C.state.Complete += OnCompleteCh;
					mSpine_Ch_C.state.SetAnimation(0, "face1_w", true);
					mTempCh = mSpine_Ch_C;

					Potion_After.SetActive(true);
					settingAfterPotionUI();
				}

			}
			break;
		}
	}	

	/// <summary>
	/// Lays out one TALK row. talk_type "M" uses the three middle boxes and "T" uses the left and
	/// centre top boxes, each first hiding the other set. Each slot's character is then shown, kept
	/// or hidden, and the row's animation and action values may lock taps.
	/// </summary>
	void potionLayout(xmlData data)
	{
		if(!data.background.Equals(string.Empty))
		{

		}

		//BGM
		if(!data.bgm.Equals(string.Empty))
		{

		}

		//SE
		if(!data.se.Equals(string.Empty))
		{

		}		
				
		

		//말풍선이랑 캐릭터 이동효과
		if(!data.talk_type.Equals(string.Empty))
		{
			if(data.talk_type.Equals("M"))
			{
				mTalkBox_C_T.SetActive(false);

				// Both branches fill the same box. The only difference is that the first name seen
				// for the slot is recorded.
				if(!data.character_L.Equals(string.Empty))
				{
					if(mCharacter_L.Equals(string.Empty))
					{
			  			mCharacter_L = data.character_L;

						createTalkBox(data, data.talk_type, mTalkBox_L_M);
					}
					else
					{
						createTalkBox(data, data.talk_type, mTalkBox_L_M);			
					}
				}
				
				if(!data.character_C.Equals(string.Empty))
				{
					if(mCharacter_C.Equals(string.Empty))
					{
			    		mCharacter_C = data.character_C;
						
						createTalkBox(data, data.talk_type, mTalkBox_C_M);
					}
					else
					{
						createTalkBox(data, data.talk_type, mTalkBox_C_M);			
					}						
				}
				
				if(!data.character_R.Equals(string.Empty))
				{
					if(mCharacter_R.Equals(string.Empty))
					{
			  			mCharacter_R = data.character_R;
						// 대화창 만들기 
						createTalkBox(data, data.talk_type, mTalkBox_R_M);
					}
					else
					{
						createTalkBox(data, data.talk_type, mTalkBox_R_M);			
					}						
				}
			}
			else if(data.talk_type.Equals("T"))
			{
				// The "T" layout has no right-hand box, so character_R gets no text on these rows.
				mTalkBox_L_M.SetActive(false);
				mTalkBox_C_M.SetActive(false);
				mTalkBox_R_M.SetActive(false);

				if(!data.character_L.Equals(string.Empty))
				{
					if(mCharacter_L.Equals(string.Empty))
					{
			  			mCharacter_L = data.character_L;
						
						createTalkBox(data, data.talk_type, mTalkBox_L_T);
					}
					else
					{
						// 대화창 만들기 
						createTalkBox(data, data.talk_type, mTalkBox_L_T);			
					}
				}
				

				if(!data.character_C.Equals(string.Empty))
				{
					if(mCharacter_C.Equals(string.Empty))
					{
			  			mCharacter_C = data.character_C;

						// 대화창 만들기 
						createTalkBox(data, data.talk_type, mTalkBox_C_T);	
					}
					else
					{
						createTalkBox(data, data.talk_type, mTalkBox_C_T);			
					}						
				}
			}

			// A slot is hidden only if no earlier row and not this row named a character for it. A
			// slot named earlier but empty now keeps its previous skeleton and face.
			if(mCharacter_L.Equals(string.Empty) && data.character_L.Equals(string.Empty))
			{
				Charecter_L.SetActive(false);
			}
			else
			{
				if(!data.character_L.Equals(string.Empty))
				{
					Charecter_L.SetActive(true);
					
					string face = data.character_L_face;
					// A character value of abc loads Spine/abc_SkeletonData from Resources.
					string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_L);
					mSpine_Ch_L.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);

					// The skin is chosen from the speaker's name, not from the slot's character. A
					// speaker name matching this substring gets the saved hero skin and every
					// other speaker gets "look1".
					if(data.name.Contains("창식"))
					{
						mSpine_Ch_L.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
					}
					else
					{
						mSpine_Ch_L.initialSkinName = "look1";
					}
					

					mSpine_Ch_L.Initialize(true);
					
					mSpine_Ch_L.state.SetAnimation(0, face, false);
				}
			}

			if(mCharacter_C.Equals(string.Empty) && data.character_C.Equals(string.Empty))
			{
				Character_C.SetActive(false);
			}
			else
			{			
				if(!data.character_C.Equals(string.Empty))
				{
					Character_C.SetActive(true);
					string face = data.character_C_face;
					string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_C);
					mSpine_Ch_C.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);
					
					if(data.name.Contains("창식"))
					{
						mSpine_Ch_C.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
					}
					else
					{
						mSpine_Ch_C.initialSkinName = "look1";
					}
					
					mSpine_Ch_C.Initialize(true);
					
					mSpine_Ch_C.state.SetAnimation(0, face, false);
				}
			}

			
			if(mCharacter_R.Equals(string.Empty) && data.character_R.Equals(string.Empty))
			{
				Character_R.SetActive(false);
			}
			else
			{
				if(!data.character_R.Equals(string.Empty))
				{
					Character_R.SetActive(true);
				
					string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_R);
					mSpine_Ch_R.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);
					// The right slot always uses the "look1" skin, whoever speaks.
					mSpine_Ch_R.initialSkinName = "look1";

					mSpine_Ch_R.Initialize(true);

					string face = data.character_R_face;
								
					mSpine_Ch_R.state.SetAnimation(0, face, false);

					// This character gets a ping-pong bob between y -380 and -360. The tween is
					// added only if none exists, so it keeps running on later rows. Every other
					// right-slot character is snapped back to the local origin.
					if(data.character_R.Contains("g4_magicgirl"))
					{
						if(mSpine_Ch_R.GetComponent<TweenPosition>() == null)
						{
							mSpine_Ch_R.gameObject.AddComponent<TweenPosition>();				
							mSpine_Ch_R.GetComponent<TweenPosition>().enabled = true;
							mSpine_Ch_R.GetComponent<TweenPosition>().from = new Vector3(0,-380f,0);
							mSpine_Ch_R.GetComponent<TweenPosition>().to = new Vector3(0,-360f,0);
							mSpine_Ch_R.GetComponent<TweenPosition>().style = UITweener.Style.PingPong;
							mSpine_Ch_R.GetComponent<TweenPosition>().PlayForward();							
						}						
					}
					else
					{						
						mSpine_Ch_R.transform.localPosition = new Vector3(0,0,0);
					}					
				}				
			}

			//애니메이션 바이
			if(!data.animation.Equals(string.Empty))
			{
				isActionAnimation = true;
				if(data.animation.Equals("FadeIn"))
				{
				}

				if(data.animation.Equals("FadeOut"))
				{		
				}

				if(data.animation.Equals("Kakao_Off"))
				{				

				}
			}

			//액션!!!
			if(!data.action.Equals(string.Empty))
			{			
				// Holds taps through isActionSpine until OnCompleteCh has seen "face1_w" loop
				// twice. It reuses whatever skeleton asset the centre slot already has.
				if(data.action.Equals("Center_In"))
				{
					isActionSpine = true;
					Character_C.SetActive(true);

					mSpine_Ch_C.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
					mSpine_Ch_C.Initialize(true);

					mSpine_Ch_C.state.Complete += OnCompleteCh;
					mSpine_Ch_C.state.SetAnimation(0, "face1_w", true);

					mTempCh = mSpine_Ch_C;
				}

				// Shows the left and right slots around an empty centre and moves the left
				// container to x = -200.
				if(data.action.Equals("Center_False"))
				{
					Charecter_L.SetActive(true);
					Character_C.SetActive(false);
					Character_R.SetActive(true);

					if(!data.character_L.Equals(string.Empty))
					{
						Charecter_L.transform.localPosition = new Vector3(-200, -60.4f, 0);

						string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_L);
						mSpine_Ch_L.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);
					}
					
					if(!data.character_R.Equals(string.Empty))
					{
						string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_R);
						mSpine_Ch_R.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);
					}
				}

				// Enables the right slot's scale tween and holds taps for one second. Invoke finds
				// the method by its name string, so renaming InvokeIsActionAnimation would leave
				// the lock set.
				if(data.action.Equals("TwinkleOn"))
				{
					Debug.Log("TwinkleOn");
					isActionAnimation = true;
					Character_R.SetActive(true);
					Character_R.GetComponent<TweenScale>().enabled = true;

					Invoke("InvokeIsActionAnimation", 1f);
				}

				if(data.action.Equals("TwinkleOff"))
				{
				}		

				// Shows only the centre slot, with its scale and position tweens, and holds taps
				// for one second through the same Invoke.
				if(data.action.Equals("Witch_Talk"))
				{
					Charecter_L.SetActive(false);

					Character_C.SetActive(true);

					Character_R.SetActive(false);

					isActionAnimation = true;
					
					Character_C.GetComponent<TweenScale>().enabled = true;
					
					Invoke("InvokeIsActionAnimation", 1f);

					Character_C.transform.localPosition = new Vector3(-10, -60f, 0);
					
					string face = data.character_C_face;
					
					string characterPath = string.Format("Spine/{0}_SkeletonData", data.character_C);
					
					mSpine_Ch_C.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(characterPath);
					
					mSpine_Ch_C.GetComponent<TweenPosition>().enabled = true;
				}
			}
		}
	}


	void InvokeIsActionAnimation()
	{
		isActionAnimation = false;
	}

	bool isActionAnimation = false;

	/// <summary>
	/// Advances the script by one row unless a tween lock (isActionAnimation) or a Spine lock
	/// (isActionSpine) is held. A blocked tap does not move the cursor, so the same row stays
	/// shown.
	/// </summary>
	void onNextCallback()
	{
		if(isActionAnimation)
		{
			return;
		}

		if(isActionSpine)
		{
			return;
		}
		
		mPotionIndex++;
		
		loadPotionData();
	}

	public void onClickTalkWidget()
	{
		if(mTempTalkBox != null)
		{
			mTempTalkBox.SetActive(false);
			
			mTempTalkBox = null;
		}
		
		onNextCallback();
	}
	
	/// <summary>
	/// Fills and shows one talk box. The speaker name gives a position index into
	/// Integers.CHARACTER_TALK_M_POSITION_INDEX, used for both layouts, and a short code for the
	/// sprite paths. For example, a name mapping to "Chang" and position 0 loads
	/// Image/TalkBox/N_Chang for the name and M_Chang or T_Chang for the box.
	/// </summary>
	void createTalkBox(xmlData data, string talk_type, GameObject talkbox)
	{
		talkbox.SetActive(true);

		int position = changePosition(data.name);

		string name = changeName(data.name);

		string boxPath = string.Empty;


		talkbox.transform.localPosition = Integers.CHARACTER_TALK_M_POSITION_INDEX[position];
		
		string namePath = string.Format("Image/TalkBox/N_{0}",name);

		if(talk_type.Equals("M"))
		{			
			boxPath = string.Format("Image/TalkBox/M_{0}",name);
		}
		else
		{
			boxPath = string.Format("Image/TalkBox/T_{0}",name);			
		}
		
		talkbox.transform.FindChild("Box").GetComponent<UIButton>().normalSprite2D = Resources.Load<Sprite> (boxPath);
		
		string tempMessage = string.Empty;

		// The second-to-last row shows message when the potion is bought and message_false
		// otherwise. In a 10-row script that is index 8.
		if(mPotionIndex == mListPotion.Count - 2)
		{
			if(UserInfoManager.instance().getSavePotion(mEP))
			{
				tempMessage = data.message;
			}
			else
			{
				tempMessage = data.message_false;				
			}
		}
		else
		{
			tempMessage = data.message;
		}

		// The length test uses message, not the chosen text. A message of 10 characters or fewer
		// gets 20 trailing spaces appended.
		if(data.message.Length <= 10)
		{
			string padding = new string(' ', 20);

			tempMessage = string.Format("{0}{1}", tempMessage, padding);
		}

		talkbox.transform.FindChild("Box").FindChild("Name").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite> (namePath);
		
		// A new speaker, or the same speaker switching talk type, replays the entrance: the box
		// rises 20 units to its slot position while its alpha tween restarts. The same speaker
		// with the same type is only repositioned.
		if(!mTempName.Equals(data.name))
		{
			mTempName = data.name;
			mTempTalkType = data.talk_type;

			float tempX = talkbox.transform.localPosition.x;
			float tempY = talkbox.transform.localPosition.y;
			float tempZ = talkbox.transform.localPosition.z;
						
			talkbox.GetComponent<TweenPosition>().enabled = true;
			talkbox.GetComponent<TweenPosition>().ResetToBeginning();
			
			talkbox.GetComponent<TweenPosition>().from = new Vector3(tempX, tempY - 20, tempZ);
			talkbox.GetComponent<TweenPosition>().to = new Vector3(tempX, tempY, tempZ);
			
			talkbox.GetComponent<TweenPosition>().PlayForward();

			talkbox.GetComponent<TweenAlpha>().enabled = true;
			talkbox.GetComponent<TweenAlpha>().ResetToBeginning();
			
			talkbox.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			if(mTempTalkType.Equals(data.talk_type))
			{
				talkbox.transform.localPosition = Integers.CHARACTER_TALK_M_POSITION_INDEX[position];
			}
			else
			{
				mTempTalkType = data.talk_type;
				talkbox.transform.localPosition = Integers.CHARACTER_TALK_M_POSITION_INDEX[position];
				
				float tempX = talkbox.transform.localPosition.x;
				float tempY = talkbox.transform.localPosition.y;
				float tempZ = talkbox.transform.localPosition.z;
				
				talkbox.GetComponent<TweenPosition>().enabled = true;
				talkbox.GetComponent<TweenPosition>().ResetToBeginning();
				
				talkbox.GetComponent<TweenPosition>().from = new Vector3(tempX, tempY - 20, tempZ);
				talkbox.GetComponent<TweenPosition>().to = new Vector3(tempX, tempY, tempZ);
				
				talkbox.GetComponent<TweenPosition>().PlayForward();
				
				talkbox.GetComponent<TweenAlpha>().enabled = true;
				talkbox.GetComponent<TweenAlpha>().ResetToBeginning();
				
				talkbox.GetComponent<TweenAlpha>().PlayForward();
			}
		}	
		
		talkbox.transform.FindChild("Label_Box").GetComponent<UILabel>().text = tempMessage;

		// A row with an empty message still sets up the box but hides it. It is still recorded as
		// mTempTalkBox.
		if(data.message.Equals(string.Empty))
		{
			talkbox.SetActive(false);						
		}
		
		mTempTalkBox = talkbox;
	}
	
	/// <summary>
	/// Maps a speaker name to a sprite code by substring. The first match in this order wins, and
	/// any unmatched name gives "Other".
	/// </summary>
	string changeName(string name)
	{
		if(name.Contains("보빈"))
		{
			return "Bo";
		}
		else if(name.Contains("창식"))
		{
			return "Chang";
		}
		else if(name.Contains("다흰"))
		{
			return "Da";
		}
		else if(name.Contains("경식"))
		{
			return "Gyeong";
		}
		else if(name.Contains("하솔"))
		{
			return "Ha";
		}
		else if(name.Contains("꼬마마녀"))
		{
			return "Witch";
		}
		else
		{
			return "Other";
		}
	}
	
	/// <summary>
	/// Maps a speaker name to a box position from 0 to 5, so the position array needs at least six
	/// entries. Unmatched names share position 0 with the first case.
	/// </summary>
	int changePosition(string name)
	{
		if(name.Contains("창식"))
		{
			return 0;
		}
		else if(name.Contains("보빈"))
		{
			return 1;
		}
		else if(name.Contains("다흰"))
		{
			return 2;
		}
		else if(name.Contains("하솔"))
		{
			return 3;
		}
		else if(name.Contains("꼬마마녀"))
		{
			return 4;
		}
		else if(name.Contains("경식"))
		{
			return 5;
		}
		else
		{
			return 0;
		}		
	}

	void setCharacterUI(GameObject ch, string face)
	{
		
	}

	/// <summary>
	/// Reads the general potion store XML and takes its first row's image and price for the popup.
	/// That price is independent of the Integers.Price_Potion shown on the labels.
	/// </summary>
	public void onClickBuy()
	{
		Base.Instance.SoundPlayBgmSE("SE", "se_button");

		mListDataPotion = new List<xmlStroeData>();
		mListDataPotion = XmlParser.Read<xmlStroeData> ("Xml/Store/Potion",false);

		string name = string.Format("에피소드 {0} 투명물약", mEP + 1);
		string potion_img = mListDataPotion[0].potion_img;
		int price = mListDataPotion[0].price;

		Base.Instance.openPopup_BuySpecaiPotion(string.Empty, mEP, name, potion_img, price);
	}

	/// <summary>
	/// Counts settingAfterPotionUI calls. From the fourth call on it still increments, but no
	/// further potion object is shown.
	/// </summary>
	int nextPotionIndex=0;

	public void settingAfterPotionUI()
	{
		Potion_Before.SetActive(false);				
		Potion_After.SetActive(true);			
		
		if(nextPotionIndex == 0)
		{
			Obj_Potion[0].SetActive(true);
		}
		else if(nextPotionIndex == 1)
		{
			Obj_Potion[1].SetActive(true);
		}
		else if(nextPotionIndex == 2)
		{
			Obj_Potion[2].SetActive(true);
		}
				
		nextPotionIndex++;
	}

	/// <summary>
	/// Works out the character from the button's great-grandparent name: Substring(7) drops the
	/// first seven characters, so a name like Potion_2 gives "2" and ch_index 1. int.Parse throws
	/// if the rest is not an integer. The scene receives "{episode}_6_{ch_index}", for example
	/// 0_6_1, and the fade callbacks are removed before leaving.
	/// </summary>
	public void onClickStory(GameObject button)
	{
		Base.Instance.SoundPlayBgmSE("SE", "se_drink");

		string name = button.transform.parent.parent.parent.name.Substring(7);

		int ch_index = int.Parse(name) - 1;

		Dictionary<string, object> pushData = new Dictionary<string, object>();
		
		// A selectDay of -1 is replaced with 6. The index string uses a literal 6 either way.
		if(RoomScene._instance.selectDay == -1)
		{
			RoomScene._instance.selectDay = 6;
		}

		Debug.Log("SpecialDate RoomScene._instance.selectDay : " + RoomScene._instance.selectDay + "  ch_index : " + ch_index);

		pushData.Add ("INDEX_INFO", string.Format ("{0}_{1}_{2}", RoomScene._instance.crrEpisode, 6, ch_index));
		
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "IngameScene", pushData);

		Base.Instance.mFadeInOutCallback -= SpecailGiveupNext;
		Base.Instance.mFadeInOutCallback_Two -= CallbackEndLayer;
	}

	public void onClickBeforeGiveup()
	{
		Base.Instance.SoundPlayBgmSE("SE", "se_button");

		Base.Instance.openPopup_SpecailTry(RoomScene._instance.crrEpisode, RoomScene._instance.selectDay);
	}

	/// <summary>
	/// The story save for (mEP, 6) is written, and the story index set to 7, only the first time.
	/// Base's second fade coroutine is then run on this component.
	/// </summary>
	public void onClickGiveup()
	{
		if(!UserInfoManager.instance().getSaveStory(mEP, 6))
		{
			UserInfoManager.instance().setSaveStory(mEP, 6, true);
			UserInfoManager.instance().setSaveStoryIndex(mEP, 7);
		}
		
		StartCoroutine(Base.Instance.FadeInOutCoroutine_Two (0.5f, 1.0f, 1.0f, 0.1f));
	}

	/// <summary>
	/// Caches the RoomScene's potion panel so CallbackEndLayer can hide it. A non-zero
	/// special-event flag restores Room's story index from the save and clears both Base flags;
	/// otherwise an index of 6 moves on to 7. In both cases the store returns to the room.
	/// </summary>
	void SpecailGiveupNext()
	{
		Panel_SpecialPotion = BCSceneManager.Instance.CurrentScene().scene.GetComponent<RoomScene>().Panel_SpecialPotion.gameObject;
		
		if(Base.mSpecailEventCheck != 0)
		{
			Room.Instance.mStory_Index = UserInfoManager.instance().getSaveStoryIndex(mEP);
			
			Base.mSepcailPotion = 0;
			Base.mSpecailEventCheck = 0;
		}
		else if(Room.Instance.mStory_Index == 6)
		{
			Debug.Log("SpecailGiveupNext : " + Room.Instance.mStory_Index);
			Room.Instance.mStory_Index = 7;
		}
		
		Store.Instance.onClickBackRoom();
	}	

	/// <summary>
	/// Refreshes the room's day UI, removes both fade callbacks and hides the panel.
	/// Panel_SpecialPotion must already be set, by the inspector or by SpecailGiveupNext.
	/// </summary>
	void CallbackEndLayer()
	{
		Room.Instance.settingDayUI();
		
		Base.Instance.mFadeInOutCallback -= SpecailGiveupNext;
		Base.Instance.mFadeInOutCallback_Two -= CallbackEndLayer;
		
		Panel_SpecialPotion.SetActive(false);
	}

	/// <summary>
	/// Instantiates the date-try popup under this object with unit scale and zero offset. It then
	/// registers the popup as a layer of the current scene with the given message.
	/// </summary>
	private void openPopup_SpecailTry()
	{
		Popup_Room_DateTry popup = GameObject.Instantiate(Resources.Load<Popup_Room_DateTry>("Popup/Popup_Date_Try"));
		popup.transform.parent = transform;
		popup.transform.localScale = new Vector3(1f,1f,1f);
		popup.transform.localPosition = new Vector3(0f,0f,0f);
		popup.gameObject.SetActive(true);
		
		BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().AddLayer(popup, "이래선... 여자친구가 생길 수가 없어...\n충전소를 이용해서라도 선물을 사줘보자!\n\n최선을 다해 노력해보는거야");
	}	
}
