// The older design's jobs J25-J28 (forms, respawn points, grab and robots, Goal and high scores),
// in the level that Older (OlderDesignTests.cs) builds.
using UnityEngine;
using Xunit;

public class OlderJobsTests
{
	[Fact]
	public void JellyMovesJumpsAndJumpsOnceMoreInTheAir()
	{
		Fresh.Game();
		Older.Load();
		Rigidbody2D body = Older.Jelly.CentralPoint.Body2D;
		// One frame with the stick right gives a rightward velocity.
		Host.Input.SetAxis("Horizontal", 1f);
		Host.Frame();
		Assert.True(body.velocity.x > 0f);
		Host.Input.SetAxis("Horizontal", 0f);
		InLevel.Press("Jump");
		// The ground jump's upward speed, the reference for the air jump.
		float jump = body.velocity.y;
		Assert.True(jump > 0f);
		// Lifted to y 3, three units above the ground's top, so the jelly is in the air.
		Older.Jelly.SetPosition(new Vector3(0f, 3f, 0f));
		InLevel.Press("Jump");
		// The air jump gives 0.9 of the ground jump's speed, to three decimals.
		Assert.Equal(0.9f * jump, body.velocity.y, 3);
		body.velocity = new Vector2(0f, -1f);
		// A third press in the air leaves a falling -1 untouched: one air jump between landings.
		InLevel.Press("Jump");
		Assert.Equal(-1f, body.velocity.y);
	}

	[Fact]
	public void SwimmingJellyRisesWithUpAndHasNoAirJump()
	{
		Fresh.Game();
		Older.Load();
		// Swimming is switched on by hand.
		Older.Player.GetComponent<LiquidMovement>().waterMovementEnabled = true;
		Rigidbody2D body = Older.Jelly.CentralPoint.Body2D;
		Older.Jelly.SetPosition(new Vector3(0f, 3f, 0f));
		Host.Input.SetAxis("Vertical", 1f);
		Host.Frame();
		// Up on the stick lifts the jelly while swimming, even off the ground.
		Assert.True(body.velocity.y > 0f);
		Host.Input.SetAxis("Vertical", 0f);
		body.velocity = new Vector2(0f, -1f);
		// Jump does nothing while swimming, so the fall of -1 stays.
		InLevel.Press("Jump");
		Assert.Equal(-1f, body.velocity.y);
	}

	// Issue 8 item 7: the ground ray ends below the ice form, not at the world's origin (the ray to
	// the origin from a lower cave crosses the ground above and reads as grounded).
	[Fact]
	public void IceRollsAndPushesOnlyWhenGrounded()
	{
		Fresh.Game();
		Older.Load(() => {
			// A ledge 10 wide centred at (10, -20.5): its top is at y -20, far below the main
			// ground's top at y 0.
			Older.Block("Ledge", new Vector3(10f, -20.5f, 0f), 10f);
			// The ice form is set at y -19.5, resting on the ledge.
			Older.Player.transform.position = new Vector3(10f, -19.5f, 0f);
		}, icePlayer: true);
		Rigidbody2D body = Older.Player.GetComponent<Rigidbody2D>();
		Host.Input.SetAxis("Horizontal", 1f);
		Host.Frame();
		Assert.True(body.velocity.x > 0f);
		// Moving right, the form spins clockwise, a negative angular velocity, as a ball rolling
		// right.
		Assert.True(body.angularVelocity < 0f);
		body.velocity = Vector2.zero;
		// At y -10 the form hangs between the ledge (top -20) and the main ground (bottom -1):
		// nothing lies just below it, yet a ray up to the origin would cross the ground above.
		Older.Player.transform.position = new Vector3(10f, -10f, 0f);
		Host.Frame();
		// Not grounded there, so the stick adds no push.
		Assert.Equal(0f, body.velocity.x);
	}

	[Fact]
	public void PlayerTransformSwapsTheFormWithItsVelocityAndTheCameraFollowsIt()
	{
		Fresh.Game();
		TouchController controls = null;
		Older.Load(() => controls = Older.Zones());
		// A velocity of (5, 2) that each new form should carry on.
		Older.Jelly.CentralPoint.Body2D.velocity = new Vector2(5f, 2f);
		GameObject ice = Tap(controls, "ICE");
		Assert.NotNull(ice.GetComponent<IceMovement>());
		// The ice form keeps (5, 2) and the old jelly is gone; Unity's == null is true for a
		// destroyed object.
		Assert.Equal(new Vector2(5f, 2f), ice.GetComponent<Rigidbody2D>().velocity);
		Assert.True(Older.Player == null);

		GameObject jelly = Tap(controls, "LIQUID");
		Assert.Equal(new Vector2(5f, 2f), jelly.GetComponent<JellySprite>().CentralPoint.Body2D.velocity);
		// The cloud gets a fifth of it: (5, 2) × 0.2 = (1, 0.4).
		Assert.Equal(new Vector2(1f, 0.4f), Tap(controls, "CLOUD").GetComponent<Rigidbody2D>().velocity);
		Assert.True(jelly == null);
	}

	// One tap makes one new form, which the camera follows from then on.
	static GameObject Tap(TouchController controls, string zone)
	{
		controls.GetZone(zone).Press();
		Host.Frame();
		GameObject form = Older.Follow.target.gameObject;
		// Two more frames must not change the target, and one PlayerTransform must be left, so a
		// tap makes a single form.
		Host.Frames(2);
		Assert.Same(form, Older.Follow.target.gameObject);
		Assert.Single(Object.FindObjectsOfType<PlayerTransform>());
		return form;
	}

	[Fact]
	public void OneWayPlatformsLetARisingOrDroppingJellyThrough()
	{
		Fresh.Game();
		Older.Load(() => Scenes.Add<OneWayPlatformEnabler>(Older.Player, "CanTapDown", true));
		GameObject point = Older.Jelly.CentralPoint.GameObject;
		InLevel.Press("Jump");
		// Rising 0.1 per frame for 20 frames, 2 units up, moves both the central point and the
		// player to layer 10.
		Fly(0.1f, 20);
		Assert.Equal(10, point.layer);
		Assert.Equal(10, Older.Player.layer);
		// Five frames falling 0.1 each put the central point back on layer 8.
		Fly(-0.1f, 5);
		Assert.Equal(8, point.layer);

		// Back on the ground, holding down for 0.4 seconds drops the jelly through on layer 10; a
		// second after letting go it is on layer 8 again.
		Older.Jelly.SetPosition(new Vector3(0f, 0.25f, 0f));
		Host.Input.SetAxis("Vertical", -1f);
		Host.RunSeconds(0.4f);
		Assert.Equal(10, point.layer);
		Host.Input.SetAxis("Vertical", 0f);
		Host.RunSeconds(1f);
		Assert.Equal(8, point.layer);
	}

	// The body moves by dy each frame, as gravity or a jump would move it.
	static void Fly(float dy, int frames)
	{
		for (int i = 0; i < frames; i++) {
			Older.Jelly.SetPosition(Older.Jelly.CentralPoint.transform.position + new Vector3(0f, dy, 0f));
			Host.Frame();
		}
	}

	[Fact]
	public void TunnelKeepsTheJellySquashedUntilItLeaves()
	{
		Fresh.Game();
		GameObject tunnel = null;
		// The tunnel stands at x 0, where the jelly is.
		Older.Load(() => tunnel = Older.Thing("Tunnel", 0f, typeof(BoxCollider2D), typeof(TunnelBehaviour)));
		Host.Input.SetAxis("Vertical", -1f);
		// Holding down for a second squashes the jelly to between 0.5 and 0.7 of its height.
		Host.RunSeconds(1f);
		float squashed = Older.Player.transform.localScale.y;
		Assert.InRange(squashed, 0.5f, 0.7f);
		Host.Input.SetAxis("Vertical", 0f);
		// Inside the tunnel the squash holds for a second even with the stick released.
		Older.Touch(tunnel, "OnTriggerStay2D");
		Host.RunSeconds(1f);
		Assert.Equal(squashed, Older.Player.transform.localScale.y);
		// Once it leaves, the jelly is back to full height within two seconds.
		Older.Touch(tunnel, "OnTriggerExit2D");
		Host.RunSeconds(2f);
		Assert.Equal(1f, Older.Player.transform.localScale.y, 2);
	}

	[Fact]
	public void RespawnPointLightsTheLastPointTheJellyBodyTouched()
	{
		Fresh.Game();
		GameObject first = null, second = null;
		Older.Load(() => {
			first = Older.Point("Respawn1", 5f);
			second = Older.Point("Respawn2", 10f);
		});
		Color idle = first.GetComponent<Renderer>().material.color;
		Older.Touch(first);
		Older.Touch(second);
		// Touching the second point sets the first back to its idle colour and the second to green
		// at 0.4 alpha.
		Assert.Equal(idle, first.GetComponent<Renderer>().material.color);
		Assert.Equal(new Color(0f, 1f, 0f, 0.4f), second.GetComponent<Renderer>().material.color);
		// Another collider of the jelly player counts for nothing.
		first.SendMessage("OnTriggerEnter2D", Older.Player.AddComponent<BoxCollider2D>());
		// The furthest respawn point stays at the second point's position.
		Assert.Equal(second.transform.position, Older.Follow.FurthestRespawnPoint);
	}

	[Fact]
	public void GrabCarriesAPickableAtTheCrosshairAndLetsItGo()
	{
		Fresh.Game();
		GameObject box = null;
		Older.Load(() => {
			// A box at x 0.8 with a Rigidbody2D, close to the jelly at x 0.
			box = Older.Pickable("Box", 0.8f, typeof(Rigidbody2D));
			Scenes.Add<CrossHairLine>(Older.Player, "playerPosition", Older.Player.transform);
		});
		Grab grab = Older.Player.GetComponent<Grab>();
		// Bump records the box as touching the jelly's body, putting it in reach of Grab.
		Arena.Bump(Older.Body.gameObject, box.GetComponent<Collider2D>());
		InLevel.Press("Grab");
		Assert.True(grab.hasAlreadyAnObject);
		// A carried box is kinematic.
		Assert.True(box.GetComponent<Rigidbody2D>().isKinematic);
		Host.Input.SetAxis("Horizontal", -1f);
		// With the stick left, two frames move the crosshair to the player's left and the box onto
		// it.
		Host.Frames(2);
		Assert.True(grab.crosshairPosition3D.x < Older.Player.transform.position.x);
		Assert.Equal(grab.crosshairPosition3D, box.transform.position);
		LineRenderer line = Older.Player.GetComponent<LineRenderer>();
		// The line runs from the player to the crosshair.
		Assert.Equal(Older.Player.transform.position, line.GetPosition(0));
		Assert.Equal(grab.crosshairPosition3D, line.GetPosition(1));

		// A second press drops the box, which is dynamic again.
		InLevel.Press("Grab");
		Assert.False(grab.hasAlreadyAnObject);
		Assert.False(box.GetComponent<Rigidbody2D>().isKinematic);
	}

	/// <summary>
	/// An AchievementManager on its own object, for reading robot and goal progress.
	/// </summary>
	static AchievementManager Achievements() { return Scenes.Go("Achievements").AddComponent<AchievementManager>(); }

	/// <summary>
	/// A robot placed by Thing with a Rigidbody2D and a BoxCollider2D; its script T gets the ground
	/// layer's bit as layerMask.
	/// </summary>
	static GameObject Robot<T>(string name, float x) where T : MonoBehaviour
	{
		GameObject go = Older.Thing(name, x, typeof(Rigidbody2D), typeof(BoxCollider2D));
		Scenes.Add<T>(go, "layerMask", (LayerMask)(1 << Scenes.GroundLayer));
		return go;
	}

	static void AssertBroken(GameObject robot, AchievementManager achievements)
	{
		// One frame lets Object.Destroy take effect, as Unity destroys objects at the end of the
		// frame.
		Host.Frame();
		Assert.True(robot == null);
		// A single broken robot fills both robot achievements.
		Assert.Equal(1f, achievements.GetProgress("Robot Destroyer"));
		Assert.Equal(1f, achievements.GetProgress("Mechano-Mayhem"));
	}

	// BuildRobot reads the newer player's state, so it stands in the newer level.
	[Fact]
	public void BuildRobotTurnsAtTheLedgeAndBreaksOnTheWaterFormOrWater()
	{
		Fresh.Game();
		Scenes.RegisterAudio();
		GameObject robot = null, other = null;
		AchievementManager achievements = null;
		Host.RegisterScene("Level1", () => {
			Scenes.BuildLevel();
			achievements = Achievements();
			robot = Robot<BuildRobot>("BuildRobot", -98f);
			other = Robot<BuildRobot>("BuildRobot2", 50f);
		});
		Host.LoadScene("Level1");
		// After two seconds the first robot has walked to between x -97.5 and -95 and turned, its
		// x scale negative.
		Host.RunSeconds(2f);
		Assert.InRange(robot.transform.position.x, -97.5f, -95f);
		Assert.True(robot.transform.localScale.x < 0f);
		// The form the level starts with breaks it on touch.
		Scenes.PlayerTouches(robot);
		AssertBroken(robot, achievements);

		// In the ice form the touch leaves the second robot whole; a trigger tagged "Water" then
		// breaks it.
		PlayerControl.instance.StartTransform((int)PlayerControl.State.Ice);
		Host.Frame();
		Scenes.PlayerTouches(other);
		Host.Frame();
		Assert.False(other == null);
		GameObject water = Scenes.Go("Pool", null, typeof(BoxCollider2D));
		water.tag = "Water";
		other.SendMessage("OnTriggerEnter2D", water.GetComponent<Collider2D>());
		Host.Frame();
		Assert.True(other == null);
	}

	[Fact]
	public void FlyingRobotHoversAndBreaksOnAPickableButNotOnTheJelly()
	{
		Fresh.Game();
		GameObject robot = null, box = null;
		AchievementManager achievements = null;
		Older.Load(() => {
			achievements = Achievements();
			robot = Older.Thing("FlyingRobot", 3f, typeof(CircleCollider2D), typeof(FlyingRobot));
			box = Older.Thing("Box", 6f, typeof(BoxCollider2D));
			box.tag = "Pickable";
		});
		Vector3 start = robot.transform.position;
		// Half a second of hovering moves it from its start.
		Host.RunSeconds(0.5f);
		Assert.NotEqual(start, robot.transform.position);
		// A touch from the jelly leaves it whole.
		Older.Touch(robot);
		Host.Frame();
		Assert.False(robot == null);
		// A trigger from an object tagged "Pickable" breaks it.
		robot.SendMessage("OnTriggerEnter2D", box.GetComponent<Collider2D>());
		AssertBroken(robot, achievements);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GuardRobotChasesANearPlayerAndBreaksOnlyOnTheIceForm(bool icePlayer)
	{
		Fresh.Game();
		GameObject guard = null;
		AchievementManager achievements = null;
		Older.Load(() => {
			achievements = Achievements();
			// The guard stands at x -3, three units left of the player at 0.
			guard = Robot<GuardRobot>("GuardRobot", -3f);
		}, icePlayer);
		Host.RunSeconds(0.2f);
		// Within 0.2 seconds it has moved right, toward the player.
		Assert.True(guard.transform.position.x > -3f);
		Older.Touch(guard);
		// The ice form breaks it; the jelly does not.
		if (icePlayer)
			AssertBroken(guard, achievements);
		else
			Assert.False(guard == null);
	}

	[Fact]
	public void TimeAttackGoalStopsTheClockFreezesThePlayerAndOffersTheNextLevel()
	{
		Fresh.Game();
		// The level starts after the app did; its time counts from the level's start.
		Host.RunSeconds(0.5f);
		TouchController controls = null;
		GameObject goal = null;
		AchievementManager achievements = null;
		Older.Load(() => {
			achievements = Achievements();
			// TimerManager sits on the camera, where Camera.main finds it later.
			Scenes.Add<TimerManager>(Older.Follow.gameObject, "timeAttackMode", true);
			controls = Older.Zones();
			// The next-level zone starts disabled; reaching the goal enables it.
			controls.GetZone("NEXTLEVEL").Disable();
			Scenes.Go("TimeAttackBlackPixelQuad");
			goal = Older.Goal("Goal", "timeAttackMode", true, "SceneToLoad", "Level2").gameObject;
		});
		Host.RegisterScene("Level2", () => { });
		// The goal is reached 3.25 seconds after the level loaded, 3.75 after the app started; a
		// time starting "00:03:2" shows the clock counts from the level.
		Host.RunSeconds(3.25f);
		Older.Touch(goal);
		Host.Frame();
		TimerManager timer = Camera.main.GetComponent<TimerManager>();
		string time = timer.GetTimeString();
		Assert.StartsWith("00:03:2", time);
		// Two seconds later the time is unchanged, the jelly frozen as kinematic and the jump zone
		// disabled.
		Host.RunSeconds(2f);
		Assert.Equal(time, timer.GetTimeString());
		Assert.True(Older.Jelly.CentralPoint.Body2D.isKinematic);
		Assert.False(controls.GetZone("JUMP").Enabled());
		Assert.True(controls.GetZone("NEXTLEVEL").Enabled());
		// Finishing the level fills "Junior Blob".
		Assert.Equal(1f, achievements.GetProgress("Junior Blob"));

		controls.GetZone("NEXTLEVEL").Press();
		Host.RunSeconds(1.1f);
		Assert.Equal("Level2", Application.loadedLevelName);
		// Level 2 loads and MaxLevel rises to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
	}

	/// <summary>
	/// Stars by share: 0 of 3 gives 0, 1 of 4 (25%) gives 1, 1 of 3 (about 33%) gives 2, 3 of 4
	/// (75%) gives 3.
	/// </summary>
	[Theory]
	[InlineData(0, 3, 0)]
	[InlineData(1, 4, 1)]
	[InlineData(1, 3, 2)]
	[InlineData(3, 4, 3)]
	public void GoalStarsFollowTheShareOfFriendsPickedUp(int picked, int total, int stars)
	{
		Fresh.Game();
		GameObject goal = null;
		Older.Load(() => {
			for (int i = 0; i < total; i++)
				Older.Friend("Friend" + i, 2f + i);
			goal = Older.Goal("Goal", "SceneToLoad", "Level2", "levelString", "Level1").gameObject;
		});
		// A replay: level 3 was reached before, and finishing level 1 unlocks no further.
		PlayerPrefs.SetInt("MaxLevel", 3);
		for (int i = 0; i < picked; i++)
			Older.Touch(GameObject.Find("Friend" + i));
		Host.Frame();
		Older.Touch(goal);
		Assert.Equal(stars, PlayerPrefs.GetInt("Level1_stars", -1));
		Assert.Equal(picked, Older.Follow.pickUpAmount);
		// MaxLevel stays 3 though the goal's next scene is Level2.
		Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
	}

	// Issue 8 item 14: the lock takes the needed item only when the player holds it.
	[Fact]
	public void LockedGoalOpensOnlyWithItsItem()
	{
		Fresh.Game();
		GameObject key = null, door = null, goal = null;
		Older.Load(() => {
			key = Older.Pickable("Key", 0.5f);
			door = Scenes.Go("Door");
			goal = Older.Goal("Lock", "targetToDestroy", door, "NeededItemName", "Key").gameObject;
		});
		// Without the key the lock leaves the door standing.
		Older.Touch(goal);
		Host.Frame();
		Assert.False(door == null);
		Arena.Bump(Older.Body.gameObject, key.GetComponent<Collider2D>());
		// The first press picks up the key and the second drops it, so the next touch finds the
		// player empty-handed.
		InLevel.Press("Grab");
		InLevel.Press("Grab");
		Older.Touch(goal);
		Host.Frame();
		Assert.False(door == null);
		// The third press takes the key up again; now the lock destroys the door and removes the
		// key's item and texture from the Inventory.
		InLevel.Press("Grab");
		Older.Touch(goal);
		Host.Frame();
		Assert.True(door == null);
		Inventory inventory = Camera.main.GetComponent<Inventory>();
		Assert.Empty(inventory.AllItems());
		Assert.Empty(inventory.AllTextures());
	}

	[Fact]
	public void HighScoresKeepTheBestFirstInOneCopyAndSurviveARestart()
	{
		Fresh.Game();
		Host.RegisterScene("Highscores", () => Scenes.Go("HighScores").AddComponent<HighScores>());
		Host.LoadScene("Highscores");
		// Two scores tie at 100; Best at 200 outranks them and Low at 10 trails.
		HighScores.Instance.SaveHighScore("Old", 100, "t");
		HighScores.Instance.SaveHighScore("Tie", 100, "t");
		HighScores.Instance.SaveHighScore("Best", 200, "t");
		HighScores.Instance.SaveHighScore("Low", 10, "t");
		// Loading the scene again leaves one HighScores.
		Host.LoadScene("Highscores");
		Host.Frame();
		Assert.Single(Object.FindObjectsOfType<HighScores>());
		// With the instance destroyed and the scene loaded anew, the list comes back with Best
		// first, the ties in the order saved and Low last with 10.
		Object.Destroy(HighScores.Instance.gameObject);
		Host.Frame();
		Host.LoadScene("Highscores");
		Assert.Equal(new[] { "Best", "Old", "Tie", "Low" }, HighScores.players.ConvertAll(p => p.Name));
		Assert.Equal(10, HighScores.players[3].Score);
	}

	[Fact]
	public void AchievementsScreenChangesSceneOnceAfterTheFade()
	{
		Fresh.Game();
		Host.RegisterScene("Achievements", () => Scenes.Go("Screen").AddComponent<AchievementsScreen>());
		Host.RegisterScene("MainMenu", () => { });
		Host.LoadScene("Achievements");
		Host.Frame();
		AchievementsScreen screen = Object.FindObjectOfType<AchievementsScreen>();
		// An empty name, then "MainMenu", then "Achievements" half a second later.
		screen.ChangeScene("");
		screen.ChangeScene("MainMenu");
		Host.RunSeconds(0.5f);
		screen.ChangeScene("Achievements");
		Host.RunSeconds(0.6f);
		// MainMenu is loaded 1.1 seconds after its request and is still loaded a second later, so
		// the later "Achievements" call changed nothing.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.RunSeconds(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
