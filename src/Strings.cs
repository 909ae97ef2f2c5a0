/*
 * Holds app-wide constants: service keys and web addresses, coupon request parameter and response
 * field names, scene names, preference keys, extra keys, animation curve names, and player-facing
 * popup and share text. The tables FILELIST and ILLUST_DAY_CHECH take the episode as their first
 * index. FILELIST gives the four asset bundle names that Popup_DownLoad appends to
 * URL_ASSETBUNDLE.
 */
using UnityEngine;

public class Strings
{
    /// <summary>
    /// Consumer key and secret for the Twitter plugin; as const values they are compiled into every
    /// caller.
    /// </summary>
    public const string TWITTER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    public const string TWITTER_SCREET_KEY = "YOUR_TWITTER_CONSUMER_SECRET";
    /// <summary>
    /// Appended after a newline to each Twitter share message in Popup_Buy_Look_Confirm.
    /// </summary>
    public const string REVIEW_LINK = "https://goo.gl/Y2eZSe";

    /// <summary>
    /// The row is the episode (0 or 1) and the column is the bundle: photo, background, share_sns,
    /// illust. For example, episode 1, column 2 gives share_sns_1.
    /// </summary>
    public static readonly string[,] FILELIST = new string[2, 4] { { "photo_0", "background_0", "share_sns_0", "illust_0" },
                                                                   { "photo_1", "background_1", "share_sns_1", "illust_1" }};

    /// <summary>
    /// Text table of size 2 by 3 by 3, read as [first, second, third]; each innermost row holds
    /// three entries.
    /// </summary>
    public static readonly string[,,] ILLUST_DAY_CHECH = new string[2, 3, 3] { { { "5일", "14일", "25일" },
                                                                                 { "20일", "14일", "25일" },
                                                                                 { "", "14일", "25일" } },
                                                                                 { { "20일", "14일", "25일" },
                                                                                 { "", "14일", "25일" },
                                                                                 { "5일", "14일", "25일" }} };

    // URL
    public const string URL_ASSETBUNDLE = "http://cdn.gamestudio.example/Kimchangsik/Android/";
    public const string USER_PRIVACY_POLICY = "http://admin.adcompany.example/provision/provision.php?lang=ko";

    /// <summary>
    /// Coupon service endpoints for user generation, coupon check, coupon use and use confirmation.
    /// </summary>
    public const string URL_GENERATEUSER = "http://coupon.gamestudio.example/couponService/init/excuteGenerateUser.ctv";
    public const string URL_CHECKCOUPON = "http://coupon.gamestudio.example/couponService/couponUs/excuteChkCoupon.ctv";
    public const string URL_USECOUPON = "http://coupon.gamestudio.example/couponService/couponUs/excuteUseCoupon.ctv";

    public const string URL_USECOUPON_CONF = "http://coupon.gamestudio.example/couponService/couponUs/excuteUseCouponConf.ctv";

    /// <summary>
    /// Request parameter names, followed below by the response field names code and desc.
    /// </summary>
    public const string PARAM_USERID = "userId";
    public const string PARAM_PACKAGENM = "packageNm";
    public const string PARAM_COUPONNUM = "couponNum";
    public const string PARAM_CERTFLAG = "certFlag";

    public const string RETURN_CODE = "code";
    public const string RETURN_DESC = "desc";

    public const string URL_DATE = "http://billing.adcompany.example/GetServerTimeToDate";

    // Scene Name
    public const string BASE = "Base";
    /// <summary>
    /// Scene names are compared as plain strings, so the spelling must match exactly, SCENE_EPISDOE
    /// included.
    /// </summary>
    public const string SCENE_MAIN = "MainScene";
    public const string SCENE_EPISDOE = "EpisodeScene";
    public const string SCENE_ROOM = "RoomScene";
    public const string SCENE_INGAME = "IngameScene";
    public const string SCENE_STORY = "StoryScene";
    public const string SCENE_ALBUM = "AlbumScene";
    public const string SCENE_ALBUM_ENDING = "AlbumEndingScene";

    //prefs constans
    public const string GEM = "gem";

    /// <summary>
    /// Preference key names. Changing a value would leave data saved under the old key unread.
    /// </summary>
    public const string SAVE_STORY_ = "save_story_";
    public const string SAVE_STORY_INDEX_ = "save_story_index_";

    public const string SAVE_EPISODE_ = "save_episode_";
    public const string SAVE_EPISODE_INDEX = "save_episode_index";

    public const string SAVE_TALK_INDEX = "save_talk_index";

    public const string SAVE_CHARMING = "save_charming";

    public const string SAVE_LOVE_ = "save_love";

    public const string SAVE_MINICUT = "save_minicut";

    public const string SAVE_ILLUST = "save_illust";
    public const string SAVE_ILLUST_SHARE = "save_illust_share";

    // intent extra
    public const string ALBUM_EP_INEX = "ALBUM_EP_INEX";
    /// <summary>
    /// Extra keys; ALBUM_EP_INEX uses its own name as its value.
    /// </summary>
    public const string EPISODE_KEY = "EPISODE_KEY";
    public const string EPISODE_INTRO_KEY = "EPISODE_INTRO_KEY";
    public const string INGAME_INDEX_INFO = "INDEX_INFO";
    public const string REPLAY_ENDING_INFO = "REPLAY_ENDING_INFO";

    // animationCurve
    public const string SCALE_BIG = "EP_BTN_Big";
    /// <summary>
    /// Animation curve names looked up by string.
    /// </summary>
    public const string SCALE_SMALL = "EP_BTN_Small";
    public const string CURVE_OUT = "animationCurveOut";
    public const string CURVE_IN = "animationCurveIn";

    // popup menu text
    public const string POPUP_SPECAIL_GIVEUP = "이래선... 여자친구가 생길 수가 없어...\n충전소를 이용해서라도 선물을 사줘보자!\n\n최선을 다해 노력해보는거야";
    /// <summary>
    /// Popup_Coupon shows this for an empty code or the placeholder code, and the next message when
    /// a coupon is already saved.
    /// </summary>
    public const string POPUP_COUPON_FAIL = "쿠폰번호가 잘못 입력되었습니다.\n확인 후 다시 입력해주세요!";
    public const string POPUP_COUPON_IS_SAME = "이미 등록된 쿠폰번호입니다.";
    public const string SNS_LOOK = "sns_look";

    public const string SNS_TWITTER_ILLUST = "sns_twitter_illust";
    public const string SNS_TWITTER_ENDING = "sns_twitter_ending";
    public const string TWITTER_LOGIN_MENT = "트위터에 로그인 되었습니다! 다시 시도해주세요!";
    /// <summary>
    /// Follows the reward count in the toast that SNSReward shows.
    /// </summary>
    public const string GEM_GET_MENT = "보석을 획득하였습니다!";
    public const string SNS_TWITTER_ENDDING_MENT = "의 엔딩을 획득하였습니다.";
    /// <summary>
    /// Three ending share texts, so any index must be 0 to 2.
    /// </summary>
    public static readonly string[] TWITTER_ENDING_MENT = { "창식아 ~ 나 사랑해? 근데 왜... 사랑한다고 안해?", 
        "아 김창식! 너나 좋아하냐? 갑자기 왜 그래~ 진짜~", 
        "야! 잔짜 짜증나게! 너 아직도 나 쫓아다녀?"};


    // facebook & twitter
    public const string SNS_TWITTER_MENT = "뭇남자들이라면 한 번쯤 생각했을 투명인간 되기!\n드디어 기회가 생겼다?! #투명인간김창식 #투명인간 #김창식 #0back #미연시";
    /// <summary>
    /// A hashtag string with the same tags that end SNS_TWITTER_MENT, trailing spaces included; the
    /// share in Popup_Buy_Look_Confirm uses SNS_TWITTER_MENT, followed by a time stamp and
    /// REVIEW_LINK.
    /// </summary>
    public const string SNS_HASHTAG = "#투명인간김창식 #투명인간 #김창식 #0back #미연시  ";

    //offerwall
    public const string MOVE_OFFERWALL = "무료로 보석을 충전할 수 있는 무료충전소로\n이동합니다!";
    public const string POP_MENT_CLOSE_GOLD_POPUP = "추천 앱을 받고, 무료로 보석을 충전하세요!\n무료충전소로 이동할까요?";
    /// <summary>
    /// Popup_Date_Buy passes this to the empty-gem popup when the player has too few gems.
    /// </summary>
    public const string POP_MENT_MOVE_OFFWALL = "보석이 부족합니다.\n무료충전소로 이동할까요?";

    public const string VIDEO_EMPTY = "동영상 광고가 부족합니다. 시간이 지난 후에 다시 시도해 주세요";
}
