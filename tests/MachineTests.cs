// J23: buttons and matter readers start engines that drive their targets (a turbine's wind, a door); the
// laser bends off Phrost and reads, kills or lifts what it hits; an ice-pressed button drops its target.
using UnityEngine;
using Xunit;

public class MachineTests
{
	// An engine driving a turbine (its wind starts off) and a door that opens to 2 units up.
	static GameObject Engine(out GameObject wind, out GameObject door)
	{
		// Turbine at x 32 with the Animator and AudioSource its component is given by name.
		GameObject turbine = Arena.Obj("Turbine", 32f, 0f, typeof(Animator), typeof(AudioSource));
		wind = Scenes.Go("Wind", turbine.transform);
		// needsEngine makes the turbine wait for an engine instead of running on its own.
		Scenes.Add<Turbine>(turbine, "wind", wind, "turbine3D", turbine.GetComponent<AudioSource>(), "needsEngine", true);
		door = Arena.Obj("Door", 34f, 0f, typeof(Animator));
		// The door rises toward y 2; half a second after a press it is asserted at about y 1.
		Scenes.Add<BlockingDoor>(door, "targetPosition", new Vector3(34f, 2f, 0f), "needsEngine", true);
		GameObject engine = Arena.Obj("Engine", 30f, 0f, typeof(Animator));
		Scenes.Add<Engine>(engine, "TargetObjects", new[] { turbine, door });
		return engine;
	}

	static EngineTrigger Button(GameObject engine, bool onOff)
	{
		GameObject lamp = Scenes.Go("RedLamp", null);
		// The lamp starts hidden; locking the button is what shows it.
		lamp.SetActive(false);
		// The button at x 28 gets a trigger collider so Arena.Trigger can press it with the
		// player.
		return Scenes.Add<EngineTrigger>(Arena.Obj("Button", 28f, 0f, typeof(BoxCollider2D), typeof(Animator)), "TargetEngine", engine, "IsOnOffType", onOff,
			"redLamp", lamp);
	}

	// Issue 24, item 12: the turbine's sound stops with it.
	[Fact]
	public void AnOnOffButtonsEngineRunsTheTurbineAndDoorUntilPressedAgain()
	{
		GameObject wind = null, door = null, button = null;
		// The builders run inside Arena.Level, and the captured locals receive the objects through
		// the closure.
		Arena.Level(() => button = Button(Engine(out wind, out door), true).gameObject);
		Assert.False(wind.activeSelf);
		Arena.Trigger(button, Arena.Player);
		Host.RunSeconds(0.5f);
		Assert.True(wind.activeSelf);
		Assert.Equal(1f, door.transform.position.y, 1);

		// The player leaves the button so that the next trigger counts as a new press.
		button.SendMessage("OnTriggerExit2D", Arena.Player);
		Host.RunSeconds(1f);
		Arena.Trigger(button, Arena.Player);
		// A press 1.5 s after the first leaves the engine running.
		Assert.True(wind.activeSelf);
		Host.RunSeconds(1.1f);
		Arena.Trigger(button, Arena.Player);
		// A press 2.6 s after the first stops the engine and the wind.
		Assert.False(wind.activeSelf);
		Assert.False(GameObject.Find("Turbine").GetComponent<AudioSource>().isPlaying);
	}

	// A one-shot button stays pressed until reset (the boss resets and locks its buttons).
	[Fact]
	public void AOneShotButtonLatchesUntilResetAndALockedOneIgnoresThePlayer()
	{
		GameObject wind = null;
		EngineTrigger button = null;
		Arena.Level(() => button = Button(Engine(out wind, out _), false));
		Arena.Trigger(button.gameObject, Arena.Player);
		button.SendMessage("OnTriggerExit2D", Arena.Player);
		Host.RunSeconds(2.5f);
		// After leaving and waiting 2.5 s, a second press keeps the wind on instead of toggling
		// it.
		Arena.Trigger(button.gameObject, Arena.Player);
		Assert.True(wind.activeSelf);

		button.ResetButton();
		// Resetting releases the latch and stops the engine again.
		Assert.False(wind.activeSelf);
		button.IsLocked = true;
		Assert.True(GameObject.Find("RedLamp").activeSelf);
		Arena.Trigger(button.gameObject, Arena.Player);
		// While locked, the player's press starts nothing.
		Assert.False(wind.activeSelf);
	}

	static MatterReader Reader(float x, float y, PlayerControl.State form, bool laser, GameObject engineTarget)
	{
		GameObject go = Arena.Obj("Reader", x, y, typeof(BoxCollider2D), typeof(AudioSource), typeof(Animator));
		// Four empty sign sprites are passed for the renderer the reader uses.
		MatterReader reader = Scenes.Add<MatterReader>(go, "CorrectState", form, "signRenderer", Scenes.Go("Sign", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
			"signSprites", new Sprite[4], "readSound", Arena.Clip, "activateSound", Arena.Clip, "TargetObjects", new[] { engineTarget });
		// laserReader is set after the component is added, so it makes the reader answer the beam
		// instead of the player.
		reader.laserReader = laser;
		return reader;
	}

	// The reader wants its form for two unbroken seconds.
	[Fact]
	public void AMatterReaderReadsItsFormForTwoSecondsThenStartsItsEngine()
	{
		GameObject wind = null;
		MatterReader reader = null;
		Arena.Level(() => {
			Engine(out wind, out _);
			reader = Reader(3f, 0.5f, PlayerControl.State.Ice, false, GameObject.Find("Turbine"));
		});
		// The player is not in the reader's form yet, so 2.2 s on the reader starts nothing.
		Arena.Trigger(reader.gameObject, Arena.Player);
		Host.RunSeconds(2.2f);
		Assert.False(wind.activeSelf);

		Arena.Form(PlayerControl.State.Ice, 3f, 0.5f);
		Arena.Trigger(reader.gameObject, Arena.Player);
		Host.RunSeconds(1f);
		Assert.True(reader.GetComponent<Animator>().GetBool("IsReading"));
		// Switching to Cloud after one second of reading breaks it; the 2.5 s that follow never
		// add up to two unbroken seconds of Ice.
		Arena.Form(PlayerControl.State.Cloud, 3f, 0.5f);
		Host.RunSeconds(1.5f);
		Assert.False(wind.activeSelf);

		Arena.Form(PlayerControl.State.Ice, 3f, 0.5f);
		Arena.Trigger(reader.gameObject, Arena.Player);
		Host.RunSeconds(2.1f);
		Assert.True(wind.activeSelf);
		// The reader disables its collider once it has fired, so it cannot be read again.
		Assert.False(reader.GetComponent<Collider2D>().enabled);
	}

	// A laser from (20, 1) hitting the default layer and enemies (24); its reflection hits readers (26).
	static LazorTest Laser(LazorTest.LaserDirection direction)
	{
		GameObject go = Arena.Obj("Laser", 20f, 1f, typeof(LineRenderer));
		Scenes.Go("Start", go.transform);
		// Bit 0 of hitMask is the default layer and bit 24 the enemy layer; the reflected beam
		// tests only layer 26.
		return Scenes.Add<LazorTest>(go, "laserDirection", direction, "laserBurnParticles", Scenes.Go("Burn", null),
			"hitMask", (LayerMask)(1 | 1 << 24), "reflectedHitMask", (LayerMask)(1 << 26));
	}

	[Fact]
	public void TheLaserBendsOffPhrostAndItsReflectionReadsALaserReader()
	{
		GameObject wind = null;
		Arena.Level(() => {
			Laser(LazorTest.LaserDirection.RIGHT);
			Engine(out wind, out _);
			// Layer 26 puts the reader where only the reflected beam can hit it.
			Reader(21.2f, 11f, PlayerControl.State.Water, true, GameObject.Find("Turbine")).gameObject.layer = 26;
		});
		// An ice player at (24, 1) stands in the rightward beam from (20, 1).
		Arena.Form(PlayerControl.State.Ice, 24f, 1f);
		Host.RunSeconds(1f);
		LineRenderer line = GameObject.Find("Laser").GetComponent<LineRenderer>();
		Assert.Equal(new Vector3(24f, 1f, 0f), line.GetPosition(1));
		// Point 1 is where the beam meets the ice at x 24; by point 4 the bent beam has climbed to
		// about y 10.5, near the reader at y 11.
		Assert.Equal(10.5f, line.GetPosition(4).y, 1);
		Assert.False(wind.activeSelf);
		Host.RunSeconds(1.2f);
		// The reflection has to stay on the reader for its two seconds, so the wind is off at 1 s
		// and on at 2.2 s.
		Assert.True(wind.activeSelf);
	}

	// A cloud held in the beam for three seconds bursts up (low drag for a second).
	[Fact]
	public void TheLaserKillsAnEnemyAndBurstsTheCloudAfterThreeSeconds()
	{
		GameObject bird = null;
		Arena.Level(() => {
			Laser(LazorTest.LaserDirection.LEFT);
			// The bird at x 17 is on layer 24, in the leftward beam's hit mask and between the
			// laser and the cloud at x 14.
			bird = Arena.Obj("Ostrichman", 17f, 1f, typeof(Animator), typeof(BoxCollider2D));
			bird.layer = 24;
			Scenes.Add<Ostrichman>(bird, "attackSound", Arena.Clip);
		});
		Arena.Form(PlayerControl.State.Cloud, 14f, 1f);
		Host.Frame();
		Assert.True(bird.GetComponent<Animator>().GetBool("Die"));
		Host.RunSeconds(1.1f);
		// Unity's == null is true for a destroyed object, so this shows the bird was removed about
		// a second after dying.
		Assert.True(bird == null);

		Rigidbody2D cloud = PlayerControl.instance.whisperScript.rigidbody;
		// Drag 6 is set so that the burst's drop to 1 and the return to 6 after a second can be
		// seen.
		cloud.drag = 6f;
		Host.RunSeconds(2f);
		Assert.Equal(1f, cloud.drag);
		Host.RunSeconds(1.1f);
		Assert.Equal(6f, cloud.drag);
	}

	// The older design's ice form ("Ice(Clone)" once the jelly turns into it) presses the button.
	[Fact]
	public void AButtonPressedFromAboveByIceDropsItsTarget()
	{
		GameObject target = null, button = null;
		Sprite down = new Sprite();
		Fresh.Game();
		Older.Load(() => {
			target = Arena.Obj("buttonTarget", 32f, 3f, typeof(Rigidbody2D), typeof(ButtonTarget));
			// The target is kinematic, so it stays put until the button releases it.
			target.GetComponent<Rigidbody2D>().isKinematic = true;
			button = Arena.Obj("Button", 30f, 0.25f, typeof(SpriteRenderer), typeof(BoxCollider2D));
			Scenes.Add<ButtonBehaviour>(button, "box_collider2D", button.GetComponent<BoxCollider2D>(), "buttonDownSprite", down);
		});
		Older.Player.GetComponent<PlayerTransform>().TransformToIce();
		// After the transformation the follow camera's target is the ice object, which the test
		// then moves.
		Transform ice = Older.Follow.target;
		ice.position = new Vector3(29f, 0.5f, 0f);
		Arena.Bump(button, ice.GetComponent<Collider2D>());
		// Ice at (29, 0.5) touches the button from the side, and the target is not dropped.
		Assert.True(target.GetComponent<Rigidbody2D>().isKinematic);

		ice.position = new Vector3(30f, 1f, 0f);
		Arena.Bump(button, ice.GetComponent<Collider2D>());
		// From (30, 1), above the button, the press drops the target.
		Assert.False(target.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Same(down, button.GetComponent<SpriteRenderer>().sprite);
		// A pressed button also swaps in the down sprite and sets its collider height to 0.35.
		Assert.Equal(0.35f, button.GetComponent<BoxCollider2D>().size.y);
	}
}
