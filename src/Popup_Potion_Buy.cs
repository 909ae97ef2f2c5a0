/*
 * Confirms buying an episode potion with gems. settingBuyUI fills the labels and loads the present
 * image from Resources under Image/Store. onClickBuy checks the balance, records the potion and
 * takes the price. It then refreshes the Store or SpecialPotion UI, depending on mType, and opens
 * the transform popup. If the balance is short, it closes and opens the empty-gem popup.
 */
using UnityEngine;

public class Popup_Potion_Buy : BCLayer {

	public UI2DSprite Popup_BgSprite;
	public UI2DSprite Popup_In_Bg;

	public UILabel mLabel_Title;
	public UI2DSprite sprite_present;
	public UI2DSprite sprite_ch;

	public UILabel mLabel_Gem;

	public int mGetEpIndex = -1;
	public string mGetText = string.Empty;
	public int mGetPrice = -1;
	public string mGetPresent = string.Empty;
	public string mType = string.Empty;

	public void settingBuyUI(string type, int index, string text, string present, int price)
	{
		mType = type;
		mGetEpIndex = index;
		mGetText = text;
		mGetPrice = price;
		mGetPresent = present;
		mLabel_Title.text = mGetText;
		mLabel_Gem.text = price.ToString();
		// Resources.Load returns null when no sprite exists at that path, which leaves the image
		// empty.
		sprite_present.sprite2D = Resources.Load<Sprite>(string.Format("Image/Store/{0}",present));

		Debug.Log ("Popup_Potion_Buy // ep : " + index +
			"  text : " + text +
			" present :" +
			" price : "+ price);

		Base.Instance.sendBuy(text);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void StartLayer () {
		AnimationUtil.PopupScaleIn(Popup_In_Bg.gameObject, null);
	}

	public override void EndLayer () {
		base.EndLayer();
		UnityEngine.Object.Destroy(gameObject);
	}

	public void onCancel()
	{
		EndLayer ();
	}

	public void onClickBuy(GameObject button)
	{
		if(button.name.Equals("Button_Yes"))
		{
			int gem = UserInfoManager.instance().getGem();
			// An equal balance is enough; 10 gems buys a price of 10 and leaves 0.
			if(gem >= mGetPrice)
			{
				// The potion is recorded before the gems are taken, and both happen only inside
				// this branch.
				UserInfoManager.instance().setSavePotion(mGetEpIndex, true);
				Base.Instance.SoundPlayBgmSE("SE", "se_gem_min");
				UserInfoManager.instance().setMinusGem(mGetPrice);
				// Any mType other than "Store" refreshes the SpecialPotion screen instead.
				if(mType.Equals("Store"))
				{
					Store.Instance.setPotionUI();
					string ment = string.Format("에피소드 {0} 투명물약", mGetEpIndex);
					Base.Instance.openPotion_Transform (ment, mGetPresent);
				}else
				{
					SpecialPotion.Instance.settingAfterPotionUI();
					string ment = string.Format("에피소드 {0} 투명물약", mGetEpIndex);
					Base.Instance.openPotion_Transform (ment, mGetPresent);
				}
				Base.refresh();
				onCancel();
			}else
			{
				onCancel();
				Base.Instance.openPopup_EmptyGem("보석이 부족합니다.\n무료충전소로 이동할까요?");
			}
		}

		if(button.name.Equals("Button_No"))
		{
			onCancel();

		}
		Base.Instance.SoundPlayBgmSE("SE", "se_button");
	} 
}
