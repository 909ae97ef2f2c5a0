/*
 * Shared game constants: asset bundle version, XML entry type codes, character Y positions, gem
 * rewards and prices, video reward limits, per-episode tables, colours, and talk and walk
 * positions. Every member is const or static readonly except WALK_FROM, a mutable static field
 * that any code can reassign.
 */
using UnityEngine;

public class Integers
{
	public const int ASSETBUNDLE_VERSION = 1;
	//자 이제 셋팅해보
	public const int LOOK_ITEM_CNT = 4;

	//  각시탈
	public const int EPISODE_CNT = 2;  //에피소드 갯수
	/// <summary>
	/// The codes are not declared in numeric order: CALL is 1009, while SOLO, WITCH_SELECT and
	/// COVER take 1006 to 1008. Check the whole set before picking a new code.
	/// </summary>
	public const int XML_TYPE_TALK = 1000;  
	public const int XML_TYPE_CHOICE = 1001; 
	public const int XML_TYPE_CHOICE_END = 1002; 
	public const int XML_TYPE_CHOICE_ACTION = 1003; 
	public const int XML_TYPE_KATALK = 1004;  
	public const int XML_TYPE_CHOICE_ENDING = 1005;  
	public const int XML_TYPE_CALL = 1009;  
	public const int XML_TYPE_SOLO = 1006;  
	public const int XML_TYPE_WITCH_SELECT = 1007;
	public const int XML_TYPE_COVER = 1008;
	public const int XML_TYPE_STORY_END = 100;  
	public const int XML_TYPE_EPISODE_END = 200;  
	public const int XML_POPUP = 2000;  
	public const int XML_POPUP_LOVE = 2001;  
	public const int XML_POPUP_ENDING = 2002;  
	public const int XML_TYPE_REPLAY_END = 3000;  

	//  캐릭터 위치 
	public const float Y_DEFALUT_POSITION = -614; //캐릭터의 Y값 default
	public const float Y_WITCH_POSITION = -424; //마녀 Y값 default

	public const int DAY_CHECK_GEM = 5;

	//  FREE GEM
	public const int REVIEW_REWARD = 3; //리뷰보상
	public const int COUPON_GOLD = 50; //쿠폰보상
	public const int Price_Glass = 50;
	public const int Price_Potion = 80;
	public const int SHARE_GEM	= 3;

	//비디오 보상 수치
	public const int VIDEO_REWARD	= 1; // 보상
	public const int VIDEO_COUNT	= 5; // 보상팀 받을수 있는 횟수

	/// <summary>
	/// The first dimension has 2 entries, the same as EPISODE_CNT. Each entry is a 3x3 grid of 0 or
	/// 1 values.
	/// </summary>
	public static readonly int[,,] ILLUST_CHECH = new int[,,] {  
	  {{1, 1, 1}, {1, 1, 1}, {0, 1, 1}},
	  {{1, 1, 1}, {0, 1, 1}, {1, 1, 1}}
	};

	/// <summary>
	/// Two rows of three thresholds; for example, ENDING_LOVE[0,1] is 75.
	/// </summary>
	public static readonly int[,] ENDING_LOVE = new int[,] {  
		{50 , 75, 100},
		{50, 75, 100}
	};

	/// <summary>
	/// Color takes channels from 0 to 1, so each byte value is divided by 255f; 62 / 255f is about
	/// 0.243.
	/// </summary>
	public static readonly Color COLOR_WHITE = new Color (255 / 255f, 255 / 255f, 255 / 255f);
	public static readonly Color COLOR_ENDING_NAME = new Color(62 / 255f, 62 / 255f, 62 / 255f);
	
	/// <summary>
	/// readonly fixes only the array reference, so elements can still be overwritten at runtime.
	/// </summary>
	public static readonly Vector3[] CHARACTER_TALK_M_POSITION_INDEX = new Vector3[] {
		new Vector3(115, 121, 0), new Vector3(115, 45, 0), new Vector3(115, 45, 0), new Vector3(115, 45, 0), new Vector3(115, -10, 0)
  	};

	public static readonly Vector3[] INGAME_TALK_M_POSITION = new Vector3[] {
		new Vector3(115, 753, 0), new Vector3(115, 600, 0), new Vector3(115, 600, 0), new Vector3(115, 620, 0), new Vector3(115, 753, 0), new Vector3(91, 436, 0), new Vector3(115, 770, 0), new Vector3(115, 600, 0), new Vector3(115, 600, 0)
	};

	public static readonly Vector3[] INGAME_TALK_T_POSITION = new Vector3[] {
		  
	};

	public static Vector3 WALK_FROM = new Vector3(-738, -617, 0);
	/// <summary>
	/// All targets share WALK_FROM's Y of -617, so a walk moves only along X, from -738 to -200,
	/// -50 or 172.
	/// </summary>
	public static readonly Vector3[] WALK_TO = new Vector3[] {
		new  Vector3(-200, -617, 0), new Vector3( -50, -617, 0), new Vector3(172, -617, 0)
	};
}
