/*
 * Lists high scores as prefab rows under the ScoresPanel object, and fades back to the main menu
 * on the Back input.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreScreen : MonoBehaviour
{
    private bool pressedButton;
    public GameObject scorePanelPrefab;

	// Use this for initialization
	void Start ()
    {
	    GameObject scorePanel = GameObject.Find("ScoresPanel");
        // Rows are built only when an object named HighScores exists; HighScores.players is read
        // in order, with ranks numbered from 1.
        if (GameObject.Find("HighScores"))
        {
            Vector3 origin = scorePanel.transform.position;
            int rank = 0;
            foreach (var player in HighScores.players)
            {
                var eachPanel = Instantiate(scorePanelPrefab, origin, Quaternion.identity);
                // SetParent keeps the world transform by default, so the local scale is forced
                // back to one afterwards.
                eachPanel.transform.SetParent(scorePanel.transform);
                eachPanel.transform.localScale = new Vector3(1, 1, 1);
                eachPanel.transform.FindChild("RankText").GetComponent<Text>().text = "" + (rank + 1) + ".";
                eachPanel.transform.FindChild("NameText").GetComponent<Text>().text = player.Name;
                eachPanel.transform.FindChild("ScoreText").GetComponent<Text>().text = "" + player.Score;
                eachPanel.transform.FindChild("TimeText").GetComponent<Text>().text = player.Time;
                rank++;
            }
        }
    }
	
	// Update is called once per frame
	void Update()
	{
        // pressedButton prevents a second fade and load while the first is running.
        if (!pressedButton && CFInput.GetButtonDown("Back"))
        {
            CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => { Application.LoadLevel("MainMenu"); });
            pressedButton = true;
        }
	}
}
