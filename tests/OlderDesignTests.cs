// The older player design (issue 6): CameraFollow's water meter, Death and respawn, the fountain,
// Goal with the high scores, EasingMovement's bounce. Older builds its level for these and for
// OlderJobsTests.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The older design's level, as the engine would load it: "Main Camera" with CameraFollow and the
// Inventory, ground, and the player form "Player" (the jelly, or the ice form), each form with
// Death and PlayerTransform pointing at the form prefabs.
static class Older
{
	/// <summary>
	/// The camera's CameraFollow, set anew each time Load's scene builder runs; the tests read the
	/// water meter, the followed target, the pickup count and the furthest respawn point from it.
	/// </summary>
	public static CameraFollow Follow;
	public static GameObject Player;
	/// <summary>
	/// Looked up on each read, so it follows whatever object Player holds now; Touch checks for a
	/// JellySprite before it reaches Body through here.
	/// </summary>
	public static JellySprite Jelly { get { return Player.GetComponent<JellySprite>(); } }
	public static Collider2D Body { get { return Jelly.CentralPoint.Collider2D; } }
	/// <summary>
	/// The form prefabs and the effect objects sit in static fields, so Form and Transforms can
	/// wire each form to them, whether called inside the prefab builder or for the player.
	/// </summary>
	static GameObject ice, liquid, cloud, poof, shard;

	/// <summary>
	/// Registers the "Older" scene, loads it and runs one frame. Inside the builder the prefabs
	/// come first, then the camera, the ground and the player, and more runs last, so its extras
	/// can use Older.Player and Older.Follow; icePlayer makes the player the ice form instead of
	/// the jelly.
	/// </summary>
	public static void Load(Action more = null, bool icePlayer = false)
	{
		Host.RegisterScene("Older", () => {
			Host.Prefab(() => {
				// The shard is built first so that Form, called next, can hand it to each form's
				// Death as both death parts.
				shard = Scenes.Go("Shard", null, typeof(Rigidbody2D));
				poof = Scenes.Go("Poof");
				ice = Ice("Ice");
				liquid = Jelly_("Liquid");
				// The liquid prefab's LiquidMovement is pointed at the prefab's own JellySprite.
				Scenes.Set(liquid.GetComponent<LiquidMovement>(), "m_JellySprite", liquid.GetComponent<JellySprite>());
				cloud = Form("Cloud", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CloudMovement));
				// Transforms runs only after all three prefabs exist, because each form's
				// PlayerTransform refers to all three, itself included.
				foreach (GameObject form in new[] { ice, liquid, cloud })
					Transforms(form);
				// Only ice is returned from the builder; the other prefabs reach the forms through
				// the static fields.
				return ice;
			});
			GameObject camera = Scenes.Go("Main Camera", null, typeof(Camera), typeof(Inventory));
			// The tag lets Camera.main find this camera, which is how the tests reach its
			// TimerManager and Inventory.
			camera.tag = "MainCamera";
			Follow = camera.AddComponent<CameraFollow>();
			// Centred at y -0.5 with height 1, the ground's top lies at y 0 and it spans x -100 to
			// 100; the jelly starts at y 0.25 and the ice form at y 0.5 above it.
			Block("Ground", new Vector3(0f, -0.5f, 0f), 200f);
			// The player form gets its own PlayerTransform, wired to the same prefabs.
			Player = Transforms(icePlayer ? Ice("Player") : Jelly_("Player"));
			more?.Invoke();
		});
		Host.LoadScene("Older");
		Host.Frame();
	}

	// Ground as the movers and the enemies look for it, on the layer named "Ground".
	public static GameObject Block(string name, Vector3 position, float width, float height = 1f)
	{
		GameObject go = Scenes.Go(name, null, typeof(BoxCollider2D));
		go.tag = "Ground";
		// This layer's bit, 1 << Scenes.GroundLayer, is the mask handed to the movers here and to
		// the robots in the jobs tests.
		go.layer = Scenes.GroundLayer;
		go.transform.position = position;
		// With no offset the size spreads around the position: a width of 10 at x 10 covers x 5 to
		// 15.
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>
	/// Each form gets the "Player" tag, which the cloud test uses to find the new form, a Death
	/// whose liquid and ice death parts are both the shard, and a Grab.
	/// </summary>
	static GameObject Form(string name, params Type[] components)
	{
		GameObject go = Scenes.Go(name, null, components);
		go.tag = "Player";
		// Scenes.Add takes the component's fields as name, value pairs.
		Scenes.Add<Death>(go, "liquidDeathPartObj", shard, "iceDeathPartObj", shard);
		go.AddComponent<Grab>();
		return go;
	}

	static GameObject Transforms(GameObject form)
	{
		Scenes.Add<PlayerTransform>(form, "icePlayerPrefab", ice, "liquidPlayerPrefab", liquid, "cloudPlayerPrefab", cloud, "poofEffect", poof);
		return form;
	}

	/// <summary>
	/// The underscore keeps the name apart from the Jelly property, since C# allows no method and
	/// property of one name in a class.
	/// </summary>
	static GameObject Jelly_(string name)
	{
		GameObject go = Form(name, typeof(SpriteRenderer), typeof(UnityJellySprite));
		go.transform.position = new Vector3(0f, 0.25f, 0f);
		// Three ground checks as children at local x -0.25, 0 and 0.25 (0.25 × (i − 1) for i = 0,
		// 1, 2), all at the form's own height; LiquidMovement gets them as left, middle and right.
		Transform[] checks = new Transform[3];
		for (int i = 0; i < 3; i++)
			(checks[i] = Scenes.Go("GroundCheck" + i, go.transform).transform).localPosition = new Vector3(0.25f * (i - 1), 0f, 0f);
		Scenes.Add<LiquidMovement>(go, "m_GroundLayer", (LayerMask)(1 << Scenes.GroundLayer), "gndChkLeft_start", checks[0], "gndChkMid_start", checks[1], "gndChkRight_start", checks[2]);
		return go;
	}

	static GameObject Ice(string name)
	{
		GameObject go = Form(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
		// At y 0.5 the ice form starts above the ground's top at y 0.
		go.transform.position = new Vector3(0f, 0.5f, 0f);
		Scenes.Add<IceMovement>(go, "m_GroundLayer", (LayerMask)(1 << Scenes.GroundLayer));
		return go;
	}

	public static GameObject Thing(string name, float x, params Type[] components)
	{
		GameObject go = Scenes.Go(name, null, components);
		// Everything placed by Thing shares the height 0.5; only x varies.
		go.transform.position = new Vector3(x, 0.5f, 0f);
		return go;
	}

	// An object the Grab button picks up once touched; the Inventory keeps its sprite's texture.
	public static GameObject Pickable(string name, float x, params Type[] components)
	{
		GameObject go = Thing(name, x, components);
		// A 4 × 4 texture, so the Inventory has a texture to keep once the object is grabbed.
		go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), Vector2.zero);
		go.AddComponent<BoxCollider2D>();
		go.tag = "Pickable";
		return go;
	}

	// The level's touch zones, each standing for its button ("ICE" for "Ice", "NEXTLEVEL" for "NextLevel").
	public static TouchController Zones()
	{
		TouchController controls = Scenes.Go("Controls").AddComponent<TouchController>();
		// A zone's button name is its first letter followed by the rest in lower case, so "STATE"
		// gives "State"; "NEXTLEVEL" would give "Nextlevel" and is mapped to "NextLevel" by hand.
		controls.touchZones = Array.ConvertAll(new[] { "STATE", "JUMP", "GRAB", "STICK", "PAUSE", "ICE", "LIQUID", "CLOUD", "NEXTLEVEL", "RESTART" },
			zone => new TouchZone { name = zone, buttonName = zone == "NEXTLEVEL" ? "NextLevel" : zone[0] + zone.Substring(1).ToLower() });
		return controls;
	}

	public static GameObject Point(string name, float x)
	{
		// The renderer carries the point's colour, which the respawn test reads; the
		// "RespawnPoint" tag marks it.
		GameObject go = Thing(name, x, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(RespawnPoint));
		go.tag = "RespawnPoint";
		return go;
	}

	public static GameObject Friend(string name, float x)
	{
		GameObject go = Thing(name, x, typeof(BoxCollider2D), typeof(FriendPickUp));
		// Friends are tagged "CoinPickup"; touching them raises the camera's pickup count.
		go.tag = "CoinPickup";
		return go;
	}

	/// <summary>
	/// Every goal stands at x 20, well clear of the player at x 0; the tests reach it through
	/// Touch.
	/// </summary>
	public static Goal Goal(string name, params object[] fields) { return Scenes.Add<Goal>(Thing(name, 20f, typeof(BoxCollider2D)), fields); }

	// The engine's contacts of the player's body (the jelly's central point, or the ice form).
	public static void Touch(Component trigger, string message = "OnTriggerEnter2D")
	{
		// The jelly form is touched through its central point's collider, any other form through
		// its own Collider2D; with no JellySprite the lookup reads as false.
		trigger.SendMessage(message, Player.GetComponent<JellySprite>() ? Body : Player.GetComponent<Collider2D>());
	}

	/// <summary>
	/// SendMessage from a component reaches every script on its GameObject, so going through the
	/// transform is the same as messaging the object.
	/// </summary>
	public static void Touch(GameObject trigger, string message = "OnTriggerEnter2D") { Touch(trigger.transform, message); }

	/// <summary>
	/// Builds the collision from the jelly's body and the other object's collider, so it serves
	/// only the jelly player.
	/// </summary>
	public static void Hit(GameObject other) { other.SendMessage("OnCollisionEnter2D", new Collision2D(Body, other.GetComponent<Collider2D>())); }
}

public class OlderDesignTests
{
	[Fact]
	public void SawDrainsTheMeterAndAtEmptyTheJellyRespawnsAtTheFurthestPointTouched()
	{
		Fresh.Game();
		GameObject saw = null, near = null, far = null;
		Older.Load(() => {
			saw = Older.Thing("Saw", 30f, typeof(CircleCollider2D), typeof(CSaw));
			near = Older.Point("Respawn1", 5f);
			far = Older.Point("Respawn2", 10f);
		});
		// Near (x 5) is touched before far (x 10); the respawn later lands at the far one.
		Older.Touch(near);
		Older.Touch(far);
		// The jelly is set beside the saw at x 30, away from both points.
		Older.Jelly.SetPosition(new Vector3(29f, 0.25f, 0f));
		Older.Hit(saw);
		// One hit drains 10 from the full meter of 100.
		Assert.Equal(90f, Older.Follow.waterAmount);
		// Nine more hits make ten in all, 10 × 10 = 100, which empties the meter.
		for (int i = 0; i < 9; i++)
			Older.Hit(saw);
		Host.Frame();
		// Right after the meter empties the player is hidden and frozen as kinematic, still at x
		// 29.
		Assert.False(Older.Player.GetComponent<Renderer>().enabled);
		Assert.True(Older.Jelly.CentralPoint.Body2D.isKinematic);
		Assert.Equal(29f, Older.Jelly.CentralPoint.transform.position.x);

		// After 2.1 seconds the player is back at the far point's (10, 0.5), visible, moving and
		// with a full meter.
		Host.RunSeconds(2.1f);
		Assert.Equal(new Vector3(10f, 0.5f, 0f), Older.Jelly.CentralPoint.transform.position);
		Assert.True(Older.Player.GetComponent<Renderer>().enabled);
		Assert.False(Older.Jelly.CentralPoint.Body2D.isKinematic);
		Assert.Equal(100f, Older.Follow.waterAmount);
		// Layers 18 and 8 collide with each other again after the respawn.
		Assert.False(Physics2D.GetIgnoreLayerCollision(18, 8));
	}

	// Issue 16: the cloud flies where the stick points at no more than its top speed.
	[Fact]
	public void TheCloudFliesWithTheStickTheCameraFollowsAndAfterItsDeathItComesBackAtTheRespawnPoint()
	{
		Fresh.Game();
		GameObject point = null;
		Older.Load(() => point = Older.Point("Respawn1", 5f));
		Older.Player.GetComponent<PlayerTransform>().TransformToCloud();
		Host.Frame();
		// FindWithTag returns one object tagged "Player"; the next line checks it is the form the
		// camera follows.
		GameObject cloud = GameObject.FindWithTag("Player");
		Assert.Same(Older.Follow.target.gameObject, cloud);
		Host.Input.SetAxis("Horizontal", -1f);
		Host.Input.SetAxis("Vertical", 1f);
		// Three seconds of the stick held up and left bring the speed to its top: (-1, 1)
		// normalized times 10, about (-7.07, 7.07).
		Host.RunSeconds(3f);
		Host.Input.SetAxis("Horizontal", 0f);
		Host.Input.SetAxis("Vertical", 0f);
		Assert.True(cloud.GetComponent<Rigidbody2D>().velocity == new Vector2(-1f, 1f).normalized * 10f);
		// Moved by hand to y 4; two seconds later the camera's y matches it to two decimals.
		cloud.transform.position = new Vector3(3f, 4f, 0f);
		Host.RunSeconds(2f);
		Assert.Equal(4f, Older.Follow.transform.position.y, 2);

		// The cloud has no jelly body, so its own collider registers the point.
		point.SendMessage("OnTriggerEnter2D", cloud.GetComponent<Collider2D>());
		cloud.GetComponent<Death>().Die();
		Assert.False(cloud.GetComponent<Renderer>().enabled);
		Assert.True(cloud.GetComponent<Rigidbody2D>().isKinematic);
		// 2.1 seconds after Die the cloud stands at the point's (5, 0.5).
		Host.RunSeconds(2.1f);
		Assert.Equal(new Vector3(5f, 0.5f, 0f), cloud.transform.position);
		Assert.True(cloud.GetComponent<Renderer>().enabled);
		Assert.False(cloud.GetComponent<Rigidbody2D>().isKinematic);
	}

	[Fact]
	public void FountainFillsTheMeterAndStopsAtFull()
	{
		Fresh.Game();
		GameObject saw = null, fountain = null;
		Older.Load(() => {
			saw = Older.Thing("Saw", 3f, typeof(CircleCollider2D), typeof(CSaw));
			fountain = Older.Thing("Fountain", 6f, typeof(BoxCollider2D), typeof(FountainRenew));
		});
		// One saw hit takes the meter to 90, leaving room for the fountain to fill.
		Older.Hit(saw);
		Older.Touch(fountain, "OnTriggerStay2D");
		float once = Older.Follow.waterAmount;
		// One stay adds some water but does not refill: the meter lands above 90 and below 100.
		Assert.InRange(once, 90.01f, 99f);
		// 200 more stays would pass the top if nothing held it; the meter stops at exactly 100.
		for (int i = 0; i < 200; i++)
			Older.Touch(fountain, "OnTriggerStay2D");
		Assert.Equal(100f, Older.Follow.waterAmount);
	}

	[Fact]
	public void GoalSavesAHighScoreThatTheHighScoreScreenListsFirst()
	{
		Fresh.Game();
		GameObject goal = null;
		Older.Load(() => {
			Scenes.Go("HighScores").AddComponent<HighScores>();
			Older.Friend("Friend1", 3f);
			Older.Friend("Friend2", 4f);
			// This goal loads "Highscores" and files the result under "Level1".
			goal = Older.Goal("Goal", "SceneToLoad", "Highscores", "levelString", "Level1").gameObject;
		});
		Host.RegisterScene("Highscores", () => {
			// The row prefab has four Text children, named as Row looks them up.
			GameObject row = Host.Prefab(() => {
				GameObject r = Scenes.Ui("ScoreRow", null);
				foreach (string text in new[] { "RankText", "NameText", "ScoreText", "TimeText" })
					Scenes.Ui(text, r.transform, typeof(Text));
				return r;
			});
			Scenes.Ui("ScoresPanel", null);
			Scenes.Add<HighScoreScreen>(Scenes.Go("HighScoreScreen"), "scorePanelPrefab", row);
		});
		Host.RegisterScene("MainMenu", () => { });
		// A score of 10050 saved before play, to be outranked.
		HighScores.Instance.SaveHighScore("Earlier", 10050, "00:40:0000");
		Older.Touch(GameObject.Find("Friend1"));
		Older.Touch(GameObject.Find("Friend2"));
		// After two friends and the goal the new score is 20100, above 10050, so its row comes
		// first with rank "1." and a name starting "Player".
		Older.Touch(goal);
		Host.RunSeconds(1.1f);

		Assert.Equal("Highscores", Application.loadedLevelName);
		Transform panel = GameObject.Find("ScoresPanel").transform;
		Assert.Equal(2, panel.childCount);
		Assert.Equal("1.", Row(panel, 0, "RankText"));
		Assert.Equal("20100", Row(panel, 0, "ScoreText"));
		Assert.StartsWith("Player", Row(panel, 0, "NameText"));
		Assert.Equal("Earlier", Row(panel, 1, "NameText"));

		// The Back button leaves for "MainMenu", again after about a second.
		InLevel.Press("Back");
		Host.RunSeconds(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// Reads the named Text of row i under the panel.
	/// </summary>
	static string Row(Transform panel, int i, string text) { return panel.GetChild(i).Find(text).GetComponent<Text>().text; }

	// Also issue 8 item 10: the platform starts long after the app did, as in a real level.
	[Fact]
	public void EasingBounceStartedLateStillEndsAtItsMoveDistance()
	{
		Fresh.Game();
		// Five seconds pass first, so the platform starts well after time zero.
		Host.RunSeconds(5f);
		GameObject platform = Scenes.Go("Platform");
		platform.transform.position = new Vector3(1f, 2f, 0f);
		// From y 2, up by 3 over 1 second, so it should end at y 5.
		Scenes.Add<EasingMovement>(platform, "moveDirection", EasingMovement.MoveDirection.UP, "moveDistance", 3f, "movementDuration", 1f);
		Host.RunSeconds(0.2f);
		// At 0.2 seconds it is on its way, strictly between start and end.
		Assert.InRange(platform.transform.position.y, 2.1f, 4.9f);
		Host.RunSeconds(1.5f);
		// 1.7 seconds after it started it rests at 2 + 3 = 5, to two decimals.
		Assert.Equal(5f, platform.transform.position.y, 2);
	}
}
