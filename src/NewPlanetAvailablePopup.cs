/*
 * A popup announcing a newly available planet. Show switches on the artwork for the given planet;
 * Numa matches neither branch, so both pictures stay hidden. Both buttons close the popup, and the
 * planet button also runs the level selection's back action.
 */
using UnityEngine;

public class NewPlanetAvailablePopup : MonoBehaviour 
{
	[SerializeField]
	private GameObject desertPlanet = null;
	[SerializeField]
	private GameObject swampPlanet = null;
	[SerializeField]
	private LevelSelection levelSelectionScript = null;

	public enum PlanetEnum {Numa, Desert, Swamp};

    private void Awake() 
	{
		gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void Show(PlanetEnum planet)
	{
		desertPlanet.SetActive(planet == PlanetEnum.Desert);
		swampPlanet.SetActive(planet == PlanetEnum.Swamp);
		gameObject.SetActive(true);
	}

    public void OnCloseButtonClicked()
    {
		gameObject.SetActive(false);
    }

    public void OnPlanetButtonClicked()
    {
		gameObject.SetActive(false);
		levelSelectionScript.OnBackButtonClicked();
    }
}
