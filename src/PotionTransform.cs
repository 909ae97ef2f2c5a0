/*
 * Shows a popup that plays a particle effect and a sound when started. PotionTransformEnd fades
 * the background out over two seconds. Finishing the fade tears the layer down, changes the sound,
 * and opens a purchase confirmation for the saved episode.
 */
using UnityEngine;

public class PotionTransform : BCLayer
{
	public GameObject Popup_Bg;

	public GameObject mSprite_Img;
	
	public GameObject Particle;

	string itemName=string.Empty;
	string itemImg=string.Empty;
	
	void Awake()
	{
		backKeyEnable = false;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void sendItemTextImg(string text, string img)
	{
		itemName = text;
		itemImg = img;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public override void StartLayer()
	{
		gameObject.SetActive(true);
		popupAnimation();
	}
	
	public void popupAnimation()
	{
		Particle.GetComponent<ParticleSystem>().Play();
		Base.Instance.SoundPlayBgmSE("BGM", "se_invisible");
	}
	
	void startAnimation()
	{
		Particle.GetComponent<ParticleSystem>().Play();
	}
	
	public void PotionTransformEnd()
	{
		// EndLayer is passed as the fade's completion callback, so teardown waits until the
		// two-second fade has finished.
		AnimationUtil.PopupAlphaOut(Popup_Bg.gameObject, EndLayer, 2f);
	}

	public override void EndLayer()
	{
		base.EndLayer();

		Destroy(gameObject);

		Base.Instance.SoundPlayBgmSE("BGM", "2_ShootAhead");
		int episode = UserInfoManager.instance().getSaveEpisodeIndex();
		// The saved episode index is zero-based, so index 2 appears as episode 3 in the popup
		// title.
		Base.Instance.openPopup_Buy_Confirm ("에피소드 "+(episode+1)+" 투명물약", "item_a_1", string.Empty);
	}
}
