/*
 * Two plain record classes with no behaviour. xmlData holds one story script line: staging such as
 * background, sound and the left, centre, right and extra character slots with faces; the message;
 * up to three choices, each with a love point; and illustration, ending and cover fields.
 * xmlStroeData holds one shop entry's closer, present, potion and date fields, plus a price.
 * Strings start empty rather than null, and several ints start at -1, so readers can test for an
 * unset value without null checks.
 */
using UnityEngine;

public class xmlData
{
    public int type;
    public int tag;
    public string spine_skin = string.Empty;
    public string background = string.Empty;
    public string bgm = string.Empty;
    public string se = string.Empty;
    public string animation = string.Empty;
    public string action = string.Empty;
    public int action_num;
    public int action_price;

    public string name = string.Empty;
    public string name_img = string.Empty;

    /// <summary>
    /// Defaults to "M" rather than empty, so a line that sets no talk type still carries one.
    /// </summary>
    public string talk_type = "M";

    /// <summary>
    /// A value of -1 marks no focus set and stays distinct from slot index 0.
    /// </summary>
    public int characterfocus = -1;

    public string character_L = string.Empty;
    public string character_L_face = string.Empty;
    public string character_C = string.Empty;
    public string character_C_face = string.Empty;
    public string character_R = string.Empty;
    public string character_R_face = string.Empty;
    public string character_O = string.Empty;

    public string message = string.Empty;
    public string message_false = string.Empty;
    public string message_img = string.Empty;
    public string katalk_title = string.Empty;

    /// <summary>
    /// A value of -1 marks no choice count set; each choice text below is paired with its own love
    /// point, which defaults to 0.
    /// </summary>
    public int choice_num = -1;

    public string choice_1_text = string.Empty;
    public int choice_love_point_1;

    public string choice_2_text = string.Empty;
    public int choice_love_point_2;

    public string choice_3_text = string.Empty;
    public int choice_love_point_3;

    public string illust = string.Empty;
    public string save_illust = string.Empty;

    public string minicut = string.Empty;
    public string save_minicut = string.Empty;

    public string ep_title = string.Empty;
    public string ending_title = string.Empty;
    public string ending_ment = string.Empty;
    public string ch_state = string.Empty;
    public string comment = string.Empty;
    /// <summary>
    /// A value of -1 marks no type set, distinct from type 0.
    /// </summary>
    public int ch_type = -1;
    public string illust_type = string.Empty;

    public string cover_date = string.Empty;
    public string cover_title = string.Empty;
    public string change_look = string.Empty;
}


#region 상점 저장데이터

public class xmlStroeData
{
    public int closer_btn_index;
    public int closer_index;
    public string closer_img = string.Empty;
    public string closer_name = string.Empty;
    public string closer_ment = string.Empty;
    public int closer_charm;

    public int present_index;
    public string present_hero_img = string.Empty;
    public string present_item_img = string.Empty;
    public string present_text = string.Empty;

    public int potion_index;
    public string potion_img = string.Empty;
    public string potion_text = string.Empty;

    public int price;

    public string date_title = string.Empty;
    public string date_title_1 = string.Empty;
    public string date_title_2= string.Empty;
    public string date_present_img = string.Empty;
    public string date_ch_img = string.Empty;
}
#endregion
