// J14: the player's forms move, jump, slide, burst and switch by a swipe on the states button.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The level scene of the example, loaded as the engine loads it, and the contacts and pointer events
// that the engine and the touch screen would send to it.
static class InLevel
{
	/// <summary>
	/// Starts a fresh game, registers audio, the planet selection scene and the level, sets planet
	/// 1 and the level number, then loads the level and runs one frame; items go to BuildLevel, and
	/// extra runs right after it inside the builder.
	/// </summary>
	public static LevelScene Load(string scene = "Level1", int level = 1, Action<LevelScene> extra = null, params Collectible.CollectibleType[] items)
	{
		Fresh.Game();
		Scenes.RegisterAudio();
		Host.RegisterScene("PlanetSelection3D", () => Scenes.BuildPlanetSelection());
		LevelScene built = null;
		// built is set only when LoadScene runs this builder, so it holds the level just loaded.
		Host.RegisterScene(scene, () => { built = Scenes.BuildLevel(items); extra?.Invoke(built); });
		LevelSelection.CurrentPlanet = 1;
		LevelSelection.CurrentLevel = level;
		Host.LoadScene(scene);
		Host.Frame();
		return built;
	}

	// An object of the level that may be hidden, found through its parent.
	public static GameObject Child(string parent, string name) { return GameObject.Find(parent).transform.Find(name).gameObject; }

	/// <summary>
	/// Read each time, so after a swipe it is the new form.
	/// </summary>
	public static ICharControl Form { get { return PlayerControl.instance.CurrentCharControl; } }

	public static GameObject Enemy(float dx)
	{
		GameObject enemy = Scenes.Go("Enemy", null, typeof(BoxCollider2D), typeof(Rigidbody2D));
		enemy.tag = "Enemy";
		// The enemy stands dx to the right of the current form, or to the left when dx is
		// negative.
		enemy.transform.position = Form.Position + new Vector3(dx, 0f, 0f);
		return enemy;
	}

	// An enemy's body touches the current form's collider (the water form's is its jelly's body).
	public static void Hit(GameObject enemy)
	{
		// The collision pairs the enemy's collider with the form's, and goes to the form's
		// collider.
		Scenes.PlayerCollider().SendMessage("OnCollisionEnter2D", new Collision2D(enemy.GetComponent<Collider2D>(), Scenes.PlayerCollider()));
	}

	static void Pointer<T>(GameObject target, Vector2 press, Vector2 at, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
	{
		// The event has no EventSystem; pressPosition is where the finger went down, position
		// where it is now.
		ExecuteEvents.Execute(target, new PointerEventData(null) { pressPosition = press, position = at }, handler);
	}

	// A finger pressed on the states button (at the screen origin) and moved by d; released unless hold.
	public static void Swipe(Vector2 d, bool hold = false)
	{
		GameObject right = GameObject.Find("RightSideControl");
		// Down and drag share the press at the origin, so d is the swipe itself.
		Pointer(right, Vector2.zero, Vector2.zero, ExecuteEvents.pointerDownHandler);
		Pointer(right, Vector2.zero, d, ExecuteEvents.dragHandler);
		if (!hold)
			Pointer(right, Vector2.zero, d, ExecuteEvents.pointerUpHandler);
		// Three frames let the form change settle.
		Host.Frames(3);
	}

	/// <summary>
	/// Unlike Swipe it runs no frames, and it lets go only when release is true.
	/// </summary>
	public static void Joystick(Vector2 press, Vector2 drag, bool release)
	{
		GameObject left = GameObject.Find("LeftSideControl");
		Pointer(left, press, press, ExecuteEvents.pointerDownHandler);
		Pointer(left, press, drag, ExecuteEvents.dragHandler);
		if (release)
			Pointer(left, press, drag, ExecuteEvents.pointerUpHandler);
	}

	public static void Press(string button)
	{
		// The button is down for one frame and up the next, so a single press is read.
		Host.Input.SetButton(button, true);
		Host.Frame();
		Host.Input.SetButton(button, false);
		Host.Frame();
	}
}

public class PlayerTests
{
	[Fact]
	public void AxisMovesTheWaterAndASwipeUpMakesItACloudKeepingPlaceAndSpeed()
	{
		LevelScene level = InLevel.Load();
		// Ten frames of stick right, then the position and velocity are kept for comparison.
		Host.Input.SetAxis("Horizontal", 1f);
		Host.Frames(10);
		Host.Input.SetAxis("Horizontal", 0f);
		Vector3 position = InLevel.Form.Position, velocity = InLevel.Form.Velocity;
		Assert.True(velocity.x > 0f);

		// A swipe 50 up turns the water into the cloud.
		InLevel.Swipe(new Vector2(0f, 50f));

		Assert.Equal(PlayerControl.State.Cloud, level.Control.currentState);
		Assert.IsType<Whisper>(InLevel.Form);
		// The cloud takes the water's place and its horizontal speed to three decimals; the water
		// form's object is hidden.
		Assert.Equal(position, InLevel.Form.Position);
		Assert.Equal(velocity.x, InLevel.Form.Velocity.x, 3);
		Assert.False(level.Control.whalterScript.gameObject.activeSelf);
	}

	[Fact]
	public void SwipeDirectionPicksTheFormAndRightOrNoSwipePicksNone()
	{
		LevelScene level = InLevel.Load();
		// No movement keeps Water; 50 down gives Ice; up-left gives Water; (10, 50), mostly up,
		// gives Cloud; straight right changes nothing.
		InLevel.Swipe(Vector2.zero);
		Assert.Equal(PlayerControl.State.Water, level.Control.currentState);
		InLevel.Swipe(new Vector2(0f, -50f));
		Assert.Equal(PlayerControl.State.Ice, level.Control.currentState);
		InLevel.Swipe(new Vector2(-50f, 50f));
		Assert.Equal(PlayerControl.State.Water, level.Control.currentState);
		InLevel.Swipe(new Vector2(10f, 50f));
		Assert.Equal(PlayerControl.State.Cloud, level.Control.currentState);
		InLevel.Swipe(new Vector2(50f, 0f));
		Assert.Equal(PlayerControl.State.Cloud, level.Control.currentState);
		Assert.True(GameObject.Find("StatesButton").activeSelf);
	}

	[Fact]
	public void HeldStatesButtonKeepsSlowMotionForThreeRealSeconds()
	{
		InLevel.Load();
		InLevel.Swipe(Vector2.zero, hold: true);
		Animator blur = GameObject.Find("SlowMotionBlur").GetComponent<Animator>();
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(blur.GetBool("IsBlurEnabled"));
		Assert.True(GameObject.Find("StatesChangePanelNew").activeSelf);

		// 2.8 seconds on, slow motion holds; 0.3 more, 3.1 in all, the time scale is back to 1 and
		// the blur is off.
		Host.RunSeconds(2.8f);
		Assert.Equal(0.5f, Time.timeScale);
		Host.RunSeconds(0.3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(blur.GetBool("IsBlurEnabled"));
	}

	[Fact]
	public void WaterJumpsFromTheGroundAndOnceMoreInTheAir()
	{
		InLevel.Load();
		InLevel.Press("Jump");
		Assert.True(InLevel.Form.Velocity.y > 0f);

		// Lifted to y 5 and falling at -2, the jelly is in the air.
		InLevel.Form.Position = new Vector3(0f, 5f, 0f);
		InLevel.Form.Velocity = new Vector2(0f, -2f);
		InLevel.Press("Jump");
		float airJump = InLevel.Form.Velocity.y;
		InLevel.Form.Velocity = new Vector2(0f, -2f);
		// The second air jump leaves the fall of -2 as it was.
		InLevel.Press("Jump");

		Assert.True(airJump > 0f);
		Assert.Equal(-2f, InLevel.Form.Velocity.y);
	}

	[Fact]
	public void HeldJumpSlidesTheIceThreeTimesFasterAndLiftsTheCloud()
	{
		LevelScene level = InLevel.Load();
		// A swipe 50 down gives the ice form.
		InLevel.Swipe(new Vector2(0f, -50f));
		Host.Input.SetAxis("Horizontal", 1f);
		Host.Frames(6);
		float walk = InLevel.Form.Velocity.x;
		Host.Input.SetButton("Jump", true);
		Host.Frame();
		// With Jump held the velocity is zeroed, and six frames bring it to three times the
		// walking speed, to four decimals.
		InLevel.Form.Velocity = Vector2.zero;
		Host.Frames(6);
		Assert.True(level.Control.phrostScript.Animator.GetBool("IsPowerSliding"));
		Assert.Equal(3f * walk, InLevel.Form.Velocity.x, 4);
		Host.Input.SetButton("Jump", false);
		Host.Input.SetAxis("Horizontal", 0f);

		InLevel.Swipe(new Vector2(0f, 50f));
		// The cloud at y 1 with no velocity keeps an upward speed of 0 for five frames; holding
		// Jump then lifts it and sets IsFlying.
		InLevel.Form.Position = new Vector3(0f, 1f, 0f);
		InLevel.Form.Velocity = Vector2.zero;
		Host.Frames(5);
		Assert.Equal(0f, InLevel.Form.Velocity.y);
		Host.Input.SetButton("Jump", true);
		Host.Frames(5);
		Assert.True(InLevel.Form.Velocity.y > 0f);
		Assert.True(level.Control.whisperScript.Animator.GetBool("IsFlying"));
	}

	[Fact]
	public void JoystickOverridesTheAxisUntilReleased()
	{
		// The scene's joystick: 96 x 96 units, which Joystick scales by the screen's dpi over 96.
		InLevel.Load(extra: level => {
			GameObject.Find("Joystick").GetComponent<RectTransform>().sizeDelta = Vector2.one * 96f;
			GameObject.Find("HandleSlideArea").GetComponent<RectTransform>().sizeDelta = Vector2.one * 96f;
		});
		// The axis points left, but the joystick dragged 40 units right from (200, 100) reads 0.5
		// and drives the form right.
		Host.Input.SetAxis("Horizontal", -1f);
		InLevel.Joystick(new Vector2(200f, 100f), new Vector2(240f, 100f), false);
		Slider joystick = GameObject.Find("Joystick").GetComponent<Slider>();
		Assert.Equal(0.5f, joystick.value, 3);
		Host.Frames(10);
		Assert.True(InLevel.Form.Velocity.x > 0f);

		// Released, the joystick hides, and within 30 frames the axis's left takes over again.
		InLevel.Joystick(new Vector2(200f, 100f), new Vector2(240f, 100f), true);
		Assert.False(joystick.gameObject.activeSelf);
		Host.Frames(30);
		Assert.True(InLevel.Form.Velocity.x < 0f);
	}
}
