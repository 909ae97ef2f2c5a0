/*
 * Shows an episode ending card. settingEndingData fills the episode, title and message labels and
 * turns off the base layer's back-key flag. OK tells the current IngameScene to continue through
 * onNextCallback, then ends and destroys this popup with no out animation. The current scene must
 * carry an IngameScene component.
 */
using UnityEngine;

public class Popup_Ending : BCLayer
{
    public Popup_Ending()
    {

    }

    // Use this for initialization
    void Start ()
    {
    }
    // Update is called once per frame
    void Update ()
    {
    }

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;

    public UILabel mLabel_EP_Index;
    public UILabel mLabel_Ending_Title;
    public UILabel mLabel_Ending_Ment;

    public void settingEndingData(string ep_title, string ending_title, string ending_ment)
    {
        mLabel_EP_Index.text = ep_title;
        mLabel_Ending_Title.text = ending_title;
        mLabel_Ending_Ment.text = ending_ment;
        
        backKeyEnable = false;
    }

    public override void StartLayer()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }


    //popup close
    public void onClickEndingOk()
    {
        BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>().onNextCallback();
        EndLayer();
    }
}
