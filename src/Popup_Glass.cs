/*
 * Confirms buying the magnifier item for one episode. settingGlassUI sets the episode and price
 * before the popup opens. Yes either sends the player to the empty-gem prompt, or deducts the
 * gems, saves the glass for the episode and restarts the scene's choice display.
 */
using UnityEngine;

public class Popup_Glass : BCLayer {

    public UI2DSprite Popup_BgSprite;
    public UI2DSprite Popup_In_Bg;
    public UILabel mLabel_Item;
    public UILabel mLabel_Gem;

    public string mStringItem;
    public int mPrice;
    public int mEpisode;

    public int mButtonIndex = -1;

    public void settingGlassUI(int ep, int price)
    {
        mEpisode = ep;
        mPrice = price;

        // The episode is shown one-based, so ep 0 appears as episode 1.
        mLabel_Item.text = string.Format("에피소드 {0} 돋보기로 모든 선택지 정답 찾기", mEpisode + 1);
        mLabel_Gem.text = mPrice.ToString();
    }

    public override void StartLayer()
    {
        this.gameObject.SetActive(true);
        popupAnimation();
    }

    public override void EndLayer()
    {
        base.EndLayer();
        Destroy(this.gameObject);
    }

    public void popupAnimation()
    {
        AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
    }

    void onClose()
    {
        EndLayer();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onClickBuyGlass(GameObject button)
    {
        if (button.name.Equals("Button_No"))
        {
            onClose();
        }

        if (button.name.Equals("Button_Yes"))
        {
            int gem = UserInfoManager.instance().getGem();

            // With too few gems, nothing is deducted and the empty-gem prompt opens instead; this
            // popup stays open.
            if ( gem < mPrice) {
                Base.Instance.openPopup_EmptyGem("보석이 부족합니다.\n무료충전소로 이동할까요?");
            }
            else {
                Base.Instance.SoundPlayBgmSE("SE", "se_gem_min"); //효과음
                UserInfoManager.instance().setMinusGem(mPrice);
                UserInfoManager.instance().setSaveGlass(mEpisode, true);

                // Gems are deducted and the glass saved before the scene's isActionAddChoice
                // coroutine starts. The confirm popup gets the item label before onClose destroys
                // this popup.
                IngameScene scene = BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>();
                scene.StartCoroutine(scene.isActionAddChoice());
                Base.refresh();
                Base.Instance.openPopup_Buy_Confirm(mLabel_Item.text, "p04_3_img_2", string.Empty);

                BCSceneManager.Instance.CurrentScene().scene.GetComponent<IngameScene>().isActionChoice = false;
                onClose();
            }
        }

        // Unity defers Destroy to the end of the frame, so this button sound still plays after
        // either branch.
        Base.Instance.SoundPlayBgmSE("SE", "se_button");
    }

}
