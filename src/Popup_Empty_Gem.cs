/*
 * Tells the player there are not enough gems. No closes the popup; Yes closes it and opens the gem
 * and event popup at index 0. Both play the click sound. Closing ends and destroys the layer at
 * once, with no out animation.
 */
using UnityEngine;

public class Popup_Empty_Gem : BCLayer
{
    public Popup_Empty_Gem()
    {

    }

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;

    public override void StartLayer()
    {
        popupAnimation();
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    public void popupAnimation()
    {
        this.gameObject.SetActive(true);
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    //Popup Close
    public void onCancel()
    {
        EndLayer();
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void onClickEmptyGem(GameObject button)
    {
        if (button.name.Equals("Button_No"))
        {
            onCancel();
        }

        if (button.name.Equals("Button_Yes"))
        {
            onCancel();
            Base.Instance.openPopup_GemNEvent(0);
        }
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

}
