/*
 * Shared popup for running out of stamina or of coins. Call SetUsage before showing it to set the
 * header and icon. Until then the usage stays at its default, Stamina. The get button opens the
 * store and then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfStaminaPopup : MonoBehaviour 
{
	public enum PopupUsage {Stamina, Coins};

	[SerializeField]
	private Text headerText = null;
	[SerializeField]
	private Image currencyImage = null;
	[SerializeField]
	private Sprite staminaIconSprite = null;
	[SerializeField]
	private Sprite coinIconSprite = null;

	private PopupUsage usage;

	public void SetUsage(PopupUsage newUsage)
	{
		usage = newUsage;
		
		if (usage == OutOfStaminaPopup.PopupUsage.Stamina)
		{
			headerText.text = "OUT OF STAMINA";
			currencyImage.sprite = staminaIconSprite;
		}
		else
		{
			headerText.text = "OUT OF COINS";
			currencyImage.sprite = coinIconSprite;
		}
	}

	private void Awake() 
	{
		gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void OnGetStaminaButtonClicked()
	{
		// The store opens on page 0 for stamina and page 1 for coins.
		StoreScreen.ShowStoreScreen((usage == OutOfStaminaPopup.PopupUsage.Stamina) ? 0 : 1);
		OnCloseButtonClicked ();
    }

    public void OnCloseButtonClicked()
    {
		gameObject.SetActive(false);
	}
}
