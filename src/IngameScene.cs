/*
 * Plays one story script as a scene. StartWithData turns the INDEX_INFO string into episode, story
 * and route indices, and Start then uses them to load a list of xmlData rows from an XML resource.
 * loadIngameData renders the row at the cursor mIngameIndex by dispatching on its type to talk
 * boxes, chat bubbles, calls, choice menus, popups or scene changes. Taps and finished animations
 * move the cursor through onNextCallback, while the isAction* flags hold input back during walks,
 * tweens and choice effects. Choices, story ends and endings write selections, affection and
 * progress into UserInfoManager before BCSceneManager changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using Spine;

public class IngameScene : Base
{
	//일러스트
	public GameObject Object_Cover;
	/// <summary>
	/// TextFx labels that CoverEnable fills with a Cover row's cover_date and cover_title, shows
	/// for five seconds and then hides again.
	/// </summary>
	public TextFx.TextFxNGUI Cover_Date;
	public TextFx.TextFxNGUI Cover_Title;
	/// <summary>
	/// Full-screen sprite that _IngameFadeIn switches on and fades for a FadeIn row, and that
	/// _IngameFadeOut fades back and switches off for a FadeOut row.
	/// </summary>
	public GameObject mSprite_FadeInOut;
	//스토리
	public GameObject mTalkWidget;
	/// <summary>
	/// Second talk panel. The ending-choice case and addChoiceEnding hide it, and reSettingData
	/// turns it back on after loading the chosen ending.
	/// </summary>
	public GameObject mTalkKakaoWidget;
	public GameObject Object_Background;
	//CALL
	public GameObject Object_Call;
	/// <summary>
	/// Call panel image, loaded in callLayout from Image/Call/ plus the row's character_L_face
	/// value.
	/// </summary>
	public UI2DSprite mAdress;
	public UI2DSprite mSender;
	public UILabel mLabel_Call_Message;
	public UILabel mLabel_Call_Name;
	/// <summary>
	/// Elapsed-time label that CallCount writes as minutes:seconds, each padded to two digits.
	/// </summary>
	public UILabel mLabel_Time;
	public GameObject Object_Call_Ex;

	//카카오톡
	public GameObject Object_Kakao;
	/// <summary>
	/// Parent of the chat bubbles that kakaoLayout instantiates. Turning the chat off destroys all
	/// its children and puts it back at local y 383.
	/// </summary>
	public UITable Table_Kakao;
	public UIGrid UIGrid_Kakao;
	public UIScrollView Scroll_Kakao;

	//캐릭터 홀더
	public GameObject Object_Charcter;
	/// <summary>
	/// Slot holders that the walk tweens move. The Spine objects under them are rotated to face the
	/// walking direction and carry the faces.
	/// </summary>
	public GameObject Character_L;
	public GameObject Invisible_L;
	public GameObject Character_C;
	public GameObject Character_R;

	/// <summary>
	/// Spine renderers of the three slots. settingSpine and IngameLayout swap their skeleton data
	/// and skins per row.
	/// </summary>
	public SkeletonAnimation mSpine_Ch_L;
	public SkeletonAnimation mSpine_Ch_C;
	public SkeletonAnimation mSpine_Ch_R;

	/// <summary>
	/// Spine object of a single-slot walk, which the Complete handlers read and then clear.
	/// mTempChL, mTempChC and mTempChR hold the slots of the paired walks that OnCompleteCh_L_R and
	/// OnCompleteCh_C_R end.
	/// </summary>
	public SkeletonAnimation mTempCh;
	public SkeletonAnimation mTempChL;
	public SkeletonAnimation mTempChC;
	public SkeletonAnimation mTempChR;
	//선택지
	public GameObject Object_Choice_Defalut;
	/// <summary>
	/// Three buttons whose GameObject names end in their index (Choice_0 to Choice_2). The click
	/// handlers parse that suffix with Substring(7), so the names must keep that form.
	/// </summary>
	public UIButton[] mBtn_Choice_Defalut;

	// 돋보기
	public UIButton mBtn_Glass;

	//액션 선택지
	public GameObject Object_Choice_Action;
	/// <summary>
	/// Action choice buttons. The one at action_num - 1 is the paid option that carries the Gem
	/// price badge.
	/// </summary>
	public UIButton[] mBtn_Choice_Action;

	//엔딩 선택지
	public GameObject Object_Choice_Ending;
	/// <summary>
	/// Ending buttons, one per route. The index parsed from the clicked button's name becomes
	/// mCh_Type.
	/// </summary>
	public UIButton[] mBtn_Choice_Ending;

	// Xml
	private string mBackground = string.Empty;
	private string mBgm = string.Empty;
	private string mSE = string.Empty;
	/// <summary>
	/// Name of the character currently occupying each slot, or empty when the slot is free.
	/// IngameLayout hides a slot only when both this name and the row's column are empty, so a
	/// character stays on screen across rows that leave its column blank.
	/// </summary>
	private string mCharacter_L = string.Empty;
	private string mCharacter_C = string.Empty;
	private string mCharacter_R = string.Empty;

	// 인게임 분류 체크
	private int mIngameIndex = 1;

	// 선택지 체크
	private int mChoicePlusLove = 0;
	/// <summary>
	/// Points of the latest pick. They are shown as +N on the love-point prefab and added to
	/// mChoicePlusLove when that prefab's tween ends.
	/// </summary>
	private int mChoiceLove = 0;
	private int mSelectChoice = -1;
	/// <summary>
	/// Index and points of the highest-scoring default choice, filled by isActionAddChoice.
	/// onChoiceLogic lets a glass owner switch only to this button.
	/// </summary>
	private int mSelectBtnMaxIndex = -1;
	private int mSelectBtnMaxPoint = -1;
	/// <summary>
	/// Third part of INDEX_INFO. It is parsed only for stories 4 and 6 and is used to build their
	/// XML path.
	/// </summary>
	private int mEP_Special_CH = -1;

	/// <summary>
	/// Talk box shown last. Skips and talk-panel taps hide it and drop the reference.
	/// </summary>
	private GameObject mTempTalkBox = null;

	//TalkBox의 종류
	public GameObject mTalkBox_L_M = null;
	/// <summary>
	/// Talk box variants per slot. M and T are the two talk_type styles, and the Invisible variants
	/// sit on the left for the invisible character. Explain and Other are full-width boxes.
	/// </summary>
	public GameObject mTalkBox_L_M_Invisible = null;
	public GameObject mTalkBox_C_M = null;
	public GameObject mTalkBox_R_M = null;
	public GameObject mTalkBox_L_T = null;
	public GameObject mTalkBox_L_T_Invisible = null;
	public GameObject mTalkBox_C_T = null;
	public GameObject mTalkBox_R_T = null;
	public GameObject mTalkBox_Explain = null;
	/// <summary>
	/// Overlay inside the call panel, used for E_C talk rows.
	/// </summary>
	public GameObject mCall_Explain = null;
	public GameObject mTalkBox_Other = null;

	// 일러스트와 미니컷 이펙트
	public GameObject Object_Illust = null;
	public GameObject Object_Minicut = null;
	/// <summary>
	/// illust_type of the last Illust row, passed on to the illustration popup.
	/// </summary>
	private string mIllust_Type = string.Empty;
	private string mChange_look = string.Empty;

	//Xml List
	private List<xmlData> mListEPStory;
	/// <summary>
	/// Route index. It keys affection points and endings and forms part of illustration names. It
	/// is taken from row 1 of a story, from the replay INDEX_INFO, or from the clicked ending
	/// button.
	/// </summary>
	private int mCh_Type;
	/// <summary>
	/// Type of the last talk or choice-end row handled. The talk-skip loop and the choice-end loop
	/// in loadIngameData run only while it holds those types, and both reset it to 0.
	/// </summary>
	private int mType;
	/// <summary>
	/// Tag of the chosen branch, equal to the clicked index plus one (button 0 gives 1).
	/// loadIngameData skips rows whose nonzero tag differs from it, so a value of 0 lets only
	/// untagged rows through.
	/// </summary>
	private int mTag;

	//선택한 에피소드와 스토리
	private int mEP_Index;
	/// <summary>
	/// Story number within the episode. It stays 0 for intro and replay playback, which never set
	/// it.
	/// </summary>
	private int mEP_Story_Index;
	/// <summary>
	/// The dictionary handed to StartWithData; only its INDEX_INFO entry is read.
	/// </summary>
	private Dictionary<string, object> mDicEPStoryIndex = new Dictionary<string, object>();

	// 코루틴 제어
	private bool isActionSpine = false;
	public bool isActionLovePopup = false;
	/// <summary>
	/// Set while a row animation (cover, fade, illustration, chat fade) runs. Talk taps and skips
	/// are refused until the animation's own path clears it.
	/// </summary>
	private bool isActionAnimation = false;
	/// <summary>
	/// Blocks choice clicks. It is set during the 0.7 s menu build-up, and from a click until that
	/// click's love-point effect ends or the click is rejected.
	/// </summary>
	public bool isActionChoice = false;
	/// <summary>
	/// Blocks chat list taps for 0.3 s after each tap. It stays set during the ending choice and
	/// its reload, and both skip buttons refuse to act while it is set.
	/// </summary>
	public bool isActionKatalk = false;
	public bool isActionNowActionBtn = false;
	/// <summary>
	/// Skip flags consumed by loadIngameData's fast-forward loops. Each loop clears its flag once
	/// it reaches a row that must be shown.
	/// </summary>
	private bool mIsActionSkip = false;
	private bool mIsActionKakaoSkip = false;

	/// <summary>
	/// Talk skip and chat skip buttons. Both appear only once the episode has been cleared.
	/// </summary>
	public GameObject mBtn_Skip;
	public GameObject mBtn_Kakao_Skip;

	/// <summary>
	/// While true, onNextCallback ignores advances. The Kakao_Off_FadeIn row sets it, and
	/// Kakao_Off_FadeOut clears it and then advances.
	/// </summary>
	private bool Kakao_Off_FadeIn_Action = false;
	/// <summary>
	/// Debounce for call taps, cleared 0.3 s after each accepted tap by _isActionCall.
	/// </summary>
	private bool isActionCall = false;
	/// <summary>
	/// Raw INDEX_INFO string. Start branches on it to choose between replay and normal loading.
	/// </summary>
	private string mData_Type = string.Empty;
	/// <summary>
	/// Speaker of the last talk, portrait or explain box. A box plays its entrance tween only when
	/// the speaker changes, and choices clear this value so the next box animates.
	/// </summary>
	private string mTempName = string.Empty;

	/// <summary>
	/// Slide points for the invisible left holder: the out actions tween it from x 0 to x -150.
	/// </summary>
	private Vector3 VISIBLE_TO 	 = new Vector3(0f,0f,0f);
	private Vector3 VISIBLE_FROM = new Vector3(-150f,0f,0f);

	/// <summary>
	/// Seconds and minutes of the call timer, advanced by CallCount.
	/// </summary>
	private int countTime = 0;
	private int timeM = 0;

	/// <summary>
	/// Attaches Kakao_Off_FadeIn and Kakao_Off_FadeOut to Base's two fade callbacks and hides the
	/// top bar until a choice slides it in. OnDisable removes the same two handlers.
	/// </summary>
	void OnEnable()
	{
		Base.Instance.mFadeInOutCallback += Kakao_Off_FadeIn;
		Base.Instance.mFadeInOutCallback_Two += Kakao_Off_FadeOut;
		Base.Instance.UI_Top.gameObject.SetActive(false);

	}
	void OnDisable()
	{
		Base.Instance.mFadeInOutCallback -= Kakao_Off_FadeIn;
		Base.Instance.mFadeInOutCallback_Two -= Kakao_Off_FadeOut;
	}

	/// <summary>
	/// Slides UI_Top over one second between local y 100 and y 0. The two branches pass the same
	/// two points in opposite order, so true and false run the same path in opposite directions.
	/// </summary>
	public void setTopUI(bool flag)
	{
		if (flag) {
			TweenPostionAnimation (Base.Instance.UI_Top, new Vector3 (0f, 100f, 0f), new Vector3 (0f, 0f, 0f), 1f);
		} 
		else 
		{	
			TweenPostionAnimation (Base.Instance.UI_Top, new Vector3 (0f, 0f, 0f), new Vector3 (0f, 100f, 0f), 1f);

		}

	}
	#region MONO


	void Awake ()
	{
	}

	/// <summary>
	/// Spine Complete handler for single walks. With face1_w looping, it is called after each loop.
	/// On the second one (loopCount 2) it stops the walk, shows face1, and clears mTempCh and
	/// isActionSpine so taps are accepted again. For a Right_In row it also turns the walker around
	/// by the sign of its rotation's y component.
	/// </summary>
	void OnCompleteCh(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2)
		{
			if(mTempCh != null)
			{


				mTempCh.state.ClearTracks();
				mTempCh.state.SetAnimation (0, "face1", false);
				// Reads the row at the cursor when the walk ends. This is the row that started the
				// walk, because isActionSpine blocks the tap paths until now.
				if(mListEPStory[mIngameIndex].action.Contains("Right_In"))
				{
					float __y = mTempCh.transform.localRotation.y;
					if(__y <= 0)
					{
						mTempCh.transform.localRotation = new Quaternion(0f,179f,0f,0f);
					}
					else
					{
						mTempCh.transform.localRotation = Quaternion.identity;
					}
				}
				mTempCh = null;
				isActionSpine = false;
				Debug.Log("RBRBRBRBRBRBBR : " + isActionSpine);

			}
		}
	}

	/// <summary>
	/// Same end-of-walk reset as OnCompleteCh, used for Right_Right_In, but the slide keeps the
	/// character's facing.
	/// </summary>
	void OnCompleteRightRight_In(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(state.GetCurrent(trackIndex).ToString().Equals("face1_w") && loopCount == 2)
		{
			if(mTempCh != null)
			{
				mTempCh.state.ClearTracks();
				mTempCh.state.SetAnimation (0, "face1", false);

				mTempCh = null;
				isActionSpine = false;
			}
		}
	}

	/// <summary>
	/// Ends Center_On and Center_Off. Unlike the other handlers it does not check which animation
	/// finished, so the second completion of whatever plays on the centre track resets it to face1.
	/// </summary>
	void OnCompleteCh_CenterOn(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(loopCount == 2)
		{
			if(mTempCh != null)
			{
				mTempCh.state.ClearTracks();
				mTempCh.state.SetAnimation (0, "face1", false);

				mTempCh = null;
				isActionSpine = false;
			}

		}
	}



	/// <summary>
	/// Shared Complete handler of the paired walks, attached to both moving slots. On the second
	/// face1_w loop of whichever slot reports first, it resets every slot still held in mTempChL or
	/// mTempChR, so that slot ends both walks. The right slot is also turned around.
	/// </summary>
	void OnCompleteCh_L_R(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(state.GetCurrent(trackIndex).ToString().Equals("face1_w"))
		{
			if(loopCount == 2)
			{
				if(mTempChL != null)
				{
					isActionSpine = false;
					mTempChL.state.ClearTracks();
					mTempChL.state.SetAnimation (0, "face1", false);
					mTempChL = null;
				}
			}
			if(loopCount == 2)
			{
				if(mTempChR != null)
				{
					isActionSpine = false;

					float __y = mTempChR.transform.localRotation.y;
					if(__y <= 0)
					{
						mTempChR.transform.localRotation = new Quaternion(0f,180f,0f,0f);
					}
					else
					{
						mTempChR.transform.localRotation = Quaternion.identity;
					}

					mTempChR.state.ClearTracks();
					mTempChR.state.SetAnimation (0, "face1", false);
					mTempChR = null;
				}
			}
		}
	}

	/// <summary>
	/// Counterpart of OnCompleteCh_L_R for the centre-and-right walks. The centre slot goes back to
	/// identity rotation when its y component is at most 180, and the right slot is turned around.
	/// </summary>
	void OnCompleteCh_C_R(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(state.GetCurrent(trackIndex).ToString().Equals("face1_w"))
		{
			if(loopCount == 2)
			{
				if(mTempChC != null)
				{
					isActionSpine = false;

					float __y = mTempChC.transform.localRotation.y;
					if(__y <= 180)
					{
						mTempChC.transform.localRotation = Quaternion.identity;
					}
					mTempChC.state.ClearTracks();
					mTempChC.state.SetAnimation (0, "face1", false);
					mTempChC = null;
				}
			}
			if(loopCount == 2)
			{
				if(mTempChR != null)
				{
					isActionSpine = false;

					float __y = mTempChR.transform.localRotation.y;
					if(__y <= 0)
					{
						mTempChR.transform.localRotation = new Quaternion(0f,180f,0f,0f);
					}
					else
					{
						mTempChR.transform.localRotation = Quaternion.identity;
					}

					mTempChR.state.ClearTracks();
					mTempChR.state.SetAnimation (0, "face1", false);
					mTempChR = null;
				}
			}
		}
	}


	#endregion

	#region INIT

	/// <summary>
	/// Parses INDEX_INFO into indices. int.Parse throws on a part that is not a number, and a
	/// missing key throws too, so the string must follow one of three forms. Replay_Ending_2_1
	/// splits into Replay, Ending, 2, 1 and gives episode 2, route 1. Intro_3 drops the six
	/// characters of Intro_ and gives episode 3. Anything else is episode_story or
	/// episode_story_special: 2_4_1 gives episode 2, story 4, special 1, and 2_3 gives episode 2,
	/// story 3.
	/// </summary>
	public override void StartWithData (Dictionary<string, object> datas)
	{
		if (datas != null)
		{
			mDicEPStoryIndex = datas;
			Debug.Log ("INGAME_INDEX_INFO : " + mDicEPStoryIndex["INDEX_INFO"].ToString());
			mData_Type = mDicEPStoryIndex ["INDEX_INFO"].ToString ();
			// Checked before Intro_, so a replay string is never read as an intro.
			if (mData_Type.Contains ("Replay_Ending_")) 
			{
				
				string[] __datas = mData_Type.Split('_');

				int __ep = int.Parse (__datas [2]);
				int __ending = int.Parse(__datas [3]);

				mEP_Index = __ep;
				mCh_Type = __ending;
			} 
			else if (mData_Type.Contains ("Intro_")) 
			{
				string __ep = mData_Type.Substring(6);
				Debug.Log("arrIndex : " + __ep);
				mEP_Index = int.Parse(__ep);
			}
			else 
			{
				mData_Type = mDicEPStoryIndex ["INDEX_INFO"].ToString ();
				string __ep_story_index = mDicEPStoryIndex ["INDEX_INFO"].ToString ();
				string[] __datas = __ep_story_index.Split ('_');
				int __Story = int.Parse (__datas [1]);

				// Only stories 4 and 6 carry a third part; strings for other stories may have just
				// two.
				if (__Story == 4 || __Story == 6) 
				{
					mEP_Index = int.Parse (__datas [0]);
					mEP_Story_Index = int.Parse (__datas [1]);
					mEP_Special_CH = int.Parse (__datas [2]);
				}
				else 
				{
					mEP_Index = int.Parse (__datas [0]);
					mEP_Story_Index = int.Parse (__datas [1]);
				}
			}
		}
		else
		{
			// With null data the indices keep their defaults, and Start still loads with them.
			Debug.LogError("data null");
		}
	}


	/// <summary>
	/// Relies on StartWithData having set mData_Type. It plays the scene BGM, waits for one frame
	/// end and hides the skip button, then loads either the replay ending or the story.
	/// </summary>
	IEnumerator Start ()
	{

		Base.Instance.SoundPlayBgmSE ("BGM", "3_AcousticMemory");
		yield return new WaitForEndOfFrame ();
		setSkipButton (false);

		if(mData_Type.Contains("Replay_Ending_"))
		{
			ReplayEndingData(mEP_Index,mCh_Type);
		}
		else
		{
			settingData ();

		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Chooses the script. While the episode's intro is not saved, the intro XML plays and the
	/// first closer is marked bought and equipped; mCh_Type stays 0 and no Spine setup runs.
	/// Otherwise the story XML is read, mCh_Type is taken from row 1, and settingSpine prepares the
	/// slots from row 1 before the first row loads one frame later. Only UnityException is caught;
	/// other exceptions from reading or indexing propagate to Start.
	/// </summary>
	private void settingData()
	{
		try {

			mListEPStory = new List<xmlData>();

			if(!UserInfoManager.instance().getSaveIntro(mEP_Index))
			{

				mListEPStory = XmlParser.Read<xmlData>("Xml/Intro/Intro_" + mEP_Index, false, false);
				StartCoroutine(loadIngameCoroutine());


				if(!UserInfoManager.instance().getSaveIntro(mEP_Index))
				{
					//기본무늬는 모든 에피소드에 첫 화 무늬.
					UserInfoManager.instance().setSaveEquipCloser(0,true);
					UserInfoManager.instance().setSaveBuyCloser(0 ,true);
				}

			}
			else
			{

				string __path = string.Empty;

				if(mEP_Story_Index == 4 || mEP_Story_Index == 6)
				{
					// Stories 4 and 6 have one file per special character, for example
					// EP_2/Story_4_1.
					__path = string.Format("Xml/Episode/EP_{0}/Story_{1}_{2}", mEP_Index, mEP_Story_Index, mEP_Special_CH);

				}
				else
				{
					__path = string.Format ("Xml/Episode/EP_{0}/Story_{1}", mEP_Index, mEP_Story_Index);
				}
				mListEPStory = XmlParser.Read<xmlData>(__path,false,false);
				// Row 1, not row 0, supplies the route index, matching the cursor's start at 1.
				mCh_Type = mListEPStory[(1)].ch_type;

				settingSpine();
				StartCoroutine(loadIngameCoroutine());
				Debug.Log("path : " + __path + " // mCh_Type : " + mCh_Type);

			}

		} catch (UnityException e) {

			Debug.LogError ("IngameScene error : " + e.ToString ());
		}

	}

	/// <summary>
	/// Loads Spine/&lt;name&gt;_SkeletonData for each slot from row 1's three character columns and
	/// reinitialises the slot. In episode 1 story 4 every slot gets skin look2. Otherwise the one
	/// skeleton path compared here takes the saved hero skin and starts on face1, and all other
	/// skeletons use look1.
	/// </summary>
	void settingSpine()
	{
		string __lookPath01 = string.Format ("Spine/{0}_SkeletonData", mListEPStory [1].character_L);
		string __lookPath02 = string.Format ("Spine/{0}_SkeletonData", mListEPStory [1].character_C);
		string __lookPath03 = string.Format ("Spine/{0}_SkeletonData", mListEPStory [1].character_R);

		string[] __skel = new string [3] {__lookPath01, __lookPath02, __lookPath03 };
		SkeletonAnimation[] __spine = new SkeletonAnimation[3] { mSpine_Ch_L, mSpine_Ch_C, mSpine_Ch_R };

		for (int i = 0; i < 3; i++) 
		{
			__spine [i].GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__skel [i]);


			if(__skel[i].Equals("Spine/b1_changshick_SkeletonData"))
			{
				if(mEP_Index == 1 && mEP_Story_Index == 4)
				{
					__spine [i].initialSkinName = "look2";
				}
				else
				{
					__spine [i].initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();
				}
				__spine [i].Initialize (true);
				__spine [i].state.SetAnimation (0, "face1", false);

			}
			else
			{
				if(mEP_Index == 1 && mEP_Story_Index == 4)
				{
					__spine [i].initialSkinName = "look2";
				}
				else
				{
					__spine [i].initialSkinName = "look1";
				}

				__spine [i].Initialize (true);
			}
		}
	}
	/* Ending Replay Data */
	private IEnumerator reSettingData(int ep, int ending)
	{


		// Reloads the scene for the ending route picked in onClickEndingChoice. Under a fade it
		// clears the chat panel, hides the ending menu, drops the busy flags, reads
		// Xml/Ending/EP_<ep>/Ending_<ending>, resets the cursor, slot names, tag and type, and
		// makes the route the new mCh_Type. After the fade back it re-enables both talk panels and
		// calls loadIngameData directly, so row 1 is rendered rather than passed over.
		StartCoroutine(Base.Instance.fadeIn ());
		yield return new WaitForSeconds (0.5f);

		NGUITools.DestroyChildren (Table_Kakao.gameObject.transform); 
		Table_Kakao.repositionNow = true;
		Table_Kakao.transform.localPosition = new Vector3(0f, 383f,0f);

		Object_Kakao.SetActive(false);
		Object_Choice_Ending.SetActive(false);

		isActionSpine = false;
		isActionKatalk = false;
		isActionAnimation = false;
		isActionChoice = false;

		try {
			mListEPStory.Clear();
			mListEPStory = new List<xmlData> ();
			string path = string.Format("Xml/Ending/EP_{0}/Ending_{1}", ep, ending);
			mListEPStory = XmlParser.Read<xmlData> (path, false, false);

			// Loading starts again at row 1, as at scene start; no loader here renders row 0.
			mIngameIndex = 1;
			mCharacter_L = string.Empty;
			mCharacter_C = string.Empty;
			mCharacter_R = string.Empty;
			mType = 0;
			mTag = 0;
			mCh_Type = ending;

			Debug.Log("reDataSetting ep : " + ep + "  ch_type : " + mCh_Type);
		}catch (UnityException e)
		{
			Debug.LogError("reSettingData : " + e.ToString());
		}




		StartCoroutine(Base.Instance.fadeOut ());
		yield return new WaitForSeconds (0.5f);

		isActionKatalk = false;
		mTalkKakaoWidget.SetActive(true);
		mTalkWidget.SetActive(true);
		loadIngameData ();


	}

	/// <summary>
	/// Plays a stored ending for replay from Xml/Ending/Replay_EP_&lt;ep&gt;/Ending_&lt;ending&gt;,
	/// starting at row 1. Unlike the story path no settingSpine runs, so slots get skeletons only
	/// when rows name characters.
	/// </summary>
	private void ReplayEndingData(int ep, int ending)
	{
		try {
			mListEPStory = new List<xmlData> ();
			string path = string.Format ("Xml/Ending/Replay_EP_{0}/Ending_{1}", ep, ending);
			mListEPStory = XmlParser.Read<xmlData> (path, false, false);

			mIngameIndex = 1;
			loadIngameData ();
		} catch (UnityException e) {

			Debug.LogError ("ReplayEndingData Error : " + e.ToString ());
		}
	}


	#endregion

	#region INGAME DATA

	/// <summary>
	/// Delays the first row until one frame end after the list is ready.
	/// </summary>
	IEnumerator loadIngameCoroutine()
	{
		yield return new WaitForEndOfFrame();
		loadIngameData ();
	}



	/// <summary>
	/// Renders the row at mIngameIndex. Before dispatching it may move the cursor: the chat-skip
	/// and talk-skip loops fast-forward, the choice-end loop jumps past a branch, and rows tagged
	/// for another branch are skipped by recursion. It then hides the two choice menus and handles
	/// the row by type. TALK rows go to IngameLayout, and other types open panels, menus or popups
	/// or leave the scene.
	/// </summary>
	void loadIngameData ()
	{

		// Skip
		if (mIsActionKakaoSkip) 
		{
			// Chat skip: moves past consecutive chat rows and stops on the first other row,
			// clearing the flag, type and tag and bringing the talk panel back. For example, with
			// the cursor on chat row 10, rows 11 and 12 chat and row 13 talk, the loop ends with
			// the cursor on 13.
			while (mListEPStory [mIngameIndex].type == Integers.XML_TYPE_KATALK) 
			{
				mIngameIndex++;

				Debug.Log("mIngameIndex 11  : " + mIngameIndex);

				if(mListEPStory[mIngameIndex].type != Integers.XML_TYPE_KATALK)
				{
					mIsActionKakaoSkip = false;
					mType = 0;
					mTag = 0;
					mTalkWidget.SetActive(true);
					Debug.Log("mIngameIndex 22 : " + mIngameIndex);

					break;
				}
			}

		}

		if (mIsActionSkip) 
		{
			// Talk skip: runs only when the last row was a talk row. It steps forward until it
			// meets a row that must not be skipped: a choice, chat, love popup, story end, ending
			// popup or replay end, or any row with an action or animation. For example, with the
			// cursor on talk 5, talk rows 6 to 8 and a choice at 9, it stops on 9, resets type and
			// tag, and shows the talk panel.
			while (mType == Integers.XML_TYPE_TALK) 
			{
				mIngameIndex++;
				if (mListEPStory [mIngameIndex].type == Integers.XML_TYPE_CHOICE ||
					mListEPStory [mIngameIndex].type == Integers.XML_TYPE_CHOICE_ACTION ||
					mListEPStory [mIngameIndex].type == Integers.XML_TYPE_CHOICE_ENDING ||
					mListEPStory [mIngameIndex].type == Integers.XML_TYPE_KATALK ||
					mListEPStory [mIngameIndex].type == Integers.XML_POPUP_LOVE ||
					mListEPStory [mIngameIndex].type == Integers.XML_POPUP_LOVE ||
					mListEPStory [mIngameIndex].type == Integers.XML_TYPE_STORY_END  ||
					mListEPStory [mIngameIndex].type == Integers.XML_POPUP_ENDING ||
					mListEPStory [mIngameIndex].type == Integers.XML_TYPE_REPLAY_END ||
					!mListEPStory [mIngameIndex].action.Equals(string.Empty)         ||
					!mListEPStory [mIngameIndex].animation.Equals(string.Empty)) 
				{
					mType = 0;
					mTag = 0;
					mIsActionSkip = false;
					mTalkWidget.SetActive(true);
					break;
				}
			}
		}

		// After a branch: once a CHOICE_END row has set mType, this moves at least one row on and
		// stops at the first untagged row, so the rest of every branch is passed over. For
		// example, with CHOICE_END at 20, rows 21 to 24 tagged and row 25 tagged 0, the cursor
		// lands on 25 with tag and type cleared.
		while (mType == Integers.XML_TYPE_CHOICE_END || mType == Integers.XML_TYPE_CHOICE_ACTION) 
		{
			mIngameIndex++;
			if (mListEPStory [mIngameIndex].tag == 0) 
			{
				mType = 0;
				mTag = 0;
				break;
			}
		}
		// Branch filter: a row tagged for another choice is skipped, and the next row is tried
		// through recursion, one call per skipped row. For example, with mTag 2 after the second
		// button, rows tagged 1 or 3 are skipped, rows tagged 2 are shown, and untagged rows
		// always show.
		if (mListEPStory [mIngameIndex].tag != 0 && mTag != mListEPStory [mIngameIndex].tag) 
		{
			mIngameIndex++;
			loadIngameData();
			return;
		}

		// Both menus are hidden before every row, so a menu stays up only on its own row.
		Object_Choice_Defalut.SetActive (false);
		Object_Choice_Action.SetActive (false);

		switch (mListEPStory [mIngameIndex].type)
		{
		case Integers.XML_TYPE_TALK:	//일반 스토리
			if(mIngameIndex > 0)
			{
				// Talk rows bring the skip button back, though setSkipButton keeps it hidden until
				// the episode is cleared.
				setSkipButton(true);
			}
			// Recorded so that the next call's talk-skip loop knows a talk row was showing.
			mType = mListEPStory [mIngameIndex].type;
			IngameLayout (mListEPStory [mIngameIndex]);
			break;

		case Integers.XML_TYPE_KATALK: //카카오톡
			setSkipButton(false);
			// The first chat row opens and animates the panel; later chat rows only append
			// bubbles.
			if (!Object_Kakao.activeSelf) 
			{
				createKakao ();
				kakaoLayout (mListEPStory [mIngameIndex]);
			} 
			else 
			{
				kakaoLayout (mListEPStory [mIngameIndex]);
			}
			break;

		case Integers.XML_TYPE_CHOICE: //인게임 일상 선택지
			Object_Choice_Defalut.SetActive (true);
			mTempName = string.Empty;
			// Slides the top bar in for the choice and clears the speaker so the next talk box
			// animates in.
			setTopUI(true);
			addChoiceDefalut ();


			break;

		case Integers.XML_TYPE_CHOICE_ACTION: //인게임 액션 선택지
			Object_Choice_Action.SetActive (true);
			mTempName = string.Empty;
			setTopUI(true);
			addChoiceAction ();


			break;

		case Integers.XML_TYPE_CHOICE_ENDING: //미니컷 선택지
			// Ending choice: all talk panels and skip buttons go away, and isActionKatalk stays
			// set until reSettingData reloads the chosen ending.
			mTalkKakaoWidget.SetActive(false);
			mTalkWidget.SetActive(false);
			mBtn_Kakao_Skip.SetActive(false);
			mBtn_Skip.SetActive(false);
			isActionKatalk = true;
			addChoiceEnding ();
			break;

		case Integers.XML_TYPE_CALL:	//전화 레이아웃
			setSkipButton(false);
			if (!Object_Call.activeSelf) 
			{
				createCall ();
				callLayout (mListEPStory [mIngameIndex]);
			}
			else
			{
				callLayout (mListEPStory [mIngameIndex]);
			}
			break;

		case Integers.XML_TYPE_CHOICE_END: //테이벌 리스트
			// Records the type and recurses at once, so the choice-end loop above skips the rest
			// of the branch within the same call.
			mType = mListEPStory [mIngameIndex].type;
			loadIngameData ();
			break;

		case Integers.XML_POPUP_LOVE: //팝업 호감도
			// Opens the affection popup; this case does not move the cursor itself.
			openPopup_LovePlus ();
			isActionLovePopup = true;
			break;
			
		case Integers.XML_TYPE_STORY_END: //에피소드 스토리 끝
			// Story end. The first time an episode's intro ends, the intro is marked saved and
			// EpisodeScene is inserted over RoomScene with the episode as EPISODE_KEY. After a
			// story, the first completion marks it saved and raises the saved story index by one.
			// Stories 4 and 6 then bump Base's shared counters (4 the date counter, 6 the potion
			// counter), the end-of-episode flag is set, and the same scene change runs.
			if(!UserInfoManager.instance().getSaveIntro(mEP_Index))
			{
				Base.Instance.sendRetention("Intro_" + mEP_Index);

				UserInfoManager.instance().setSaveIntro(mEP_Index, true);

				Dictionary<string, object> __datas = new Dictionary<string, object>();
				__datas.Add ("EPISODE_KEY", mEP_Index);
				BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_INSERT, "EpisodeScene", "RoomScene", __datas);
			}
			else
			{
				if(!UserInfoManager.instance().getSaveStory(mEP_Index, mEP_Story_Index))
				{
					int __storyIndex;
					__storyIndex = UserInfoManager.instance().getSaveStoryIndex(mEP_Index);
					UserInfoManager.instance().setSaveStory(mEP_Index, mEP_Story_Index, true);
					UserInfoManager.instance().setSaveStoryIndex(mEP_Index, __storyIndex +1);

					// Reads the route's points and writes the same value back, so stored affection
					// is unchanged here.
					int __lovePoint = UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type);
					UserInfoManager.instance().setSaveLovePoint(mEP_Index, mCh_Type, __lovePoint);

				}

				if(mEP_Story_Index == 4 || mEP_Story_Index == 6)
				{
					Base.mSpecailEventCheck++;
					if(mEP_Story_Index == 4)
						Base.mSpecailDate++;
					if(mEP_Story_Index == 6)
						Base.mSepcailPotion++;

					
				}
				Base.Instance.mIsActionEndEp = true;

				Base.Instance.sendRetention(string.Format("에피소드 {0} 회차 // {1}번 스토리 // 케릭터 : {2} (0:보빈,1:다흰,2:하솔)",mEP_Index, mEP_Story_Index, mCh_Type));
				Dictionary<string, object> __datas = new Dictionary<string, object>();
				__datas.Add ("EPISODE_KEY", mEP_Index);
				BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_INSERT, "EpisodeScene", "RoomScene", __datas);
			}



			break;
			
		case Integers.XML_POPUP_ENDING:
			mTalkWidget.SetActive(false);
			string __epTitle = mListEPStory [mIngameIndex].ep_title;
			string __endingTitle = mListEPStory [mIngameIndex].ending_title;
			string __endingMent = mListEPStory [mIngameIndex].ending_ment;

			// Route 3 shows ending text from the row itself; other routes open the popup by
			// episode and route. In both cases initData then records the ending and resets the
			// episode's progress.
			if (mCh_Type == 3)
			{
				Debug.Log ("ep_title : " + __epTitle + " // ending_title : " + __endingTitle + " // ending_ment : " + __endingMent );
				Base.Instance.openPopup_Ending (__epTitle, __endingTitle, __endingMent);
			}
			else
			{
				Base.Instance.openPopup_Ending2(mEP_Index, mCh_Type);
			}

			initData(mEP_Index, mCh_Type);
			break;

		case Integers.XML_TYPE_EPISODE_END://에피소드에 끝을 알림..
			Debug.Log("엔딩 저장 및 데이터초기화 ");
			initData(mEP_Index, mCh_Type);
			// Records the ending the same way as the popup case, then pops back to EpisodeScene.
			BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_POPFORNAME, "EpisodeScene", null);
			break;
		case Integers.XML_TYPE_REPLAY_END:
			// A replay end restores the menu BGM and pops this scene.
			Base.Instance.SoundPlayBgmSE("BGM", "2_ShootAhead");
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, null, null);		
			break;
			
		}

		// Runs after every handler, so a position IngameLayout gave a Spine object in this call,
		// such as the right slot's (0, 0, 0), is replaced by (0, 0, -40).
		mSpine_Ch_L.transform.localPosition = new Vector3(0, 0, -40);
		mSpine_Ch_C.transform.localPosition = new Vector3(0, 0, -40);
		mSpine_Ch_R.transform.localPosition = new Vector3(0, 0, -40);

	}

	/// <summary>
	/// Public advance for UI outside this class, identical to onNextCallback.
	/// </summary>
	public void Popup_Next()
	{
		onNextCallback ();
	}

	#endregion

	#region SCENE LAYOUT
	/// <summary>
	/// Applies one talk row in a fixed order: background, BGM and sound effect, right-slot
	/// clearing, the talk box, the three character slots, the row's action and finally its
	/// animation. Walking actions set isActionSpine and animations set isActionAnimation, and the
	/// tap handlers refuse to advance while either flag is set. Spine Complete handlers, timed
	/// callbacks and the animation coroutines started here clear the flags in most cases.
	/// </summary>
	private void IngameLayout(xmlData data)
	{
		//배경

		if (!data.background.Equals (string.Empty)) 
		{
			mBackground = data.background;
			// Backgrounds come from the asset bundle manager by name. A row's value replaces the
			// one shown, and an empty value keeps it.
			var __newImage = Singleton<AssetBundleManager>.Instance.getObject(mBackground, typeof(Sprite)) as Sprite;
			Object_Background.GetComponent<UI2DSprite>().sprite2D = __newImage;


		}
		
		//BGM
		if (!data.bgm.Equals (string.Empty)) 
		{
			if(data.bgm.Equals(mBgm))
			{

			}
			else
			{
				Base.Instance.SoundPlayBgmSE ("BGM", data.bgm);
			}


		}
		
		//SE
		if (!data.se.Equals (string.Empty)) 
		{
			// A row with a sound effect plays it and remembers its name. The next talk or chat row
			// without one stops that effect, so an effect lasts until a row omits it.
			mSE = data.se;
			Base.Instance.SoundPlayBgmSE ("SE", data.se);
		}
		else
		{
			if(!mSE.Equals(string.Empty))
			{
				AudioController.Stop(mSE);
				mSE = string.Empty;
			}
		}
		//캐릭터 슬라이딩
		if (!data.ch_state.Equals (string.Empty)) 
		{
			// Right_Null frees and hides the right slot before the talk box and slots are laid
			// out.
			if(data.ch_state.Equals("Right_Null"))
			{
				mCharacter_R = string.Empty;
				Character_R.SetActive(false);
			}

		}

		//톡박스
		if (!data.talk_type.Equals (string.Empty)) 
		{
			// M and T are two box styles. Each hides the other style's boxes and shows one box per
			// filled character column, all with the same speaker and message. The inner branches
			// differ only in recording the slot name when the slot was free; both call
			// createTalkBoxM the same way.
			if (data.talk_type.Equals ("M")) 
			{

				mTalkBox_L_T.SetActive(false);
				mTalkBox_L_T_Invisible.SetActive(false);
				mTalkBox_C_T.SetActive(false);
				mTalkBox_R_T.SetActive(false);

				// 동일한 캐릭터가 있나 ? 있으면 toggle  없으면 생성

				if (!data.character_L.Equals (string.Empty)) 
				{
					// The invisible character uses its own box variant; in the M style it also
					// takes the left slot name.
					if(data.character_L.Equals("Invisible_Changsik"))
					{
						mCharacter_L = data.character_L;
						createTalkBoxM(data, data.talk_type, mTalkBox_L_M_Invisible);
					}
					else if (mCharacter_L.Equals (string.Empty)) 
					{
						mCharacter_L = data.character_L;
						createTalkBoxM (data, data.talk_type, mTalkBox_L_M);
					} 
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_L_M);
					}

				}

				if (!data.character_C.Equals (string.Empty)) 
				{
					if (mCharacter_C.Equals (string.Empty)) 
					{
						mCharacter_C = data.character_C;
						createTalkBoxM (data, data.talk_type, mTalkBox_C_M);
					} 
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_C_M);
					}

				}

				if (!data.character_R.Equals (string.Empty)) 
				{
					if (mCharacter_R.Equals (string.Empty)) 
					{
						mCharacter_R = data.character_R;
						createTalkBoxM (data, data.talk_type, mTalkBox_R_M);
					} 
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_R_M);
					}

				}

			} 
			else if (data.talk_type.Equals ("T")) 
			{
				mTalkBox_L_M.SetActive(false);
				mTalkBox_L_M_Invisible.SetActive(false);
				mTalkBox_C_M.SetActive(false);
				mTalkBox_R_M.SetActive(false);


				// 동일한 캐릭터가 있나 ? 있으면 toggle  없으면 생성
				if (!data.character_L.Equals (string.Empty)) 
				{
					if(data.character_L.Equals("Invisible_Changsik"))
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_L_T_Invisible);
					}
					else if (mCharacter_L.Equals (string.Empty)) 
					{
						mCharacter_L = data.character_L;
						createTalkBoxM (data, data.talk_type, mTalkBox_L_T);
					} 
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_L_T);
					}

				}

				if (!data.character_C.Equals (string.Empty)) 
				{
					if (mCharacter_C.Equals (string.Empty)) 
					{
						mCharacter_C = data.character_C;
						createTalkBoxM (data, data.talk_type, mTalkBox_C_T);
					}
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_C_T);
					}

				}

				if (!data.character_R.Equals (string.Empty)) 
				{
					if (mCharacter_R.Equals (string.Empty)) 
					{
						mCharacter_R = data.character_R;
						createTalkBoxM (data, data.talk_type, mTalkBox_R_T);
					}
					else 
					{
						createTalkBoxM (data, data.talk_type, mTalkBox_R_T);
					}

				}

			}
			else if(data.talk_type.Equals("O"))
			{
				// O shows the portrait box instead of slot boxes. E hides the talk panel and shows
				// the explain box, which onClickTalkExplain dismisses.
				createOtherBox(data, mTalkBox_Other);

			}
			else if(data.talk_type.Equals("E"))
			{
				mTalkWidget.SetActive(false);
				createExplaintBox(data, mTalkBox_Explain);
			}
		}

		//캐릭터
		if (mCharacter_L.Equals (string.Empty) && data.character_L.Equals (string.Empty)) 
		{
			Character_L.SetActive (false);
		}
		else if (!data.character_L.Equals (string.Empty)) 
		{
			if(data.character_L.Equals("Invisible_Changsik"))
			{
				// The invisible character replaces the Spine holder with Invisible_L. A face value
				// loads a three-frame on, off, on UI2DSpriteAnimation from
				// Image/Chracter/b2_<face>_on and _off.
				Character_L.SetActive(false);
				Invisible_L.SetActive(true);
				if(!data.character_L_face.Equals(string.Empty))
				{
					string __invisible = data.character_L_face;
					string __onPath = string.Format("Image/Chracter/b2_{0}_on", __invisible);
					string __offPath =  string.Format("Image/Chracter/b2_{0}_off", __invisible);

					Invisible_L.transform.FindChild("body_L").GetComponent<UI2DSpriteAnimation>().frames = new Sprite [3];
					Invisible_L.transform.FindChild("body_L").GetComponent<UI2DSpriteAnimation>().frames[0] = Resources.Load<Sprite>(__onPath);
					Invisible_L.transform.FindChild("body_L").GetComponent<UI2DSpriteAnimation>().frames[1] = Resources.Load<Sprite>(__offPath);
					Invisible_L.transform.FindChild("body_L").GetComponent<UI2DSpriteAnimation>().frames[2] = Resources.Load<Sprite>(__onPath);
					Invisible_L.transform.FindChild("body_L").GetComponent<UI2DSpriteAnimation>().Play();
				}
			}
			else
			{
				Character_L.SetActive(true);
				string __faceL = data.character_L_face;
				// For the hero, a skin of look1 or a blank skin means the saved hero skin, and
				// look2 is fixed. For other characters, look1 or blank gives look1 and any other
				// value gives look2. The face column is then played once as track 0's animation.
				if(data.character_L.Equals("b1_changshick"))
				{
					string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_L);
					mSpine_Ch_L.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);
					if (!data.spine_skin.Equals (string.Empty)) 
					{

						if (data.spine_skin.Equals ("look1")) 
						{
							mSpine_Ch_L.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();

							mSpine_Ch_L.Initialize (true);
						}
						if (data.spine_skin.Equals ("look2")) 
						{
							mSpine_Ch_L.initialSkinName = "look2";
							mSpine_Ch_L.Initialize (false);
						}
					}
					else
					{
						mSpine_Ch_L.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();
						mSpine_Ch_L.Initialize (true);
					}

					mSpine_Ch_L.state.SetAnimation (0, __faceL, false);

				}
				else
				{
					string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_L);
					mSpine_Ch_L.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);

					if(!data.spine_skin.Equals(string.Empty))
					{
						if(data.spine_skin.Equals("look1"))
						{
							mSpine_Ch_L.initialSkinName = "look1";
							mSpine_Ch_L.Initialize (true);
						}
						else
						{
							mSpine_Ch_L.initialSkinName = "look2";
							mSpine_Ch_L.Initialize (false);
						}
					}

					else
					{
						mSpine_Ch_L.initialSkinName = "look1";
						mSpine_Ch_L.Initialize (true);
					}
					mSpine_Ch_L.state.SetAnimation (0, __faceL, false);

				}

			}

		}

		if (mCharacter_C.Equals (string.Empty) && data.character_C.Equals (string.Empty)) 
		{
			Character_C.SetActive (false);
		}
		else if (!data.character_C.Equals (string.Empty)) 
		{
			Character_C.SetActive (true);
			string __faceC = data.character_C_face;
			// Centre and right slots follow the same rules as the left, except that a skin value
			// that is neither look1 nor look2 assigns the skeleton asset but skips Initialize.
			if(data.character_C.Equals("b1_changshick"))
			{
				string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_C);

				mSpine_Ch_C.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);

				if (!data.spine_skin.Equals (string.Empty)) {

					if (data.spine_skin.Equals ("look1")) {
						mSpine_Ch_C.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();

						mSpine_Ch_C.Initialize (true);
					}
					if (data.spine_skin.Equals ("look2")) {
						mSpine_Ch_C.initialSkinName = "look2";
						mSpine_Ch_C.Initialize (false);

					}
				} 
				else 
				{
					mSpine_Ch_C.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();
					mSpine_Ch_C.Initialize (true);
				}
				mSpine_Ch_C.state.SetAnimation (0, __faceC, false);

			}

			else 
			{
				string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_C);
				
				mSpine_Ch_C.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);

				if(!data.spine_skin.Equals(string.Empty))
				{
					if(data.spine_skin.Equals("look1"))
					{
						mSpine_Ch_C.initialSkinName = "look1";
						mSpine_Ch_C.Initialize (true);
					}
					if(data.spine_skin.Equals("look2"))
					{
						mSpine_Ch_C.initialSkinName = "look2";
						mSpine_Ch_C.Initialize (false);

					}
				}
				else
				{
					mSpine_Ch_C.initialSkinName = "look1";
					mSpine_Ch_C.Initialize (true);
				}

				mSpine_Ch_C.state.SetAnimation (0, __faceC, false);
			}

		}

		if (mCharacter_R.Equals (string.Empty) && data.character_R.Equals (string.Empty)) 
		{
			Character_R.SetActive (false);
		}
		else if (!data.character_R.Equals (string.Empty)) 
		{
			Character_R.SetActive (true);
			string __faceR = data.character_R_face;
			if(data.character_R.Equals("b1_changshick"))
			{
				string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_R);

				mSpine_Ch_R.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);

				if (!data.spine_skin.Equals (string.Empty)) {

					if (data.spine_skin.Equals ("look1")) {
						mSpine_Ch_R.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();
						mSpine_Ch_R.Initialize (true);
					}
					if (data.spine_skin.Equals ("look2")) {
						mSpine_Ch_R.initialSkinName = "look2";
						mSpine_Ch_R.Initialize (false);

					}
				} 
				else 
				{
					mSpine_Ch_R.initialSkinName = UserInfoManager.instance ().getSaveHeroLook_Skin ();
					mSpine_Ch_R.Initialize (true);
				}

				mSpine_Ch_R.state.SetAnimation (0, __faceR, false);
			}

			else 
			{
				string __lookPath = string.Format ("Spine/{0}_SkeletonData", data.character_R);

				mSpine_Ch_R.GetComponent<SkeletonAnimation> ().skeletonDataAsset = Resources.Load<SkeletonDataAsset> (__lookPath);

				if(!data.spine_skin.Equals(string.Empty))
				{
					if(data.spine_skin.Equals("look1"))
					{
						mSpine_Ch_R.initialSkinName = "look1";
						mSpine_Ch_R.Initialize (true);
					}
					if(data.spine_skin.Equals("look2"))
					{
						mSpine_Ch_R.initialSkinName = "look2";
						mSpine_Ch_R.Initialize (false);

					}
				}
				else
				{
					mSpine_Ch_R.initialSkinName = "look1";
					mSpine_Ch_R.Initialize (true);
				}

				mSpine_Ch_R.state.SetAnimation (0, __faceR, false);
			}

			// Names containing g4_magicgirl get a ping-pong float between y 140 and 130. It is
			// added only when no TweenPosition exists, so it is created once, and TwinkleOff
			// destroys it. Other characters are set to the origin.
			if(data.character_R.Contains("g4_magicgirl"))
			{


				if(mSpine_Ch_R.GetComponent<TweenPosition>() == null)
				{
					mSpine_Ch_R.gameObject.AddComponent<TweenPosition>();
					mSpine_Ch_R.GetComponent<TweenPosition>().enabled = true;
					mSpine_Ch_R.GetComponent<TweenPosition>().from = new Vector3(0f, 140f,0f);
					mSpine_Ch_R.GetComponent<TweenPosition>().to = new Vector3(0f, 130f, 0f);
					mSpine_Ch_R.GetComponent<TweenPosition>().style = UITweener.Style.PingPong;
					mSpine_Ch_R.GetComponent<TweenPosition>().PlayForward();
				}
			}
			else
			{
				mSpine_Ch_R.transform.localPosition = new Vector3 (0, 0, 0);
			}

		}

		//캐릭터 이펙트
		if (!data.action.Equals (string.Empty))
		{
			// Ch_Null empties all three slots, resets their rotations and clears isActionSpine.
			// Center_Only keeps only the centre, and Center_False frees the centre.
			if (data.action.Equals ("Ch_Null")) 
			{
				mCharacter_L = string.Empty;
				mCharacter_C = string.Empty;
				mCharacter_R = string.Empty;

				mSpine_Ch_L.transform.localRotation = Quaternion.identity;
				mSpine_Ch_C.transform.localRotation = Quaternion.identity;
				mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				
				Character_L.SetActive(false);
				Character_C.SetActive(false);
				Character_R.SetActive(false);

				isActionSpine = false;

			}
			if (data.action.Equals ("Center_Only")) 
			{
				mCharacter_L = string.Empty;
				mCharacter_R = string.Empty;
				Character_L.SetActive(false);
				Character_R.SetActive(false);
			}
			
			if (data.action.Equals ("Center_False")) 
			{
				mCharacter_C = string.Empty;
				Character_C.SetActive(false);
			}
			
			// TwinkleOn scales the right slot up from zero, but only the first time, when no
			// TweenScale exists yet, and blocks taps for two seconds via _isActionTwinkle. The
			// holder is placed at (172, -617, -40) every time.
			if (data.action.Equals ("TwinkleOn")) 
			{
				Character_R.SetActive (true);
				if (Character_R.GetComponent<TweenScale> () == null) {
					isActionSpine = true;

					Character_R.AddComponent<TweenScale> ();
					Character_R.GetComponent<TweenScale> ().enabled = true;
					Character_R.GetComponent<TweenScale> ().from = new Vector3 (0f, 0f, -40f);
					Character_R.GetComponent<TweenScale> ().to = new Vector3 (1f, 1f, -40f);
					Character_R.GetComponent<TweenScale> ().PlayForward ();
					Debug.Log (" ㅇㄴㅁㄹㅁㄴㅇㄹㅁㄴㅇㄹㅁㄴㅇㄹ");

					Invoke ("_isActionTwinkle", 2);

				}
				Character_R.transform.localPosition = new Vector3 (172, -617, -40);

			}
			
			if (data.action.Equals ("TwinkleOff")) 
			{
				// TwinkleOff plays the scale tween in reverse and removes the float tween; it
				// depends on the TweenScale that TwinkleOn added.
				Character_R.GetComponent<TweenScale> ().enabled = true;
				Character_R.GetComponent<TweenScale> ().ResetToBeginning ();
				Character_R.GetComponent<TweenScale> ().PlayReverse ();
				Destroy(mSpine_Ch_R.GetComponent<TweenPosition>());

			}
			// Walk pattern shared by the In and Out actions. It plays the step sound, blocks taps
			// with isActionSpine, and tweens the holder between Integers.WALK_FROM and the slot's
			// WALK_TO entry (0 left, 1 centre, 2 right) over 2.4 s. It then turns the Spine object
			// by the sign of its rotation's y component, loops face1_w, and hands the walker
			// through mTempCh to a Complete handler that restores face1 and unblocks taps.
			if (data.action.Equals ("Left_In")) 
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;
				TweenPostionAnimation (Character_L, Integers.WALK_FROM, Integers.WALK_TO [0], 2.4f);			
				
				float __y = mSpine_Ch_L.transform.localRotation.y;

				if(180f <= __y)
				{
					mSpine_Ch_L.transform.localRotation = Quaternion.identity;
					
				}
				else
				{
					mSpine_Ch_L.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				}

				mSpine_Ch_L.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_L.state.Complete += OnCompleteCh;
				mTempCh = mSpine_Ch_L;

			}
			if (data.action.Equals ("Left_Out")) 
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;
				float __y = mSpine_Ch_L.transform.localRotation.y + (179);

				Debug.Log("Out Character_L.transform.localRotation.y : " + Character_L.transform.localRotation.y + " // y_ : " + __y);

				float __rotY = mSpine_Ch_L.transform.localRotation.y;
				if(0f >= __rotY)
				{
					mSpine_Ch_L.transform.localRotation = new Quaternion (0f, 180f, 0f, 0f);
				}else
				{
					mSpine_Ch_L.transform.localRotation = Quaternion.identity;
				}



				TweenPostionAnimation (Character_L, Integers.WALK_TO [0], Integers.WALK_FROM, 2.4f);

				mSpine_Ch_L.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_L.state.Complete += OnCompleteCh;

				mTempCh = mSpine_Ch_L;
			}
			
			// For a centre entry only the hero is turned; other centre characters keep their
			// facing.
			if (data.action.Equals ("Center_In")) 
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
				
				Character_C.GetComponent<TweenPosition> ().enabled = true;
				
				float __y = mSpine_Ch_C.transform.localRotation.y;

				if(data.character_C.Equals("b1_changshick"))
				{
					if(180f <= __y)
					{
						mSpine_Ch_C.transform.localRotation = Quaternion.identity;
						
					}
					else
					{
						mSpine_Ch_C.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
					}
				}


				TweenPostionAnimation (Character_C, Integers.WALK_FROM, Integers.WALK_TO [1], 2.4f);

				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh;

				mTempCh = mSpine_Ch_C;


			}
			if (data.action.Equals ("Center_Out")) 
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;
				
				Character_C.GetComponent<TweenPosition> ().enabled = true;

				float __y = mSpine_Ch_C.transform.localRotation.y;

				if(data.character_C.Equals("b1_changshick"))
				{
					Debug.Log("AA");
					if(180f <= __y)
					{
						Debug.Log("BB");
						mSpine_Ch_C.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
						
					}
					else
					{
						Debug.Log("CC");
						mSpine_Ch_C.transform.localRotation = Quaternion.identity;
					}

				}
				else
				{
					if(__y <= 0)
					{
						mSpine_Ch_C.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
						
					}
					else
					{
						mSpine_Ch_C.transform.localRotation = Quaternion.identity;
					}
				}




				TweenPostionAnimation (Character_C, Integers.WALK_TO [1], Integers.WALK_FROM, 2.4f);

				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh;

				mTempCh = mSpine_Ch_C;
			}
			// Center_On plays face1_1 in place, and Center_Off walks the centre out turned around.
			// Both end through OnCompleteCh_CenterOn.
			if (data.action.Equals ("Center_On")) 
			{
				isActionSpine = true;
				
				Character_C.GetComponent<TweenPosition> ().enabled = true;

			
				mSpine_Ch_C.transform.localRotation = Quaternion.identity;

				mSpine_Ch_C.state.SetAnimation(0, "face1_1" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_CenterOn;

				mTempCh = mSpine_Ch_C;
			}
			if (data.action.Equals ("Center_Off")) 
			{
				isActionSpine = true;
				mSpine_Ch_C.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				Character_C.GetComponent<TweenPosition> ().enabled = true;
				TweenPostionAnimation (Character_C, Integers.WALK_TO [1], Integers.WALK_FROM, 2.4f);
				
				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_CenterOn;

				mTempCh = mSpine_Ch_C;
			}

			if (data.action.Equals ("Right_In")) 
			{
								
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				TweenPostionAnimation (Character_R, Integers.WALK_FROM, Integers.WALK_TO [2], 2.4f);				
				
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteCh;

				mTempCh = mSpine_Ch_R;
			}

			if (data.action.Equals ("Right_Right_In")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				// Right_Right_In slides the right holder from x 550 to x 200 at y -617 instead of
				// using the walk points.
				Vector3 __slideFrom = new Vector3(550f ,-617f, 0f);
				Vector3 __slideTo = new Vector3(200f ,-617f, 0f);
				TweenPostionAnimation (Character_R, __slideFrom, __slideTo, 2.4f);				
			
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteRightRight_In;

				mTempCh = mSpine_Ch_R;

			}

			if (data.action.Equals ("Right_Out"))
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");

				isActionSpine = true;
				Character_R.GetComponent<TweenPosition>().enabled = true;


				TweenPostionAnimation (Character_R, Integers.WALK_TO[2], Integers.WALK_FROM, 2.4f);
				mSpine_Ch_R.state.SetAnimation (0, "face1_w", true);
				mSpine_Ch_R.state.Complete += OnCompleteCh;

				mTempCh = mSpine_Ch_R;
			}

			// L_R_Out walks left and right out together in 1.5 s. Both Spine states report to
			// OnCompleteCh_L_R, which ends both walks.
			if (data.action.Equals ("L_R_Out"))
			{
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");

				isActionSpine = true;
				Character_R.GetComponent<TweenPosition>().enabled = true;


				TweenPostionAnimation (Character_R, Integers.WALK_TO[2], Integers.WALK_FROM, 1.5f);
				mSpine_Ch_R.state.SetAnimation (0, "face1_w", true);
				
				
				
				float __y = mSpine_Ch_L.transform.localRotation.y;
				if(0f >= __y)
				{
					mSpine_Ch_L.transform.localRotation = new Quaternion (0f, 180f, 0f, 0f);
				}
				else
				{
					mSpine_Ch_L.transform.localRotation = Quaternion.identity;
				}
				
				TweenPostionAnimation (Character_L, Integers.WALK_TO [0], Integers.WALK_FROM, 1.5f);				
				
				mSpine_Ch_L.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_L.state.Complete += OnCompleteCh_L_R;
				mSpine_Ch_R.state.Complete += OnCompleteCh_L_R;
				mTempChL = mSpine_Ch_L;
				mTempChR = mSpine_Ch_R;
			}


			// L_R_In walks left and right in together. The left object is first set to identity,
			// so the y check that follows always picks the turned rotation.
			if (data.action.Equals ("L_R_In"))
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				
				mSpine_Ch_L.transform.localRotation = Quaternion.identity;
				
				float __y = mSpine_Ch_L.transform.localRotation.y;
				if(180f <= __y)
				{
					mSpine_Ch_L.transform.localRotation = Quaternion.identity;
					
				}
				else
				{
					mSpine_Ch_L.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				}
				TweenPostionAnimation (Character_L, Integers.WALK_FROM, Integers.WALK_TO [0], 2.4f);				
				
				TweenPostionAnimation (Character_R, Integers.WALK_FROM, Integers.WALK_TO [2], 2.4f);				
				
				
				mSpine_Ch_L.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_L.state.Complete += OnCompleteCh_L_R;
				mSpine_Ch_R.state.Complete += OnCompleteCh_L_R;

				mTempChL = mSpine_Ch_L;
				mTempChR = mSpine_Ch_R;
						
			}
			// C_R_In walks centre and right in. The centre reports to OnCompleteCh_C_R and the
			// right to OnCompleteCh_L_R, and either handler resets the slots it still holds.
			if (data.action.Equals ("C_R_In")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
				Character_C.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_C.transform.localRotation = Quaternion.identity;
				
				mSpine_Ch_L.transform.localRotation = Quaternion.identity;
				
				float __y = mSpine_Ch_R.transform.localRotation.y;
				if(180f <= __y)
				{
					mSpine_Ch_R.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
					
				}
				else
				{
					mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				}
				TweenPostionAnimation (Character_R, Integers.WALK_FROM, Integers.WALK_TO [2], 2.4f);				
				TweenPostionAnimation (Character_C, Integers.WALK_FROM, Integers.WALK_TO [1], 2.4f);				
							
				
				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_C_R;
				mSpine_Ch_R.state.Complete += OnCompleteCh_L_R;

				mTempChC = mSpine_Ch_C;
				mTempChR = mSpine_Ch_R;
				
			}
			
			if (data.action.Equals ("C_R_Out"))
			{
			}
			
			// Invisible_In turns Invisible_L off and back on over 0.2 s, hands it to its Animator
			// with the tween off, and blocks taps for 2.1 s.
			if (data.action.Equals ("Invisible_In"))
			{
				isActionSpine = true;
				
				StartCoroutine(InvisibleOnOff());

				Invisible_L.GetComponent<Animator>().enabled = true;
				Invisible_L.GetComponent<TweenPosition>().enabled = false;

				StartCoroutine (CoroutineIsActionSpine (2.1f));
			}
			
			// Invisible_Out stops the Animator and slides Invisible_L to x -150 over 2 s.
			// CoroutineIsActionSpine unblocks taps after 2.1 s, just past the end of the slide.
			if (data.action.Equals ("Invisible_Out"))
			{
				isActionSpine = true;

				Invisible_L.GetComponent<Animator>().enabled = false;
				TweenPostionAnimation (Invisible_L, VISIBLE_TO, VISIBLE_FROM, 2f);

				StartCoroutine (CoroutineIsActionSpine (2.1f));
			}
			
			// The combined forms run the invisible step together with walks of the right and/or
			// centre slot. The walking slots end through the paired Complete handlers.
			if (data.action.Equals ("Invisible_L_R_In")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;
			
				//Invisible 준비

				isActionSpine = true;
				
				StartCoroutine(InvisibleOnOff());
				
				Invisible_L.GetComponent<Animator>().enabled = true;
				Invisible_L.GetComponent<TweenPosition>().enabled = false;
				
				StartCoroutine (CoroutineIsActionSpine (2.1f));


				// R준비
				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				TweenPostionAnimation (Character_R, Integers.WALK_FROM, Integers.WALK_TO [2], 2.4f);				
				
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteCh_L_R;

				mTempChR = mSpine_Ch_R;
			}
			
			if (data.action.Equals ("Invisible_L_R_Out")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;

				Invisible_L.GetComponent<Animator>().enabled = false;
				TweenPostionAnimation (Invisible_L, VISIBLE_TO, VISIBLE_FROM, 2f);
				
				StartCoroutine (CoroutineIsActionSpine (2.1f));



				Character_R.GetComponent<TweenPosition> ().enabled = true;
				TweenPostionAnimation (Character_R, Integers.WALK_TO [2], Integers.WALK_FROM, 2.4f);				
				
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteCh_L_R;

				mTempChR = mSpine_Ch_R;
			}
			
			if (data.action.Equals ("Invisible_L_C_In")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				
				isActionSpine = true;


				StartCoroutine(InvisibleOnOff());


				Character_C.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_C.transform.localRotation = Quaternion.identity;
				TweenPostionAnimation (Character_C, Integers.WALK_FROM, Integers.WALK_TO [1], 2.4f);				

				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_C_R;

				mTempChC = mSpine_Ch_C;

			}
			
			if (data.action.Equals ("Invisible_L_C_Out")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;

				TweenPostionAnimation (Invisible_L, VISIBLE_TO, VISIBLE_FROM, 2.4f);
				
				Character_C.GetComponent<TweenPosition> ().enabled = true;
				TweenPostionAnimation (Character_C, Integers.WALK_TO [1], Integers.WALK_FROM, 2.4f);				
				
				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_C_R;

				mTempChC = mSpine_Ch_C;
			}
			
			if (data.action.Equals ("Invisible_L_C_R_In")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;


				StartCoroutine(InvisibleOnOff());

				Invisible_L.GetComponent<Animator>().enabled = true;
				Invisible_L.GetComponent<TweenPosition>().enabled = false;


				Character_C.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_C.transform.localRotation = Quaternion.identity;
				TweenPostionAnimation (Character_C, Integers.WALK_FROM, Integers.WALK_TO [1], 2.4f);				
				
				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_C_R;
				mTempChC = mSpine_Ch_C;

				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = Quaternion.identity;
				TweenPostionAnimation (Character_R, Integers.WALK_FROM, Integers.WALK_TO [2], 2.4f);				
				
				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteCh_C_R;

				mTempChR = mSpine_Ch_R;

			}
			
			if (data.action.Equals ("Invisible_L_C_R_Out")) 
			{
				
				Base.Instance.SoundPlayBgmSE ("SE", "se_1");
				isActionSpine = true;

				Invisible_L.GetComponent<Animator>().enabled = false;
				Invisible_L.GetComponent<TweenPosition>().enabled = true;
				TweenPostionAnimation (Invisible_L, VISIBLE_TO, VISIBLE_FROM, 2f);
				

				Character_C.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_C.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				TweenPostionAnimation (Character_C, Integers.WALK_TO [1], Integers.WALK_FROM, 2.4f);			
				mSpine_Ch_C.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_C.state.Complete += OnCompleteCh_C_R;
				mTempChC = mSpine_Ch_C;

				Character_R.GetComponent<TweenPosition> ().enabled = true;
				mSpine_Ch_R.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				TweenPostionAnimation (Character_R, Integers.WALK_TO [2], Integers.WALK_FROM, 2.4f);				

				mSpine_Ch_R.state.SetAnimation(0, "face1_w" , true);
				mSpine_Ch_R.state.Complete += OnCompleteCh_C_R;
				mTempChR = mSpine_Ch_R;

			}


		}


		

		// Any animation sets isActionAnimation. Cover, FadeOut, Call_Off, Kakao_Off, Illust and
		// the chat fade clear it through their own paths, while FadeIn, FadeOut_Next and
		// LookChnage_L_R leave it set.
		if (!data.animation.Equals (string.Empty)) 
		{
			isActionAnimation = true;
			//애니메이션	
			if(data.animation.Equals("Cover"))
			{
				Object_Cover.SetActive(true);
				Debug.Log("text particle : " + data.cover_date + "   " + data.cover_title);
				StartCoroutine(CoverEnable(data.cover_date, data.cover_title));
			}
			if(data.animation.Equals("FadeIn"))
			{
				StartCoroutine(_IngameFadeIn());
			}
			
			if(data.animation.Equals("FadeOut"))
			{
				StartCoroutine(_IngameFadeOut());
			}
			if(data.animation.Equals("FadeOut_Next"))
			{
				// FadeOut_Next moves the cursor itself and loads the next row within this call.
				mIngameIndex++;
				loadIngameData();
			}
			
			// Reinitialises the left slot with the saved hero skin and the right slot with look1,
			// then advances straight away.
			if(data.animation.Equals("LookChnage_L_R"))
			{
				mSpine_Ch_L.initialSkinName = UserInfoManager.instance().getSaveHeroLook_Skin();
				mSpine_Ch_R.initialSkinName = "look1";

				mSpine_Ch_L.Initialize(true);
				mSpine_Ch_R.Initialize(true);
				
				mChange_look = data.change_look;
				
				onNextCallback();
			}
			
			
			if(data.animation.Equals("Kakao_Off"))
			{
				// Kakao_Off clears and hides the chat panel at once, unblocks input and advances.
				// The return skips the remaining animation checks.
				NGUITools.DestroyChildren (Table_Kakao.gameObject.transform); 
				Table_Kakao.repositionNow = true;
				Table_Kakao.transform.localPosition = new Vector3(0f, 383f,0f);
				Object_Kakao.SetActive(false);
				isActionKatalk = false;
				isActionAnimation = false;
				onNextCallback();
				return;
			}
			
			
			if(data.animation.Equals("Call_Off"))
			{
				// Call_Off stops the repeating CallCount before hiding the call panel.
				CancelInvoke("CallCount");
				Object_Call.SetActive(false);
				isActionCall = false;
				isActionAnimation = false;
				onNextCallback();
			}
			if(data.animation.Equals("Illust"))
			{
				isActionAnimation = true;
				mIllust_Type = data.illust_type;

				// Illustration names combine episode, route and the row's illust value: episode 2,
				// route 1, illust 3 gives illust_ep_2_1_3. The next row loads only when
				// onClickIllustNMinicut runs.
				string __path = string.Format("illust_ep_{0}_{1}_{2}", mEP_Index, mCh_Type, data.illust); 

				StartCoroutine(IllustNMinCut(mIllust_Type, __path));
				
			}
			
			if(data.animation.Equals("Kakao_Off_FadeIn"))
			{
				// Sets the flag that makes onNextCallback ignore advances, then starts Base's
				// two-step fade. Kakao_Off_FadeOut is what later clears the flag and advances.
				Kakao_Off_FadeIn_Action = true;
				StartCoroutine(Base.Instance.FadeInOutCoroutine_Two(0.5f, 1f, 0.5f, 1f));
			}

			
		}
	}



	/// <summary>
	/// Switches the invisible holder off for 0.2 s and then on again.
	/// </summary>
	private IEnumerator InvisibleOnOff()
	{	
		Invisible_L.SetActive(false);
		yield return new WaitForSeconds (0.2f);
		Invisible_L.SetActive(true);
	}
	/// <summary>
	/// Clears isActionSpine after a fixed delay, for actions that have no Spine Complete handler.
	/// </summary>
	private IEnumerator CoroutineIsActionSpine(float duration)
	{
		yield return new WaitForSeconds (duration);
		isActionSpine = false;
	}

	/// <summary>
	/// First fade handler: empties the chat table, resets its position and hides the panel.
	/// </summary>
	private void Kakao_Off_FadeIn()
	{
		NGUITools.DestroyChildren (Table_Kakao.gameObject.transform); 
		Table_Kakao.repositionNow = true;
		Table_Kakao.transform.localPosition = new Vector3(0f, 383f,0f);
		Object_Kakao.SetActive(false);
	}

	/// <summary>
	/// Second fade handler: clears the chat-off flags and advances. The flag must be cleared first,
	/// or onNextCallback would return without moving.
	/// </summary>
	private void Kakao_Off_FadeOut()
	{
		Kakao_Off_FadeIn_Action = false;
		isActionKatalk = false;
		isActionAnimation = false;
		onNextCallback();
	}


	private IEnumerator CoroutineClearKakaoOff ()
	{

		yield return new WaitForSeconds (2);
		Kakao_Off_FadeIn_Action = false;
		isActionKatalk = false;
		isActionAnimation = false;
	}

	/// <summary>
	/// FadeIn row: shows the fade sprite, starts its alpha tween and advances after 1.5 s.
	/// </summary>
	IEnumerator _IngameFadeIn()
	{
		mSprite_FadeInOut.SetActive(true);
		startAlpha(mSprite_FadeInOut, 0.5f, 0f, 1f);
		yield return new WaitForSeconds(1.5f);
		onNextCallback();
	}

	/// <summary>
	/// FadeOut row: runs the reverse alpha tween, hides the sprite after 1.1 s and unblocks taps.
	/// It does not advance.
	/// </summary>
	IEnumerator _IngameFadeOut()
	{
		startAlpha(mSprite_FadeInOut, 0.7f, 1f, 0f);
		yield return new WaitForSeconds(1.1f);
		mSprite_FadeInOut.SetActive(false);
		isActionAnimation = false;
	}

	#endregion

	#region CHOICE
	private void addChoiceDefalut()
	{
		// Builds the menu in a coroutine so that clicks stay blocked for 0.7 s after it appears.
		StartCoroutine (isActionAddChoice());
	}
	
	/// <summary>
	/// Fills the action menu. action_num is 1-based, so action_num 2 marks button 1 as the paid
	/// option. If that choice was bought before, the button shows the hint sprite and white text
	/// without a price; otherwise it shows the Gem badge with action_price. The other buttons hide
	/// the badge.
	/// </summary>
	private void addChoiceAction()
	{
		setSkipButton(false);
		mTalkWidget.SetActive(false);
		mBtn_Choice_Action[0].transform.FindChild("Label_Text").GetComponent<UILabel>().text = 
			mListEPStory [mIngameIndex].choice_1_text;
		mBtn_Choice_Action[1].transform.FindChild("Label_Text").GetComponent<UILabel>().text = 
			mListEPStory [mIngameIndex].choice_2_text;
		mBtn_Choice_Action[2].transform.FindChild("Label_Text").GetComponent<UILabel>().text = 
			mListEPStory [mIngameIndex].choice_3_text;

		int __actionNum = mListEPStory [mIngameIndex].action_num - 1;

		for(int i = 0; i < 3; i++)
		{
			if(__actionNum == i)
			{//액션 선택지 일 때


				if(UserInfoManager.instance().getSaveActionChoice(mEP_Index,mEP_Story_Index,mListEPStory[mIngameIndex].choice_num))
				{ //에피소드와 스토리 인덱스 번호 ,선택지에서 액션선택지를 누른 적이 있을 경우
					
					mBtn_Choice_Action[i].transform.Find ("Gem").gameObject.SetActive (false);					

					mBtn_Choice_Action [i].transform.FindChild ("Label_Text").GetComponent<UILabel> ().color = Integers.COLOR_WHITE;
					mBtn_Choice_Action[i].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk_hint");
					
				}
				else
				{ //누른적이 없을 경우
					mBtn_Choice_Action[i].transform.Find ("Gem").gameObject.SetActive (true);


					mBtn_Choice_Action[i].GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk");

					mBtn_Choice_Action[i].transform.Find ("Gem").FindChild ("Label").GetComponent<UILabel> ().text = mListEPStory [mIngameIndex].action_price.ToString ();
				}

			}
			else
			{
				mBtn_Choice_Action[i].transform.Find ("Gem").gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Enables each route's ending button when its affection reaches Integers.ENDING_LOVE for this
	/// episode. Bought closers add a bonus. For example, a saved 55 with closer 3 only gives 75:
	/// with a threshold of 70 the button is enabled with the talk sprite; below the threshold it
	/// gets the x sprite, shows 75% and loses its collider.
	/// </summary>
	private void addChoiceEnding()
	{
		setSkipButton(false);
		mTalkKakaoWidget.SetActive(false);

		Object_Choice_Ending.SetActive(true);
		Object_Choice_Ending.transform.localPosition = new Vector2(0, 18);
		int myCharming = 0;

		if (UserInfoManager.instance ().getSaveBuyCloser(2)) 
		{
			myCharming = 10;
		}

		if (UserInfoManager.instance ().getSaveBuyCloser(3)) 
		{
			myCharming = 20;
		}
		// Each check overwrites the earlier value rather than adding to it: closer 2 gives 10,
		// closer 3 gives 20, and both give 30.
		if(UserInfoManager.instance().getSaveBuyCloser(2) && UserInfoManager.instance().getSaveBuyCloser(3)) 
		{
			myCharming = 30;
		}

		for(int i = 0; i < 3; i++)
		{
			int __crrLove = UserInfoManager.instance().getSaveLovePoint(mEP_Index, i) + myCharming;

			Debug.Log ("crrLove :   //  myCharming : " + myCharming);

			if(Integers.ENDING_LOVE[mEP_Index,i] <= __crrLove)
			{
				mBtn_Choice_Ending[i].normalSprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk");
				mBtn_Choice_Ending[i].transform.FindChild("Love").gameObject.SetActive(false);
				mBtn_Choice_Ending[i].transform.FindChild("Name").GetComponent<UILabel>().color = Integers.COLOR_ENDING_NAME;
				mBtn_Choice_Ending[i].GetComponent<BoxCollider2D>().enabled = true;

			}
			else
			{
				mBtn_Choice_Ending[i].normalSprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk_x");
				mBtn_Choice_Ending[i].transform.FindChild("Love").gameObject.SetActive(true);
				mBtn_Choice_Ending[i].transform.FindChild("Love").FindChild("Percent").GetComponent<UILabel>().text = string.Format("{0}%",__crrLove);
				mBtn_Choice_Ending[i].transform.FindChild("Name").GetComponent<UILabel>().color = Integers.COLOR_WHITE;
				mBtn_Choice_Ending[i].GetComponent<BoxCollider2D>().enabled = false;


			}
		}

		
	}
	
	/// <summary>
	/// Fills the default menu and finds the best option. Only points strictly above the running max
	/// win, so the first of equal points wins, and points all at or below 0 give index 0; for
	/// example, 3, 5, 5 gives max 5 at index 1. If the glass is bought for this episode, that
	/// button gets the hint sprite and white text and the glass button hides; otherwise all three
	/// buttons use the plain sprite and the glass button shows.
	/// </summary>
	public IEnumerator isActionAddChoice()
	{
		isActionChoice = true;
		setSkipButton(false);
		mTalkWidget.SetActive(false);
		int max = 0;
		int index = 0;
		
		int[] point = 
		{
			mListEPStory[mIngameIndex].choice_love_point_1,
			mListEPStory[mIngameIndex].choice_love_point_2,
			mListEPStory[mIngameIndex].choice_love_point_3
		};
		
		string[] btn_text =
		{
			mListEPStory[mIngameIndex].choice_1_text,
			mListEPStory[mIngameIndex].choice_2_text,
			mListEPStory[mIngameIndex].choice_3_text
		}; 
		
		for(int i = 0; i < 3; i++)
		{
			if(point[i] > max)
			{
				max = point[i];
				index = i;
			}
		}
		
		for(int i = 0; i < 3; i++)
		{			
			if(!UserInfoManager.instance().getSaveGlass(mEP_Index) )
			{//돋보기 없음, 모두 일반 버튼							
				mBtn_Choice_Defalut[i].GetComponent<UIButton>().normalSprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk");
				mBtn_Choice_Defalut[i].transform.FindChild("Label_Text").GetComponent<UILabel>().text = btn_text[i];
			}
			else
			{
				for(int j =0; j < 3; j++)
				{
					if(j == index)
					{
						mBtn_Choice_Defalut[j].GetComponent<UIButton>().normalSprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk_hint");
						mBtn_Choice_Defalut[j].transform.FindChild("Label_Text").GetComponent<UILabel>().text = btn_text[j];
						mBtn_Choice_Defalut[j].transform.FindChild("Label_Text").GetComponent<UILabel>().color = Integers.COLOR_WHITE;
					}
					else
					{
						mBtn_Choice_Defalut[j].GetComponent<UIButton>().normalSprite2D = Resources.Load<Sprite>("Image/Choice/p05_btn_talk");
						mBtn_Choice_Defalut[j].transform.FindChild("Label_Text").GetComponent<UILabel>().text = btn_text[j];
					}
				}
			}
			
		}

		if (UserInfoManager.instance().getSaveGlass(mEP_Index))
		{
			mBtn_Glass.gameObject.SetActive(false);
		}
		else
		{
			mBtn_Glass.gameObject.SetActive(true);
		}
		mSelectBtnMaxIndex = index;
		mSelectBtnMaxPoint = max;

		Debug.Log("max : " + max + " // mSelectBtnMax : " + mSelectBtnMaxPoint);
		Debug.Log("index : " + index + " // mSelectBtnIndex : " + mSelectBtnMaxIndex);

		
		// Clicks that arrive during the first 0.7 s are refused by isActionChoice.
		yield return (new WaitForSeconds(0.7f));
		isActionChoice = false;
		
	}

	/// <summary>
	/// Button names end in the index, so Choice_2 gives 2 through Substring(7) and uses
	/// choice_love_point_3. The branch tag becomes index + 1, and onChoiceLogic saves the pick and
	/// shows its points.
	/// </summary>
	public void onClickDefalutChoice(GameObject button)
	{
		if(isActionChoice)
		{
			return;
		}

		int _choiceNum = int.Parse (button.name.Substring(7));

		if(button.name.Equals("Choice_0"))
			mChoiceLove = mListEPStory[mIngameIndex].choice_love_point_1;
		if(button.name.Equals("Choice_1"))
			mChoiceLove = mListEPStory[mIngameIndex].choice_love_point_2;
		if(button.name.Equals("Choice_2"))
			mChoiceLove = mListEPStory[mIngameIndex].choice_love_point_3;

		isActionChoice = true;
		mTag = _choiceNum + 1;
		mSelectChoice = _choiceNum;
		onChoiceLogic(mEP_Index, mEP_Story_Index, mSelectChoice, mChoiceLove);
	}
	
	/// <summary>
	/// The route index from the button name (Choice_1 gives route 1) becomes mCh_Type, and
	/// reSettingData loads that ending. isActionChoice stays set until reSettingData clears it.
	/// </summary>
	public void onClickEndingChoice( GameObject button)
	{

		if(isActionChoice)
		{
			return;
		}
		if(button.name.Equals("Choice_0"))
		{
			
		}
		if(button.name.Equals("Choice_1"))
		{
			
		}
		if(button.name.Equals("Choice_2"))
		{
			
		}
		if(button.name.Equals("Choice_3"))
		{
			
		}
		isActionChoice = true;
		mCh_Type = int.Parse(button.name.Substring(7)) ;
		
		StartCoroutine(reSettingData(mEP_Index, mCh_Type));
	}

	/// <summary>
	/// Opens the glass purchase popup for this episode at Integers.Price_Glass.
	/// </summary>
	public void onClickGlass()
	{
		Base.Instance.openPopup_Glass(mEP_Index,Integers.Price_Glass);
	}
	#endregion

	#region KAKAO
	/// <summary>
	/// Hides the portrait box and opens the chat panel with its AlphaPositionUp animation; does
	/// nothing when the panel is already open.
	/// </summary>
	private void createKakao()
	{
		if(!Object_Kakao.activeSelf)
		{
			if(mTalkBox_Other.activeSelf)
			{
				mTalkBox_Other.SetActive(false);
			}
			Object_Kakao.SetActive(true);
			Object_Kakao.GetComponent<Animator>().Play("AlphaPositionUp");
		}

	}
	#endregion
	#region CALL
	private void createCall()
	{
		if(!Object_Call.activeSelf)
		{
			// Opens the call panel with AlphaPositionUp only when it is closed; later call rows
			// reuse it.
			Object_Call.SetActive(true);
			Object_Call.GetComponent<Animator>().Play("AlphaPositionUp");
		}

	}

	/// <summary>
	/// Appends one chat bubble and applies the row's background, BGM and effect with the same rules
	/// as IngameLayout. The chat skip button appears only for cleared episodes.
	/// </summary>
	private void kakaoLayout(xmlData data)
	{

		if(UserInfoManager.instance().getSaveClearEpisode(mEP_Index))
		{
			mBtn_Kakao_Skip.SetActive(true);
		}
		else
		{
			mBtn_Kakao_Skip.SetActive(false);
		}
		if(!data.katalk_title.Equals(string.Empty))
		{
			Object_Kakao.transform.FindChild("_bg").FindChild("Label_Title").GetComponent<UILabel>().text = data.katalk_title;
		}
		//배경
		
		if (!data.background.Equals (string.Empty)) 
		{
			mBackground = data.background;

			var __newImage = Singleton<AssetBundleManager>.Instance.getObject(mBackground, typeof(Sprite)) as Sprite;
			Object_Background.GetComponent<UI2DSprite>().sprite2D = __newImage;
		}
		
		//BGM
		if (!data.bgm.Equals (string.Empty)) 
		{
			if(data.bgm.Equals(mBgm))
			{

			}
			else
			{
				Base.Instance.SoundPlayBgmSE ("BGM", data.bgm);
			}


		}
		
		//SE
		if (!data.se.Equals (string.Empty)) 
		{
			mSE = data.se;
			Base.Instance.SoundPlayBgmSE ("SE", data.se);
		}
		else
		{
			if(!mSE.Equals(string.Empty))
			{
				AudioController.Stop(mSE);
				mSE = string.Empty;
			}
		}


		// Names containing ### mark the player's own messages, which get a right bubble with only
		// the text. Other names get a left bubble with the profile image from changeKakaoName, the
		// name and the message, plus a sound.
		if(data.name.Contains("###"))
		{
			
			GameObject __item = Resources.Load ("Prefab/TalkBox/Prefab_Kakao_Right") as GameObject;
			GameObject __listItem = Instantiate (__item);
			__listItem.transform.parent = Table_Kakao.transform;
			// Reparenting through transform.parent keeps the world scale, so the local scale is
			// set back to 1 afterwards.
			__listItem.transform.localScale = new Vector3(1, 1, 1);
			
			string __message = data.message.ToString();
			__listItem.transform.FindChild("Label").GetComponent<UILabel>().text = __message;
			
		}
		else
		{
			GameObject __item = Resources.Load ("Prefab/TalkBox/Prefab_Kakao_Left") as GameObject;
			GameObject __listItem = Instantiate (__item);
			__listItem.transform.parent = Table_Kakao.transform;
			__listItem.transform.localScale = new Vector3(1, 1, 1);
			
			string __path = string.Format ("Image/Kakao/{0}", changeKakaoName(data.name));
			
			__listItem.transform.FindChild ("img").GetComponent<UI2DSprite> ().sprite2D = Resources.Load<Sprite> (__path);
			__listItem.transform.FindChild("name").GetComponent<UILabel>().text = data.name;
			string __message = data.message.ToString();
			__listItem.transform.FindChild("Label").GetComponent<UILabel>().text = __message;
			
			Base.Instance.SoundPlayBgmSE("SE","se_2");
			
			
		}
		// Lets the table lay out the new bubble.
		Table_Kakao.repositionNow = true;
	}
	
	private IEnumerable kakaoCoroutine(xmlData Data)
	{
		
		kakaoLayout(Data);				
		
		yield return new WaitForSeconds(1f);
		
		
		
		onNextCallback();
	}
	#endregion

	#region CHOICE

	/// <summary>
	/// Handles a tap in the action menu. A tap on the paid option either reuses an earlier purchase
	/// or buys it, adding its affection points or the difference from an earlier pick and showing
	/// the gain. A tap on a free option is saved the first time; after that, only the saved option
	/// can be taken again. Accepted taps end in a love-point effect or an advance.
	/// </summary>
	public void onClickActionChoice(GameObject button)
	{
		if(isActionChoice)
		{
			return;
		}
		isActionChoice = true;
		
		int[] action_point = 
		{
			mListEPStory[mIngameIndex].choice_love_point_1,
			mListEPStory[mIngameIndex].choice_love_point_2,
			mListEPStory[mIngameIndex].choice_love_point_3
		};

		int _btnNum = int.Parse(button.name.Substring(7));

		int _action_num = mListEPStory[mIngameIndex].action_num;
		Debug.Log ("mListEPStory[mIngameIndex].action_num : " + mListEPStory [mIngameIndex].action_num + "  버튼 번호 : " + _btnNum);

		// _btnNum is 0-based and action_num is 1-based, so button 1 is the paid one when
		// action_num is 2.
		if (_btnNum + 1 == _action_num) 
		{

			
			//액션선택지본적 있을때
			if(UserInfoManager.instance().getSaveActionChoice(mEP_Index,mEP_Story_Index,mListEPStory[mIngameIndex].choice_num))
			{

					

				// Bought earlier, but the selection flags are cleared (initData resets them after
				// an ending): the full points are added again, as for a first pick.
				if(!UserInfoManager.instance().getSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num))
				{
					Debug.Log("다시 시작했을때 액션택택지는 가지고 있지만 해당 선택지 선택한게 초기화 되므로 이걸 다시 한번 체크");
					mChoiceLove = action_point[_action_num - 1];
					
					UserInfoManager.instance().setSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,action_point[_btnNum]);
					UserInfoManager.instance().setSaveLovePoint(mEP_Index, mCh_Type,UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type) + mChoiceLove);
					UserInfoManager.instance().setSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, true);


					Debug.Log("한번도 선택 안함 // 누른호감도저장 : " + UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,_btnNum));

					addLovePointAction(_btnNum);
					setTopUI(false);
					
				}

				else 
				{
					int _beforePoint = UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory [mIngameIndex].choice_num);
					int _pointPlus 	 = action_point[_btnNum];


					// Bought and picked before: only the difference is added. For example, earlier
					// 2 and now 8 gives affection +6, a saved point of 8, and +6 shown. With equal
					// points nothing is added and the script advances.
					if(_beforePoint != _pointPlus)
					{ 
						int _beforeMinusPlus = _pointPlus - _beforePoint;
						int love = UserInfoManager.instance ().getSaveLovePoint (mEP_Index, mCh_Type);

						UserInfoManager.instance ().setSaveLovePoint (mEP_Index, mCh_Type, love + _beforeMinusPlus);
						UserInfoManager.instance ().setSaveSelectChoiceBtnPoint (mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, action_point [_btnNum]);
						UserInfoManager.instance ().setSaveSelectChoiceNum (mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, true);
						UserInfoManager.instance ().setSaveSelectChoiceBtnIndex (mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, _btnNum);

						mChoiceLove = _beforeMinusPlus;

						addLovePointAction (_btnNum);
						setTopUI (false);
					} 

					else
					{
						setTopUI(false);


						isActionAnimation = true;
						onNextCallback();
					}
				}

			}

			else
			{
				int __price = mListEPStory[mIngameIndex].action_price;
				Debug.Log("돈없긔^^ // price : " + __price);

				// Not bought yet: with too few gems, the purchase popup opens and the menu accepts
				// clicks again.
				if(UserInfoManager.instance().getGem() < __price)
				{
					Base.Instance.openPopup_EmptyGem("보석이 부족합니다.\n무료충전소로 이동할까요?");
					isActionChoice = false;
				}
				else
				{
					if(!UserInfoManager.instance().getSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num))
					{
						mChoiceLove = action_point[_action_num - 1];

						UserInfoManager.instance().setSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,action_point[_btnNum]);
						UserInfoManager.instance().setSaveLovePoint(mEP_Index, mCh_Type,UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type) + mChoiceLove);
						UserInfoManager.instance().setSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, true);

						Debug.Log("한번도 선택 안함 // 누른호감도저장 : " + UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,_btnNum));


					}
					else
					{	//선택을했는데 액선 선택지 다시 살경우
						Debug.Log("선택했는데 액선 선택지 다시 살 경우");
						int _beforeSelectPoint = UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num);
						int __love = UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type);

						Debug.Log("beforeSelectPoint : " + _beforeSelectPoint + "///////////////////// : " + (_beforeSelectPoint - action_point[(_action_num - 1)]));
						// Buying after an earlier pick adds the absolute difference: earlier 3 and
						// action 10 gives +7, and earlier 12 and action 10 gives +2.
						mChoiceLove = Mathf.Abs(_beforeSelectPoint - action_point[(_action_num - 1)]);
						Debug.Log("Mathf.Abs(beforeSelectPoint - action_point[(action_num - 1)]) : " + Mathf.Abs(_beforeSelectPoint - action_point[(_action_num - 1)]));

						UserInfoManager.instance().setSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,action_point[_btnNum]);
						UserInfoManager.instance().setSaveLovePoint(mEP_Index, mCh_Type, __love + mChoiceLove);


					}

					// After a purchase: marks it bought, shows the gain on the paid button, plays
					// the gem sound, takes the price and refreshes the shared UI.
					UserInfoManager.instance().setSaveActionChoice(mEP_Index,mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,true);
					addLovePointAction(_action_num - 1);
					setTopUI(false);
					Base.Instance.SoundPlayBgmSE("SE","se_gem_min");
					UserInfoManager.instance().setMinusGem(__price);
					Base.refresh();
					isActionNowActionBtn = true;
					isActionAnimation = true;

					Debug.Log("액션선택지 다른 버튼들 " + _action_num + " :  // mChoiceLove 점수 : " + mChoiceLove + "  // 저장된 내 점수 : " + UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory [mIngameIndex].choice_num) + " // 플러스할점수 : " +mChoiceLove);
				}
			}


		} 
		else
		{
		
			// Free option, first pick: saves index, points and affection, then moves the cursor
			// one row on before the effect. The effect's end advances again, so the row right
			// after the menu is not shown.
			if(!UserInfoManager.instance().getSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num))
			{
				mChoiceLove = action_point[_btnNum];
				
				UserInfoManager.instance().setSaveSelectChoiceNum(mEP_Index, mEP_Story_Index, mListEPStory [mIngameIndex].choice_num, true);
				UserInfoManager.instance().setSaveSelectChoiceBtnIndex(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,_btnNum);
				UserInfoManager.instance().setSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,mListEPStory[mIngameIndex].choice_num,mChoiceLove);
				UserInfoManager.instance().setSaveLovePoint(mEP_Index, mCh_Type,UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type) + mChoiceLove);

				Debug.Log("LLLLLLL   mChoiceLove : " + mChoiceLove + "// num : " + _btnNum + " // 저장된선택지점수 : " + UserInfoManager.instance().getSaveSelectChoiceBtnPoint(mEP_Index, mEP_Story_Index,_btnNum));

				mIngameIndex++;


				addLovePointAction(_btnNum);
				setTopUI(false);
			}
			else
			{
				Debug.Log("저장 번호 : " + UserInfoManager.instance().getSaveSelectChoiceBtnIndex(mEP_Index,mEP_Story_Index,mListEPStory [mIngameIndex].choice_num) + " // 누른 인덱스 : " + _btnNum);
				// Free option already picked: only the saved option advances, again passing over
				// the next row. Any other tap is ignored and unblocks the menu.
				if(UserInfoManager.instance().getSaveSelectChoiceBtnIndex(mEP_Index,mEP_Story_Index, mListEPStory[mIngameIndex].choice_num) == _btnNum)
				{

					
					
					mIngameIndex++;
					onNextCallback();
					mTalkWidget.SetActive(true);
					setTopUI(false);
				}
				else
				{
					isActionChoice = false;
					return;
					
				}
			}
			

		}
		Base.Instance.SoundPlayBgmSE("SE","se_select_btn");

	}

	/// <summary>
	/// Advances the call, ignoring taps that come within 0.3 s of the previous one.
	/// </summary>
	public void onClickCall()
	{
		if(isActionCall)
		{
			return;
		}
		isActionCall = true;
		Invoke("_isActionCall", 0.3f);
		
		
		
		onNextCallback();
		
	}
	private void _isActionCall ()
	{
		isActionCall = false;
	}
	
	/// <summary>
	/// Updates the call panel from a call row, fading in name and message. The name is left
	/// unchanged when it is empty or equals the literal compared here, and so is the message when
	/// that name comes with no message. E_C rows show the message in the explain overlay instead. A
	/// Count animation starts CallCount at once and then every second.
	/// </summary>
	private void callLayout(xmlData _data)
	{
		
		if(!_data.name.Equals(string.Empty) && !_data.name.Equals("해설") )
		{
			startAlpha(mLabel_Call_Name.gameObject, 0.5f, 0f, 1f);
			mLabel_Call_Name.text = _data.name;
		}
		if(!_data.message.Equals(string.Empty) || !_data.name.Equals("해설") )
		{
			startAlpha(mLabel_Call_Message.gameObject, 0.5f, 0f, 1f);
			mLabel_Call_Message.text = _data.message;
		}
		if(_data.talk_type.Equals("E_C"))
		{
			mCall_Explain.SetActive(true);
			mLabel_Call_Message.text = string.Empty;
			mCall_Explain.transform.FindChild("Label").GetComponent<UILabel>().text = _data.message;
		}
		else
		{
			mCall_Explain.SetActive(false);
		}
		
		if(!_data.character_L_face.Equals(string.Empty))
		{
			mAdress.sprite2D = Resources.Load<Sprite>("Image/Call/" + _data.character_L_face);
		}
		
		if(_data.animation.Equals("Count"))
		{
			InvokeRepeating("CallCount", 0, 1);

		}
	}
	
	/// <summary>
	/// Ticks once per second. For example, countTime 59 shows 00:59. The next tick finds 60, resets
	/// it to 0 and raises the minutes, showing 01:00, and countTime then moves to 1.
	/// </summary>
	private void CallCount()
	{
		if(countTime >= 60)
		{
			countTime = 0;
			timeM++;
			mLabel_Time.text = string.Format("{0:D2}:{1:D2}", timeM,countTime);
		}
		else
		{
			mLabel_Time.text = string.Format("{0:D2}:{1:D2}", timeM,countTime);
		}
		countTime++;
		
	}
	#endregion

	#region ILLUST AND MINICUT
	/// <summary>
	/// Shows the illustration popup, hides both menus and keeps taps blocked for 3.5 s. It does not
	/// advance; onClickIllustNMinicut does that once the flag is cleared.
	/// </summary>
	private IEnumerator IllustNMinCut(string type, string img)
	{
		isActionAnimation = true;
		Object_Choice_Action.SetActive(false);
		Object_Choice_Defalut.SetActive(false);

		Base.Instance.openPopup_Illust(type, img);

		Debug.Log("일러스트 또는 미니컷 3초간 유지");
		yield return new WaitForSeconds(3.5f);
		Debug.Log("이미지 제거 후 onNextCallback 실행");
		isActionAnimation = false;
		isActionChoice = false;
		mTalkWidget.SetActive(true);
	}
	
	/// <summary>
	/// Refused while the illustration is still held; after that it hides the illustration and
	/// advances.
	/// </summary>
	public void onClickIllustNMinicut()
	{
		if(isActionAnimation)
		{
			return;
		}
		
		mTalkWidget.SetActive(true);
		Object_Illust.SetActive(false);
		onNextCallback();
	}
	#endregion

	/// <summary>
	/// Spawns the +N effect with the current mChoiceLove on the default choice button at x 204.8.
	/// When its TweenPosition finishes, eventDelegate calls onRemoveHartProcess with the effect
	/// object, and that method advances the script.
	/// </summary>
	void addLovePoint(int index)
	{
		Base.Instance.SoundPlayBgmSE("SE","se_love_plus");
		
		GameObject __item = Resources.Load ("Prefab/Ingame/Prefab_Love_Point") as GameObject;
		GameObject __loveItem = Instantiate (__item);
		__loveItem.transform.parent = mBtn_Choice_Defalut[index].transform;
		__loveItem.transform.localScale = new Vector3(1, 1, 1);
		__loveItem.transform.localPosition = new Vector3(204.8f, 0, 0);
		
		__loveItem.name = "lovePoint";
		__loveItem.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("+{0}",mChoiceLove);
		
		__loveItem.GetComponent<TweenPosition>().onFinished.Add(eventDelegate(__loveItem, "onRemoveHartProcess"));
		


	}

	/// <summary>
	/// Same effect on an action button. A gain of exactly 5 ends in onRemoveHartZero, and any other
	/// gain in onRemoveHartProcessAction.
	/// </summary>
	void addLovePointAction(int index)
	{
		Base.Instance.SoundPlayBgmSE("SE","se_love_plus");
		
		GameObject __item = Resources.Load ("Prefab/Ingame/Prefab_Love_Point") as GameObject;
		GameObject __loveItem = Instantiate (__item);
		__loveItem.transform.parent = mBtn_Choice_Action[index].transform;
		__loveItem.transform.localScale = new Vector3(1, 1, 1);
		__loveItem.transform.localPosition = new Vector3(204.8f, 0, 0);
		
		__loveItem.name = "lovePoint";
		__loveItem.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("+{0}",mChoiceLove);
		
		if(mChoiceLove == 5)
		{
			__loveItem.GetComponent<TweenPosition>().onFinished.Add(eventDelegate(__loveItem, "onRemoveHartZero"));
		}
		else
		{
			__loveItem.GetComponent<TweenPosition>().onFinished.Add(eventDelegate(__loveItem, "onRemoveHartProcessAction"));
		}


	}

	/// <summary>
	/// End of a choice effect: the shown points join mChoicePlusLove, which the affection popup
	/// later receives, and the menu state is reset before advancing.
	/// </summary>
	public void onRemoveHartProcess(GameObject gui)
	{
		mChoicePlusLove += mChoiceLove;
		mChoiceLove = 0;
		isActionChoice = false;
		Destroy(gui);
		onNextCallback();
		setSkipButton(true);
		mTalkWidget.SetActive(true);
		Debug.Log("mSelctPlusLove : " + mChoicePlusLove);
	}
	/// <summary>
	/// Action version: also clears isActionAnimation, which the purchase path set.
	/// </summary>
	public void onRemoveHartProcessAction(GameObject gui)
	{
		mChoicePlusLove += mChoiceLove;
		mChoiceLove = 0;
		isActionChoice = false;
		isActionAnimation = false;
		Destroy(gui);
		
		setSkipButton(true);
		onNextCallback();
		mTalkWidget.SetActive(true);
	}

	/// <summary>
	/// Same resets as onRemoveHartProcessAction, with the skip button updated after the advance.
	/// </summary>
	public void onRemoveHartZero(GameObject gui)
	{
		mChoicePlusLove += mChoiceLove;
		mChoiceLove = 0;
		isActionChoice = false;
		isActionAnimation = false;
		Destroy(gui);
		onNextCallback();
		setSkipButton(true);
		
		mTalkWidget.SetActive(true);
	}
	
	/// <summary>
	/// Shows one slot talk box. Its position is taken from Integers.INGAME_TALK_M_POSITION at
	/// changePosition's index, or is (-100, 0, 0) when the name contains the invisible marker. The
	/// box sprite is Image/TalkBox/M_&lt;code&gt; or T_&lt;code&gt; and the name plate
	/// N_&lt;code&gt;, using changeName. An entrance tween, rising 20 units with an alpha fade,
	/// plays only when the speaker differs from mTempName.
	/// </summary>
	private void createTalkBoxM(xmlData data, string talk_type, GameObject talkbox)
	{	
		talkbox.SetActive(true);
		
		int __pos = changePosition( data.name);
		string __name = changeName (data.name);

		string __talk = string.Empty;

		if(data.name.Contains("(투명)"))
		{
			talkbox.transform.localPosition = new Vector3(-100f, 0f, 0f);
		}
		else
		{
			talkbox.transform.localPosition = Integers.INGAME_TALK_M_POSITION[__pos];
		}


		
		string __path = string.Format ("Image/TalkBox/N_{0}", __name);
		if(talk_type.Equals("M"))
		{
			__talk = string.Format ("Image/TalkBox/M_{0}", __name);
		}
		else
		{
			__talk = string.Format ("Image/TalkBox/T_{0}", __name);
		}

		talkbox.transform.FindChild ("Box").GetComponent<UIButton>().normalSprite2D = Resources.Load<Sprite> (__talk);
		
		string __message = data.message;
		
		// Messages of up to 10 characters get 20 spaces appended, so a 4-character line becomes 24
		// characters.
		if(data.message.Length <= 10)
		{
			string empty = new string(' ', 20);
			__message = string.Format("{0}{1}",__message, empty);
		}
		
		talkbox.transform.FindChild ("Box").FindChild("Name").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite> (__path);

		if(!mTempName.Equals(data.name))
		{
			mTempName = data.name;
			float x = talkbox.transform.localPosition.x;
			float y = talkbox.transform.localPosition.y;
			float z = talkbox.transform.localPosition.z;
			
			talkbox.GetComponent<TweenPosition>().enabled =  true;
			talkbox.GetComponent<TweenPosition>().ResetToBeginning();
			talkbox.GetComponent<TweenPosition>().from  = new Vector3(x,y - 20f,z);
			talkbox.GetComponent<TweenPosition>().to  = new Vector3(x,y,z);
			talkbox.GetComponent<TweenPosition>().PlayForward();
			
			talkbox.GetComponent<TweenAlpha>().enabled = true;
			talkbox.GetComponent<TweenAlpha>().ResetToBeginning();
			talkbox.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			if(data.name.Contains("(투명)"))
			{
				talkbox.transform.localPosition = new Vector3(-100f, 0f, 0f);
			}
			else
			{
				talkbox.transform.localPosition = Integers.INGAME_TALK_M_POSITION[__pos];
			}
		}




		talkbox.transform.FindChild ("Label_Box").GetComponent<UILabel>().text = __message;
		
		// An empty message leaves the slot box hidden, though it is still remembered as the last
		// box.
		if(data.message.Equals(string.Empty))
		{
			talkbox.SetActive(false);
		}

		mTempTalkBox = talkbox;
		
	}
	
	/// <summary>
	/// Portrait box for O rows. It hides the talk panel and all M and T slot boxes, replays its
	/// alpha and position tweens for a new speaker, loads Image/Chracter/&lt;character_O&gt; at
	/// native pixel size, and sets name and message. It is not kept in mTempTalkBox, so skips hide
	/// it separately.
	/// </summary>
	private void createOtherBox(xmlData data, GameObject talkbox)
	{
		mTalkWidget.SetActive(false);
		talkbox.SetActive(true);
		
		mTalkBox_L_T.SetActive(false);
		mTalkBox_C_T.SetActive(false);
		mTalkBox_R_T.SetActive(false);
		
		mTalkBox_L_M.SetActive(false);
		mTalkBox_C_M.SetActive(false);
		mTalkBox_R_M.SetActive(false);
		
		if(!mTempName.Equals(data.name))
		{
			mTempName = data.name;
			talkbox.GetComponent<TweenAlpha>().ResetToBeginning();
			talkbox.GetComponent<TweenAlpha>().PlayForward();
			talkbox.GetComponent<TweenPosition>().ResetToBeginning();
			talkbox.GetComponent<TweenPosition>().PlayForward();
		}
		
		string __chPath = string.Format("Image/Chracter/{0}", data.character_O);

		talkbox.transform.FindChild("Ch_Crop").FindChild("Character").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(__chPath);
		talkbox.transform.FindChild("Ch_Crop").FindChild("Character").GetComponent<UI2DSprite>().MakePixelPerfect();

		talkbox.transform.FindChild("Box").FindChild("bg").FindChild("_box").FindChild("Name").FindChild("Label").GetComponent<UILabel>().text = data.name;
		talkbox.transform.FindChild("Box").FindChild("bg").FindChild("_box").FindChild("Label").GetComponent<UILabel>().text = data.message;
		
	}
	
	
	
	/// <summary>
	/// Explain box for E rows. A new speaker restarts it by enabling its Animator and switching it
	/// off and on; the same speaker keeps it shown with alpha set to 1. The text is set in both
	/// cases.
	/// </summary>
	private void createExplaintBox(xmlData data, GameObject talkbox)
	{
		mTalkWidget.SetActive(false);
		mTalkBox_L_T.SetActive(false);
		mTalkBox_C_T.SetActive(false);
		mTalkBox_R_T.SetActive(false);
		
		mTalkBox_L_M.SetActive(false);
		mTalkBox_C_M.SetActive(false);
		mTalkBox_R_M.SetActive(false);
		
		mTempTalkBox = talkbox;
		
		if(!mTempName.Equals(data.name))
		{
			mTempName = data.name;
			talkbox.GetComponent<Animator>().enabled = true;
			talkbox.SetActive(false);
			talkbox.SetActive(true);
			talkbox.transform.FindChild("Box").FindChild("Label_Box").GetComponent<UILabel>().text = data.message;
		}
		else
		{
			talkbox.SetActive(true);
			talkbox.GetComponent<AnimatedAlpha>().alpha = 1f;
			talkbox.transform.FindChild("Box").FindChild("Label_Box").GetComponent<UILabel>().text = data.message;
		}
		
	}
	
	
	
	
	/// <summary>
	/// Maps a speaker name to the sprite code used in talk box paths: the first listed substring
	/// the name contains wins, and names matching none use Other.
	/// </summary>
	private string changeName(string name)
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
		else if(name.Contains("하솔"))
		{
			return "Ha";
		}
		else if(name.Contains("꼬마마녀"))
		{
			return "Witch";
		}
		else if(name.Contains("경식"))
		{
			return "Gyeong";
		}
		else if(name.Contains("준경"))
		{
			return "Jun";
		}
		else if(name.Contains("신비"))
		{
			return "Sin";
		}
		else if(name.Contains("선호"))
		{
			return "Sun";
		}
		else
		{
			return "Other";
		}
		
	}
	
	/// <summary>
	/// Index into Integers.INGAME_TALK_M_POSITION, checked in a different order from changeName.
	/// Unknown names share index 0 with the first entry.
	/// </summary>
	private int changePosition(string name)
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
		else if(name.Contains("경식"))
		{
			return 4;
		}
		else if(name.Contains("꼬마마녀"))
		{
			return 5;
		}
		else if(name.Contains("준경"))
		{
			return 6;
		}
		else if(name.Contains("신비"))
		{
			return 7;
		}
		else if(name.Contains("선호"))
		{
			return 8;
		}
		else
		{
			return 0;
		}
		
	}
	
	
	
	/// <summary>
	/// Profile sprite under Image/Kakao for left bubbles. Unknown names fall back to the same
	/// sprite as the first entry.
	/// </summary>
	private string changeKakaoName(string name)
	{
		if(name.Contains("보빈"))
		{
			return "p11_profile_c1";
		}
		else if(name.Contains("다흰"))
		{
			return "p11_profile_c2";
		}
		else if(name.Contains("하솔"))
		{
			return "p11_profile_c3";
		}
		else if(name.Contains("경식"))
		{
			return "p11_profile_c4";
		}
		else if(name.Contains("창식"))
		{
			return "p11_profile_c0";
		}
		else if(name.Contains("예린"))
		{
			return "p11_profile_c5";
		}
		return "p11_profile_c1";
	}

	#region BUTTON
	/// <summary>
	/// Plain advance, limited only by onNextCallback's own checks.
	/// </summary>
	public void onClickNext ()
	{
		onNextCallback ();
	}
	
	/// <summary>
	/// Starts a talk skip and is refused while a skip, walk, animation or chat block is running. It
	/// hides the current box and the portrait box and clears the speaker so the next box animates.
	/// It then calls loadIngameData without moving the cursor; the skip loop there does the moving,
	/// and only when the last row was a talk row.
	/// </summary>
	public void onClickSkip()
	{
		if(mIsActionSkip)
		{
			Debug.LogError("mIsActionSkip is Playing");
			return;
		}
		if(isActionSpine)
		{
			Debug.LogError("isActionSpine is Playing");
			return;
		}
		if(isActionAnimation)
		{
			Debug.LogError("isActionSpine is Playing");
			return;
		}
		if(isActionKatalk)
		{
			Debug.LogError("isActionKatalk is Playing");
			return;
		}
		
		mIsActionSkip = true;
		
		if(mTempTalkBox != null)
		{
			mTempTalkBox.SetActive(false);
			mTempTalkBox = null;
			mTempName = string.Empty;
		}
		
		
		
		if(mTalkBox_Other != null)
		{
			mTalkBox_Other.SetActive(false);
		}
		
		
		loadIngameData();
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
		
	}
	
	/// <summary>
	/// Chat skip: the same checks and clean-up, after which loadIngameData moves past the current
	/// run of chat rows.
	/// </summary>
	public void onClickKakaoSkip()
	{
		if(mIsActionKakaoSkip)
		{
			Debug.LogError("mIsActionSkip is Playing");
			return;
		}
		if(isActionSpine)
		{
			Debug.LogError("isActionSpine is Playing");
			return;
		}
		if(isActionAnimation)
		{
			Debug.LogError("isActionSpine is Playing");
			return;
		}
		if(isActionKatalk)
		{
			Debug.LogError("isActionKatalk is Playing");
			return;
		}
		
		mIsActionKakaoSkip = true;
		
		if(mTempTalkBox != null)
		{
			mTempTalkBox.SetActive(false);
			mTempTalkBox = null;
			mTempName = string.Empty;
		}
		
		
		
		if(mTalkBox_Other != null)
		{
			mTalkBox_Other.SetActive(false);
		}
		
		
		loadIngameData();
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	}

	
	/// <summary>
	/// The current box is hidden even when the tap is then refused because a walk or animation is
	/// running.
	/// </summary>
	public void onClickTalkWidget()
	{
		if(mTempTalkBox != null)
		{
			mTempTalkBox.SetActive(false);
			mTempTalkBox = null;
		}
		
		if(isActionSpine)
		{
			
			Debug.LogError("Action Spine Play " + isActionSpine + " because Return");
			return;
		}
		if(isActionAnimation)
		{
			
			Debug.LogError("Action Animation Play" + isActionAnimation + " because Return");
			return;
		}
		
		
		Base.Instance.SoundPlayBgmSE("SE", "se_talk");
		onNextCallback();
	}
	
	/// <summary>
	/// Every advance goes through here. Nothing happens once the index is on the last row, or
	/// while the chat-off fade is running. During that fade, the fade callbacks advance the script
	/// instead.
	/// </summary>
	public void onNextCallback()
	{
		
		// Stops at the last row: with 20 rows the cursor goes no further than 19.
		if(mIngameIndex >= mListEPStory.Count - 1)
		{
			return;
		}
		
		if(Kakao_Off_FadeIn_Action)
		{
			return;
		}
		
		mIngameIndex ++;
		
		
		loadIngameData();
	}
	
	/// <summary>
	/// Dismisses a tapped box and advances, unless a walk or animation is running.
	/// </summary>
	public void onClickTalk(GameObject gui)
	{
		if(isActionAnimation)
		{
			Debug.LogError("Action Animation " + isActionAnimation + " Return");
			return;
		}
		if(isActionSpine)
		{
			Debug.LogError("Action Spine " + isActionSpine + " Return");
			return;
		}
		
		gui.SetActive(false);
		onNextCallback();
	}
	
	
	
	/// <summary>
	/// Explain box dismissal: stops its Animator (createExplaintBox enables it again), hides the
	/// box, shows the talk panel and advances.
	/// </summary>
	public void onClickTalkExplain(GameObject gui)
	{
		if(isActionAnimation)
		{
			Debug.LogError("Action Animation " + isActionAnimation + " Return");
			return;
		}
		if(isActionSpine)
		{
			Debug.LogError("Action Spine " + isActionSpine + " Return");
			return;
		}
		
		gui.GetComponent<Animator>().enabled = false;
		gui.SetActive (false);
		mTalkWidget.SetActive(true);
		mTempTalkBox = null;
		onNextCallback();
	}
	
	/// <summary>
	/// Portrait box dismissal checks only for animations, not for walks.
	/// </summary>
	public void onClickTalkOther(GameObject gui)
	{
		if(isActionAnimation)
		{
			return;
		}
		mTalkBox_Other.SetActive (false);
		mTalkWidget.SetActive(true);
		onNextCallback();
	}
	
	public void ChoiceRemoveHart(GameObject hart)
	{
		
		Destroy (hart);
	}
	
	#endregion

	/// <summary>
	/// Advances the chat, ignoring taps within 0.3 s of the previous one.
	/// </summary>
	public void onClickKakaoList()
	{
		if(isActionKatalk)
		{
			return;
		}
		isActionKatalk = true;
		Invoke("_isActionKatalk", 0.3f);
		onNextCallback();
	}
	
	private void _isActionKatalk ()
	{
		isActionKatalk = false;
	}
	/// <summary>
	/// Invoked two seconds after TwinkleOn to unblock taps.
	/// </summary>
	private void _isActionTwinkle ()
	{
		isActionSpine = false;
	}

	/// <summary>
	/// Instantiates the affection popup under this scene and registers it as a layer of the current
	/// scene. It then starts the popup's progress with this route's saved affection and the points
	/// gained this session in mChoicePlusLove.
	/// </summary>
	private void openPopup_LovePlus()
	{
		Popup_Love_Plus __popup = Instantiate(Resources.Load<Popup_Love_Plus>("Popup/Popup_Love_Plus"));
		__popup.transform.parent = this.transform;
		__popup.transform.localScale = new Vector3(1f, 1f, 1f);
		__popup.transform.localPosition = new Vector3(0f, 0f, 0f);
		__popup.gameObject.SetActive(true);
		BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().AddLayer(__popup);
		__popup.startProgress(mEP_Index,mCh_Type, UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type), mChoicePlusLove);
		Debug.Log("66666666666 : " + mChoicePlusLove);
	}

	/// <summary>
	/// Records an ending and resets the episode for another run, except when ch_index is 4, which
	/// only clears the potion talk flag. Otherwise it saves the ending, marks the episode cleared,
	/// opens the next one and zeroes affection of routes 0 to 2. It also clears stories 0 to 7 and
	/// their choices 0 to 2 (selected false, button -1, points 0). The writes use mEP_Index and
	/// mCh_Type; ep is not read, and ch_index only picks the case.
	/// </summary>
	public void initData(int ep, int ch_index)
	{
		if (ch_index == 4) 
		{
		} 
		else 
		{
			UserInfoManager.instance ().setSaveEnding (mEP_Index, mCh_Type, true);
			UserInfoManager.instance ().setSaveClearEpisode (mEP_Index, true);
			UserInfoManager.instance ().setSaveOpenEpisode (mEP_Index + 1, true);
			Debug.Log ("Save Ending : " + UserInfoManager.instance ().getSaveEnding (mEP_Index, mCh_Type));


			for(int i = 0; i < 3; i++)
			{
				UserInfoManager.instance().setSaveLovePoint(mEP_Index, i, 0);
			}
			for(int i = 0; i < 8; i++)
			{
				UserInfoManager.instance().setSaveStory(mEP_Index, i, false);
				UserInfoManager.instance().setSaveStoryIndex(mEP_Index, 0);

				for(int j = 0; j < 3; j++)
				{
					UserInfoManager.instance().setSaveSelectChoiceNum(mEP_Index, i, j, false);
					UserInfoManager.instance().setSaveSelectChoiceBtnIndex(mEP_Index, i, j ,-1);
					UserInfoManager.instance().setSaveSelectChoiceBtnPoint(mEP_Index, i, j, 0);
				}
			}

		}

		UserInfoManager.instance().setSavePotionTalk(mEP_Index, false);

	}


	#region SCENE
	/// <summary>
	/// Back is ignored on illustration, affection popup, story end, ending popup and episode end
	/// rows.
	/// </summary>
	public override void BackPressed()
	{
		if(mListEPStory[mIngameIndex].animation.Equals("Illust") ||
			mListEPStory[mIngameIndex].type == Integers.XML_POPUP_LOVE ||
			mListEPStory[mIngameIndex].type == Integers.XML_TYPE_STORY_END ||
			mListEPStory[mIngameIndex].type == Integers.XML_POPUP_ENDING ||
			mListEPStory[mIngameIndex].type == Integers.XML_TYPE_EPISODE_END)//에피소드에 끝을 알림
		{
			return;
		}
		base.BackPressed();
	}
	
	/// <summary>
	/// Pops to RoomScene with the episode as EPISODE_KEY.
	/// </summary>
	public override void EndScene()
	{
		Dictionary<string, object> __datas = new Dictionary<string, object>();
		__datas.Add("EPISODE_KEY", mEP_Index);
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, "RoomScene", __datas);
	}
	
	#endregion

	/// <summary>
	/// Builds an NGUI EventDelegate that calls the named method on this IngameScene with
	/// objectParam as its GameObject argument. Only parameters[0] is filled, so the named method
	/// must take a GameObject as its first parameter.
	/// </summary>
	public EventDelegate eventDelegate(GameObject objectParam, string eventName)
	{
		EventDelegate __eventDelegate = new EventDelegate(gameObject.GetComponent<IngameScene>(), eventName);
		
		EventDelegate.Parameter __param = new EventDelegate.Parameter();
		__param.obj = objectParam;
		__param.expectedType = typeof(GameObject);
		__eventDelegate.parameters[0] = __param;
		
		return __eventDelegate;
	}

	/// <summary>
	/// Saves a default-menu pick. On the first pick it stores selection, button and points, adds
	/// the points to the route's affection and shows them. On later picks without the glass, the
	/// saved button advances and other buttons are ignored. With the glass, the saved button
	/// advances, and switching is allowed only to the best button, adding best minus earlier
	/// points: earlier 2 and best 5 gives +3.
	/// </summary>
	public void onChoiceLogic(int ep, int story, int btn_index = -1, int btn_point  = -1)
	{
		int __choice = mListEPStory [mIngameIndex].choice_num;
		Debug.Log("choice_num : " + __choice);
		if(!UserInfoManager.instance().getSaveSelectChoiceNum(ep, story, __choice))
		{
			UserInfoManager.instance().setSaveSelectChoiceNum(ep, story, __choice, true);
			UserInfoManager.instance().setSaveSelectChoiceBtnIndex(ep, story, __choice, btn_index);
			UserInfoManager.instance().setSaveSelectChoiceBtnPoint(ep, story, __choice, btn_point);

			int __love = UserInfoManager.instance().getSaveLovePoint (mEP_Index, mCh_Type);
			int __plusLove = __love + btn_point;

			UserInfoManager.instance().setSaveLovePoint(ep, mCh_Type, __plusLove);

			addLovePoint (btn_index);
		}
		else
		{


			if (!UserInfoManager.instance ().getSaveGlass (ep)) 
			{
				int __prevBtnNum = UserInfoManager.instance().getSaveSelectChoiceBtnIndex (ep, story, __choice);
				
				if(__prevBtnNum != btn_index)
				{ // 같지 않을 경우 아무 실행 없음.
					isActionChoice = false;
					return;
				}

				isActionChoice = false;
				onNextCallback();
				mTalkWidget.SetActive(true);
				Debug.Log("이미 선택했고 돋보기 없을때 : " + __prevBtnNum);

			}
			else
			{

				int __NowBtnNum = btn_index;
				int __prevBtnNum = UserInfoManager.instance().getSaveSelectChoiceBtnIndex (ep, story, __choice);

				if(__NowBtnNum == __prevBtnNum)
				{
					isActionChoice = false;
					onNextCallback();
					mTalkWidget.SetActive(true);
					setTopUI(false);
					Debug.Log("돋보기 있는데 내가 선택한 버튼이랑 저장된 버튼이랑 같을때 : " + __prevBtnNum);
					return;
				}

				if(__NowBtnNum == mSelectBtnMaxIndex)
				{
					Debug.Log("현재 누른 버튼과 최고점수의 버튼이 같을때 : " + __prevBtnNum);
					
					if(__NowBtnNum == __prevBtnNum)
					{
						
						isActionChoice = false;
						onNextCallback();
						mTalkWidget.SetActive(true);
						Debug.Log("현재 내가 누른 버튼과 저장되어 있는 버튼이 같을때 : " + __prevBtnNum);
						
						setTopUI(false);
						return;
					}


					mChoiceLove = 0;
					int __beforeSelectBtnIndex = UserInfoManager.instance().getSaveSelectChoiceBtnIndex (ep, story, __choice);
					int __beforeSelectPoint = UserInfoManager.instance().getSaveSelectChoiceBtnPoint (ep, story, __choice);
					Debug.Log("1 . choice_num : " +  __choice + " // beforePoint : " + __beforeSelectPoint + " // mSelectBtnMaxPoint : " +mSelectBtnMaxPoint);
					// Affection after the switch is the absolute value of the saved total plus the
					// difference: 40 plus 3 gives 43.
					int __plusPoint = mSelectBtnMaxPoint - __beforeSelectPoint;
					Debug.Log("2 . pointPlus : " + __plusPoint);

					int __savedLove = UserInfoManager.instance().getSaveLovePoint(mEP_Index, mCh_Type);
					int __newLove = Mathf.Abs(__savedLove + __plusPoint);
					mChoiceLove = __plusPoint;
					Debug.Log("3 . 차감 포인트 : " + __newLove + "  //  mChoiceLove : " + mChoiceLove);
					UserInfoManager.instance().setSaveSelectChoiceBtnIndex(ep, story, __choice, btn_index);
					UserInfoManager.instance().setSaveSelectChoiceBtnPoint(ep, story, __choice, btn_point);
					UserInfoManager.instance().setSaveLovePoint(ep, mCh_Type, __newLove);
					
					
					addLovePoint (btn_index);
					Debug.Log ("5555555 : " + UserInfoManager.instance().getSaveLovePoint (mEP_Index, mCh_Type));


				}
				else
				{
					// Any other button does nothing and reopens the menu.
					isActionChoice = false;
					return;
				}



			}

			Base.Instance.SoundPlayBgmSE("SE", "se_select_btn");

		}

		// Reached by every path that does not return early.
		setSkipButton(true);

		setTopUI (false);

	}

	/// <summary>
	/// Cover row: hides the skip button, shows date and title for 5 s, then hides them and fades
	/// the cover from alpha 1 to 0 in 0.5 s. After 0.6 s it unblocks taps, hides the cover,
	/// advances and brings the skip button back.
	/// </summary>
	private IEnumerator CoverEnable(string date, string title)
	{
		setSkipButton (false);

		// A later cover row finds the texts hidden and the alpha at 0 from the one before.
		Cover_Date.gameObject.SetActive (true);
		Cover_Title.gameObject.SetActive (true);
		Object_Cover.GetComponent<TweenAlpha> ().from = 1f;
		Object_Cover.GetComponent<TweenAlpha> ().ResetToBeginning ();
		Cover_Date.SetText (date);
		Cover_Title.SetText (title);

		yield return new WaitForSeconds (5f);
		Cover_Date.gameObject.SetActive (false);
		Cover_Title.gameObject.SetActive (false);

		Object_Cover.GetComponent<TweenAlpha>().enabled = true;
		Object_Cover.GetComponent<TweenAlpha>().ResetToBeginning ();
		Object_Cover.GetComponent<TweenAlpha> ().duration = 0.5f;
		Object_Cover.GetComponent<TweenAlpha> ().from = 1f;
		Object_Cover.GetComponent<TweenAlpha> ().to = 0f;
		Object_Cover.GetComponent<TweenAlpha> ().PlayForward ();

		yield return new WaitForSeconds (0.6f);

		isActionAnimation = false;

		Object_Cover.SetActive (false);

		onNextCallback ();

		setSkipButton (true);
	}

	/// <summary>
	/// The skip button exists only for episodes already cleared. Before that the flag is ignored
	/// and the button stays hidden.
	/// </summary>
	private void setSkipButton(bool flag)
	{
		if (!UserInfoManager.instance ().getSaveClearEpisode (mEP_Index)) 
		{
			mBtn_Skip.SetActive (false);
			return;
		} 


		if (flag) 
		{
			mBtn_Skip.SetActive (true);
		}
		else 
		{
			mBtn_Skip.SetActive (false);
		}

	}

}
