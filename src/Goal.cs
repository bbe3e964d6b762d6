/*
 * Ends a level, or opens a locked passage, when the player enters this trigger. Start counts the
 * coins tagged in the scene. On entry the goal either spends an inventory item to destroy a
 * target, or finishes the level and saves a star rating. In time-attack mode with a TimerManager
 * on the camera, finishing freezes the timer, hides the controls and stills the player, and Update
 * then waits for the NextLevel button before saving and loading. Otherwise the level is saved and
 * the screen fades before the next scene loads.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	
	public string NeededItemName;
	public GameObject targetToDestroy;
	public string SceneToLoad;
	public bool timeAttackMode;
	public string levelString;
	
	int levelTotalPickUps;
	/// <summary>
	/// Set once the level is finished, so later entries do nothing. The item-and-target branch
	/// never sets it, so a lock can be triggered again.
	/// </summary>
	bool done;
	/// <summary>
	/// Set only when the time-attack black quad was found; Update then shows the NEXTLEVEL and
	/// RESTART zones every frame.
	/// </summary>
	bool showNextLevelButton;
	int starsTotal;
	public Texture2D starTexture;
	
	LevelSummary levelSummary;
	AchievementManager achievementManager;

	

	
	// Use this for initialization
	void Start () {
		if (GetComponent<LevelSummary>()) {
			levelSummary = GetComponent<LevelSummary>();
		}
		
		// Counts coins present at Start, before any is collected; this total is the denominator
		// for the star rating.
		if( GameObject.FindGameObjectWithTag("CoinPickup") ){
			levelTotalPickUps = GameObject.FindGameObjectsWithTag("CoinPickup").Length;
			if(levelTotalPickUps < 1){
				levelTotalPickUps = 0;
			}
		}else{
			levelTotalPickUps = 0;
		}
		
		if( GameObject.Find("Achievements")){
			achievementManager = GameObject.Find("Achievements").GetComponent<AchievementManager>();
		}
	}
	
	void OnTriggerEnter2D(Collider2D other){
		
		if(other.tag == "Player")
		{
			if(done)
				return;
			
			GameObject player = GameObject.FindWithTag("Player");
			if(player.GetComponent<LiquidMovement>())
			{
				
				// The liquid player is made of many bodies, so only a contact from its central
				// body is handled; otherwise one touch could fire once per point.
				if(other.GetComponent<Rigidbody2D>() != player.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D)
				{
					return;
				}
			}
			if(targetToDestroy)
			{
				// Acts as a lock: without the named item nothing happens. With it, one item is
				// consumed and the target is removed.
				if(!Camera.main.GetComponent<Inventory>().HasItemWithName(NeededItemName))
					return;
				Camera.main.GetComponent<Inventory>().RemoveItemWithName(NeededItemName);
				Destroy(targetToDestroy);
			}
			else
			{
				done = true;
				
				if(timeAttackMode)
				{	
					TimerManager timerScript = Camera.main.GetComponent<TimerManager>();
					if(!timerScript)
					{
						// Time attack without a timer on the camera has nothing to freeze or
						// display, so it moves on at once.
						SaveMaxLevelAndMoveToNextScene();	
					}
					else 
					{
						timerScript.showEndTime = true;
						timerScript.timerRunning = false;
						// Hides each control zone so the player can't move or pause while the end
						// time is shown.
						CFInput.ctrl.GetZone("STATE").Disable();
						CFInput.ctrl.GetZone("STATE").Hide();
						CFInput.ctrl.GetZone("JUMP").Disable();
						CFInput.ctrl.GetZone("JUMP").Hide();
						CFInput.ctrl.GetZone("STICK").Disable();
						CFInput.ctrl.GetZone("STICK").Hide();
						CFInput.ctrl.GetZone("PAUSE").Disable();
						CFInput.ctrl.GetZone("PAUSE").Hide();
						CFInput.ctrl.GetZone("ICE").Disable();
						CFInput.ctrl.GetZone("ICE").Hide();
						CFInput.ctrl.GetZone("LIQUID").Disable();
						CFInput.ctrl.GetZone("LIQUID").Hide();
						CFInput.ctrl.GetZone("CLOUD").Disable();
						CFInput.ctrl.GetZone("CLOUD").Hide();
						
						GameObject blackQuad = GameObject.Find("TimeAttackBlackPixelQuad");
						if(blackQuad)
						{
							// Moves the black quad to the camera's x and y, so it sits in view
							// behind the end screen.
							blackQuad.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
							showNextLevelButton = true;
						}
						if(player.GetComponent<LiquidMovement>())
						{
							player.GetComponent<LiquidMovement>().m_JellySprite.SetKinematic(true,false);
						}
						else if(player.GetComponent<CloudMovement>())
						{
							
							player.GetComponent<Rigidbody2D>().isKinematic = true;
						}
						else
						{
							player.GetComponent<Rigidbody2D>().isKinematic = true;
						}
					}
				}
				else
				{	
					SaveMaxLevelAndMoveToNextScene();	
				}
					
				// Runs after the scene change has begun; Destroy(this) takes effect only at the
				// end of the frame, so the stars are still computed and saved.
				starsTotal = CalculateStarsScore(levelTotalPickUps);
				PlayerPrefs.SetInt(levelString + "_stars", starsTotal);
				if(achievementManager)
				{
					achievementManager.AddProgressToAchievement("Junior Blob", 1f);
				}
			}
		}
	}
	
	void Update()
	{
		if(CFInput.GetButtonDown("NextLevel"))
		{
			// Restores normal time speed before leaving.
			Time.timeScale = 1.0f;
			SaveMaxLevelAndMoveToNextScene();	
		}

		
		if(showNextLevelButton)
		{
			if(Camera.main.GetComponent<TimerManager>() && Camera.main.GetComponent<TimerManager>().timeAttackMode)
			{
				CFInput.ctrl.GetZone("NEXTLEVEL").Enable();
				CFInput.ctrl.GetZone("NEXTLEVEL").Show();
				CFInput.ctrl.GetZone("RESTART").Enable();
				CFInput.ctrl.GetZone("RESTART").Show();
			}
		}	
	}
	
	/// <summary>
	/// Raises MaxLevel to the number of the level it loads ("Level2" gives 2) and never lowers it,
	/// so replaying a level reached before unlocks nothing more.
	/// </summary>
	void SaveMaxLevelAndMoveToNextScene()
	{
		// Defaults to 1 when no level has been saved yet. A scene name that doesn't parse as
		// "Level" plus a number, e.g. "Menu", leaves it unchanged.
		int maxLevel = PlayerPrefs.GetInt("MaxLevel", 1);
		int nextLevel;
		if(int.TryParse(SceneToLoad.Replace("Level", ""), out nextLevel) && nextLevel > maxLevel)
			maxLevel = nextLevel;
			
		PlayerPrefs.SetInt("MaxLevel", maxLevel);
		if(Camera.main.GetComponent<TimerManager>())
		{
			string endTime = Camera.main.GetComponent<TimerManager>().GetTimeString();
			if(GameObject.Find("HighScores"))
			{
				// The name is "Player1" to "Player8", since the integer Random.Range excludes its
				// maximum. The score is coins times 10050, e.g. 3 coins give 30150.
				HighScores.Instance.SaveHighScore("Player" + (Random.Range(1,9)), (Camera.main.GetComponent<CameraFollow>().pickUpAmount * 10050) , endTime);	
			}
		}
		else
		{
			if(GameObject.Find("HighScores"))
			{
				HighScores.Instance.SaveHighScore("Player" + (Random.Range(1,9)), (Camera.main.GetComponent<CameraFollow>().pickUpAmount * 10050) , "00.00.0000");
			}
		}
		
		CameraFade.StartAlphaFade( Color.black, false, 1f, 0f, () => {
			Application.LoadLevel(SceneToLoad);
		});		
			
		// Removes only this component, so Update can't start a second scene change.
		Destroy(this);
	}
	
	/// <summary>
	/// Rates the collected share of coins: none gives 0 stars, under 33% gives 1, under 66% gives
	/// 2, and otherwise 3. For example, 4 of 10 coins is 40%, which gives 2 stars.
	/// </summary>
	private int CalculateStarsScore(int levelTotalPickUps)
	{
		int returnInt = 0;
		int pickUpAmount = Camera.main.GetComponent<CameraFollow>().pickUpAmount;
		
		float pickUpPercentage = (pickUpAmount / (float)levelTotalPickUps) * 100;
		if(pickUpPercentage <= 0)
		{
			returnInt = 0;
		}
		else if(pickUpPercentage > 0 && pickUpPercentage < 33)
		{
			returnInt = 1;
		}
		else if(pickUpPercentage >= 33 && pickUpPercentage < 66)
		{
			returnInt = 2;
		}
		else
		{
			returnInt = 3;
		}
		
		return returnInt;
	}
}
