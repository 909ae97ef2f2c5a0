/*
 * Shows five event buttons, each drawn in its done or open state from mEventCheck when the popup
 * animates in. A tap parses the index from the button name. For an event not yet saved in
 * UserInfoManager, the index is stored in mEventIndex, and when the application is paused that
 * index is passed to EventLogic.
 */
using UnityEngine;

/// <summary>
/// Event popup: draws five event buttons as done or open from mEventCheck.
/// </summary>
public class Popup_Event : BCLayer {

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;
    public UILabel mLabel_Gem;
    public GameObject[] mButton_Event;
    public GameObject[] mButton_Event_On; // EventButton_On
    /// <summary>
    /// Blocks a tap while another is being handled; both branches of onClickEvent clear it again.
    /// </summary>
    private bool isActionEventBtn = false;

    private bool Facebook = false;
    private bool Twitter = false;
    private bool TwitterFollow = false;
    private bool FacebookLike = false;
    private bool KasPage = false;

    /// <summary>
    /// Stays -1 until an open event is tapped; EventLogic has no case for -1.
    /// </summary>
    int mEventIndex = -1;

    bool[] mEventCheck = new bool[5];


    void OnEnable()
    {
    }

    void updateGold() {
    }

    public override void StartLayer()
    {
        this.gameObject.SetActive(true);
        popupAnimation();
    }

    public void popupAnimation()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
        EventUI();
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void onClose()
    {
        EndLayer();
    }

    public void onClickClose()
    {
        onClose();
    }

    public void onClickEvent(GameObject button)
    {
        if (isActionEventBtn)
            return;

        isActionEventBtn = true;
        Base.Instance.SoundPlayBgmSE("SE", "se_button");

        // Substring(6) skips the six characters of "Event_", so "Event_3" gives 3. The
        // rebuilt-name comparison then rejects forms such as "Event_03", which parse to 3 but do
        // not match.
        int eventIndex = int.Parse(button.name.Substring(6));

        if (button.name.Equals("Event_" + eventIndex))
        {
            if (UserInfoManager.instance().getSaveEvent(eventIndex))
            {
                isActionEventBtn = false;
            }
            else {
                isActionEventBtn = false;
                mEventIndex = eventIndex;
            }

            Debug.Log(eventIndex + " : " + UserInfoManager.instance().getSaveEvent(eventIndex));
        }
    }

    void EventUI()
    {
        // Both button arrays need at least five entries; each index shows exactly one of its
        // normal or On button.
        for (int i = 0; i < 5; i++)
        {
            if (mEventCheck[i])
            {
                mButton_Event[i].SetActive(false);
                mButton_Event_On[i].SetActive(true);
            }
            else
            {
                mButton_Event[i].SetActive(true);
                mButton_Event_On[i].SetActive(false);
            }
        }
    }

    void EventLogic(int index)
    {
        switch (index)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            EventLogic(mEventIndex);
        }
    }
}
