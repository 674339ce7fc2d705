/*
 * Drives a character HUD showing the avatar, the ki percentage and an HP bar with a trailing delay
 * bar that holds briefly after each change, then drains toward current HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hub : MonoBehaviour
{
	public Image IMG_AVATAR;
	public Image IMG_HP;
	public Image IMG_DELAYHP;
	public Text TXT_KI;

	const float timeShowDelayHp = 0.8f;
	float showHpTime;

	void Update()
	{
		// animation shift delayhp
		showHpTime -= Time.deltaTime;
		if (showHpTime < 0)
			IMG_DELAYHP.fillAmount = Mathf.Max (IMG_HP.fillAmount, IMG_DELAYHP.fillAmount - 0.001f);
	}

	public void SetAvatar(string image)
	{
		IMG_AVATAR.sprite = Resources.Load<Sprite> (string.Format("UI/MenuAvatar/{0}", image));
	}

	public void SetKi(float ki_)
	{
		TXT_KI.text = string.Format ("{0}%", (int)ki_);
	}

	public void SetAvatar(Sprite spr)
	{
		IMG_AVATAR.sprite = spr;
	}

	public void SetHp(float hp_)
	{
		// On a heal, or once the hold has expired, the delay bar snaps to the old HP first; e.g.
		// 0.8 to 0.5 shows 0.8 for 0.8 s, then drains 0.001 per frame.
		if (IMG_HP.fillAmount > IMG_DELAYHP.fillAmount || showHpTime < 0)
			IMG_DELAYHP.fillAmount = IMG_HP.fillAmount;
		showHpTime = timeShowDelayHp;
		IMG_HP.fillAmount = hp_;
	}
}
