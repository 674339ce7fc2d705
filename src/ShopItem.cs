/*
 * One fighter entry in the shop. It sets the price display for a currency type and switches
 * between locked and unlocked visuals. SetPrice shows the zeni or diamond icon for those
 * currencies. Both ad types hide the price label and instead show ad-count text on the ads sprite,
 * while any other type shows "x" plus the amount on the normal sprite. SetUnlocked hides the
 * unlock button and store object once the fighter is owned.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ShopItem : MonoBehaviour
{
	public Sprite NormalSprite;
	public Sprite AdsSprite;

	public Button BTN_UNLOCK;
	public SkeletonGraphic IMG_FIGHTER;
	public Text LBL_PRICE;
	public Image IMG_ZENIE;
	public Image IMG_DIAMOND;
	public GameObject OBJ_UNLOCKED;
	public GameObject OBJ_GOTOSTORE;
	public Text VIEWADS;

	[HideInInspector]
	public int fighterIndex;

	/// <summary>
	/// currentAmount is only shown for DIRECT_ADS; the other types ignore it.
	/// </summary>
	public void SetPrice(CurrencyType type, int amount, int currentAmount)
	{
		// Both ad types turn off both icons.
		IMG_ZENIE.gameObject.SetActive(type == CurrencyType.ZENIE);
		IMG_DIAMOND.gameObject.SetActive(type == CurrencyType.DIAMOND);

		if (type == CurrencyType.ADS)
		{
			var posLabelPrice = LBL_PRICE.transform.localPosition;
			// Only the ad branches move the label. The price branch leaves it at whatever x it
			// already has.
			posLabelPrice.x = 19;
			LBL_PRICE.transform.localPosition = posLabelPrice;
			LBL_PRICE.gameObject.SetActive(false);

			VIEWADS.gameObject.SetActive(true);
			VIEWADS.text = string.Format("View total {0} Ads\nto unlock", amount);
			BTN_UNLOCK.image.sprite = AdsSprite;
		} else if (type == CurrencyType.DIRECT_ADS)
		{
			var posLabelPrice = LBL_PRICE.transform.localPosition;
            posLabelPrice.x = 19;
			LBL_PRICE.transform.localPosition = posLabelPrice;
			LBL_PRICE.gameObject.SetActive(false);

			VIEWADS.gameObject.SetActive(true);
			// With currentAmount 2 and amount 5 this shows "View 2/5 Ads".
			VIEWADS.text = string.Format("View {0}/{1} Ads\nto unlock", currentAmount, amount);
			BTN_UNLOCK.image.sprite = AdsSprite;
		} else
		{
			LBL_PRICE.gameObject.SetActive(true);
			VIEWADS.gameObject.SetActive(false);
                        
			// With an amount of 500 this shows "x500".
			LBL_PRICE.text = string.Format("x{0}", amount);
			BTN_UNLOCK.image.sprite = NormalSprite;
		}
	}

	public void SetUnlocked(bool isUnlocked)
	{
		// One flag drives all three objects: the unlock button and store object show only while
		// locked, and OBJ_UNLOCKED only once unlocked.
		BTN_UNLOCK.gameObject.SetActive(!isUnlocked);
		OBJ_UNLOCKED.SetActive(isUnlocked);
        OBJ_GOTOSTORE.SetActive(!isUnlocked);
	}
}
