// J17 pause, J18 camera, J19 tutorial, J20 cutscenes.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests
{
	/// <summary>
	/// A missing name leaves GameObject.Find returning null, so GetComponent throws.
	/// </summary>
	static Animator Anim(string name) { return GameObject.Find(name).GetComponent<Animator>(); }

	/// <summary>
	/// Planet selection is registered so that scenes ending in a load of it have a target. One
	/// frame runs before the test acts.
	/// </summary>
	static void Scene(Action build)
	{
		Fresh.Game();
		Host.RegisterScene("PlanetSelection3D", () => Scenes.BuildPlanetSelection());
		Host.RegisterScene("Scene", build);
		Host.LoadScene("Scene");
		Host.Frame();
	}

	// The older design's jelly player, with its ground checks, in the air.
	static GameObject OldJelly()
	{
		// Three children, L, M and R, are passed as the left, middle and right ground-check start
		// points. The Player tag lets triggers recognise it.
		GameObject jelly = Scenes.Go("JellySprite", null, typeof(UnityJellySprite));
		jelly.tag = "Player";
		Scenes.Add<LiquidMovement>(jelly, "gndChkLeft_start", Scenes.Go("L", jelly.transform).transform,
			"gndChkMid_start", Scenes.Go("M", jelly.transform).transform, "gndChkRight_start", Scenes.Go("R", jelly.transform).transform);
		return jelly;
	}

	[Fact]
	public void PauseStopsTimeResumeHidesRestartCostsOneStaminaAndBackLoadsPlanetSelection()
	{
		InLevel.Load();
		GameObject pause = InLevel.Child("UICanvases/InGameCanvas", "PauseScreen");
		// Pausing freezes time, shows the pause screen and hides the left joystick control. Resume
		// undoes all three.
		Scenes.Tap("PauseButton");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pause.activeSelf);
		Assert.False(InLevel.Child("UICanvases/CanvasForJoystick", "LeftSideControl").activeSelf);
		Scenes.Tap("ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.activeSelf);

		// Restarting from the pause screen reloads Level1 (logged twice), leaves stamina at 5 and
		// sets time back to 1.
		Scenes.Tap("PauseButton");
		Scenes.Tap("RestartButton");
		Host.Frame();
		Assert.Equal(5, Stamina.Value);
		Assert.Equal(new[] { "Level1", "Level1" }, Host.SceneLog);
		Assert.Equal(1f, Time.timeScale);

		// One frame passes after the reload before pausing again. Leaving for planet selection
		// must also restore timeScale 1.
		Host.Frame();
		Scenes.Tap("PauseButton");
		Scenes.Tap("PlanetSelectionButton");
		Host.Frame();
		Assert.Equal("PlanetSelection3D", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// With no stamina, a normal level only opens the popup. The tutorial Level0 and premium mode
	/// restart anyway. Stamina never changes in any row.
	/// </summary>
	[Theory]
	[InlineData("Level1", false, 0, false)]
	[InlineData("Level0", false, 0, true)]
	[InlineData("Level1", true, 0, true)]
	public void RestartWithoutStaminaOpensThePopupButIsFreeInTheTutorialAndPremium(string scene, bool premium, int stamina, bool restarted)
	{
		InLevel.Load(scene, scene == "Level0" ? 0 : 1);
		StoreGoods.Stamina.ResetBalance(stamina);
		StoreGoods.StaminaTime.ResetBalance(1);
		if (premium)
			Stamina.IsPremiumMode = true;
		int before = Stamina.Value;
		Scenes.Tap("PauseButton");
		Scenes.Tap("RestartButton");
		Host.Frame();

		// A log of two scenes means the restart reloaded the level; one means only the first load
		// happened.
		Assert.Equal(restarted ? 2 : 1, Host.SceneLog.Count);
		Assert.Equal(!restarted, InLevel.Child("UICanvases/LevelFailed", "OutOfStaminaPopup").activeSelf);
		Assert.Equal(before, Stamina.Value);
	}

	[Fact]
	public void CameraFollowsTheCurrentFormWithinTheLevelLimits()
	{
		// Limits clamp x to -5..10 and y to -5..5.
		InLevel.Load(extra: level => Scenes.Set(level.Camera.GetComponent<PlayerCamera>(), "leftLimit", -5f, "rightLimit", 10f, "topLimit", 5f, "bottomLimit", -5f));
		// After 3 s the camera has settled on the form near (0, 0.5), at fixed depth -7.
		Host.RunSeconds(3f);
		Assert.Equal(0f, Camera.main.transform.position.x, 1);
		Assert.Equal(0.5f, Camera.main.transform.position.y, 1);
		Assert.Equal(-7f, Camera.main.transform.position.z);

		// After the swipe the form is moved to x 50. The camera stops at the right limit 10
		// exactly but follows y to 3.
		InLevel.Swipe(new Vector2(0f, 50f));
		InLevel.Form.Position = new Vector3(50f, 3f, 0f);
		Host.RunSeconds(3f);
		Assert.Equal(10f, Camera.main.transform.position.x);
		Assert.Equal(3f, Camera.main.transform.position.y, 1);
	}

	[Fact]
	public void PauseShortStopsTimeForATenthOfARealSecondThenRestoresSlowMotion()
	{
		InLevel.Load();
		// Holding the swipe sets slow motion, timeScale 0.5. PauseShort zeroes it: still paused at
		// 0.08 s, back to 0.5 by 0.13 s.
		InLevel.Swipe(Vector2.zero, hold: true);
		PlayerCamera.Instance.PauseShort();
		Host.RunSeconds(0.08f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PlayerCamera.Instance.IsShortPaused);
		Host.RunSeconds(0.05f);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(PlayerCamera.Instance.IsShortPaused);
	}

	[Fact]
	public void NewCameraReplacesTheOldAsInstanceAndHitsStillPauseShort()
	{
		LevelScene level = InLevel.Load();
		// One frame after a second PlayerCamera appears, the old camera loses its component and
		// the new one becomes Instance.
		PlayerCamera newer = Scenes.Go("Cutscene Camera", null, typeof(Camera), typeof(Animator), typeof(PlayerCamera)).GetComponent<PlayerCamera>();
		Host.Frame();
		Assert.False(level.Camera.GetComponent<PlayerCamera>());
		Assert.Same(newer, PlayerCamera.Instance);

		// After the swipe, the enemy's hit takes the player from 5 to 4 health. The short pause
		// lands on the new Instance.
		InLevel.Swipe(new Vector2(0f, 50f));
		InLevel.Hit(InLevel.Enemy(1f));
		Assert.Equal(4, PlayerControl.instance.PlayerDamageReg.Health);
		Assert.True(newer.IsShortPaused);
	}

	/// <summary>
	/// This builds the tutorial's thumb, text and splitter animators under InGameCanvas.
	/// startingTutorial picks where the sequence begins.
	/// </summary>
	static void Tutorial(TutorialManager.Tutorials start)
	{
		Transform canvas = GameObject.Find("UICanvases/InGameCanvas").transform;
		Animator ui(string name) { return Scenes.Ui(name, canvas, typeof(Animator)).GetComponent<Animator>(); }
		Animator thumb = ui("RightThumb");
		Scenes.Add<TutorialManager>(Scenes.Go("TutorialManager"), "rightThumb", thumb.gameObject, "rightThumbAnim", thumb, "leftThumbAnim", ui("LeftThumb"),
			"leftTextAnim", ui("LeftText"), "screenSplitterAnim", ui("Splitter"), "rightTextAnim", ui("RightText"),
			"rightText", Scenes.Ui("RightTextLabel", canvas, typeof(Text)).GetComponent<Text>(), "startingTutorial", start);
		// The loop runs for i = 1 to 4 inclusive, giving trigger objects Step1 to Step4.
		for (int i = 1; i <= 4; i++)
			Scenes.Go("Step" + i, null, typeof(BoxCollider2D), typeof(TutorialNextStep));
	}

	[Fact]
	public void EachTutorialTriggerMovesTheTutorialOnOnce()
	{
		// The Move tutorial hides the StatesButton. Touching Step1 shows the left thumb.
		InLevel.Load("Level0", 0, level => Tutorial(TutorialManager.Tutorials.Move));
		Assert.Null(GameObject.Find("UICanvases/InGameCanvas/StatesButton"));
		GameObject step1 = GameObject.Find("Step1");
		Scenes.PlayerTouches(step1);
		Assert.True(Anim("LeftThumb").GetBool("IsVisible"));
		// A second touch of Step1 must not advance: the left thumb stays visible. Step2 hides it,
		// and Step3 starts the right thumb's single-tap hint.
		Scenes.PlayerTouches(step1);
		Assert.True(Anim("LeftThumb").GetBool("IsVisible"));
		Scenes.PlayerTouches("Step2");
		Assert.False(Anim("LeftThumb").GetBool("IsVisible"));
		Scenes.PlayerTouches("Step3");
		Assert.True(Anim("RightThumb").GetBool("IsSingleTapping"));
	}

	[Fact]
	public void SwitchingToIceThenToCloudMovesTheStateStepsOnWhileTheyShow()
	{
		// In the StateToIce tutorial the StatesButton appears only after Step1, together with the
		// down-swipe hint.
		InLevel.Load("Level0", 0, level => Tutorial(TutorialManager.Tutorials.StateToIce));
		Assert.Null(GameObject.Find("UICanvases/InGameCanvas/StatesButton"));
		Scenes.PlayerTouches("Step1");
		Assert.NotNull(GameObject.Find("UICanvases/InGameCanvas/StatesButton"));
		Assert.True(Anim("RightThumb").GetBool("IsDownSwiping"));
		// An up swipe leaves the down-swipe hint on; only the down swipe clears it.
		InLevel.Swipe(new Vector2(0f, 50f));
		Assert.True(Anim("RightThumb").GetBool("IsDownSwiping"));
		InLevel.Swipe(new Vector2(0f, -50f));
		Assert.False(Anim("RightThumb").GetBool("IsDownSwiping"));

		// Steps 2 to 4 lead to the up-swipe hint, which the next up swipe clears.
		Scenes.PlayerTouches("Step2");
		Scenes.PlayerTouches("Step3");
		Scenes.PlayerTouches("Step4");
		Assert.True(Anim("RightThumb").GetBool("IsUpSwiping"));
		InLevel.Swipe(new Vector2(0f, 50f));
		Assert.False(Anim("RightThumb").GetBool("IsUpSwiping"));
	}

	[Fact]
	public void CheckListOpensItsColliderWhenMoveJumpGrabAndStateAreDone()
	{
		GameObject form = null, done = null;
		BoxCollider2D exit = null;
		Scene(() => {
			OldJelly();
			form = Scenes.Go("IceForm");
			exit = Scenes.Go("Exit", null, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			exit.enabled = false;
			GameObject check(string name) { GameObject go = Scenes.Go(name); go.SetActive(false); return go; }
			done = check("Done");
			Scenes.Add<CheckList>(Scenes.Go("CheckList"), "checkMove", check("Move"), "checkJump", check("Jump"), "checkGrab", check("Grab"),
				"checkState", check("State"), "checksDone", done, "player", form, "targetCollider", exit.gameObject);
		});
		// One frame of horizontal input counts as moving, then jump and grab are pressed. The exit
		// stays closed because the state check is still open.
		Host.Input.SetAxis("Horizontal", 1f);
		Host.Frame();
		InLevel.Press("Jump");
		InLevel.Press("Grab");
		Assert.False(exit.enabled);

		// The form is replaced, as a state change does in the older design.
		UnityEngine.Object.Destroy(form);
		// Two frames after the form object is destroyed, the exit collider is on, Done shows, and
		// the CheckList has removed itself.
		Host.Frames(2);
		Assert.True(exit.enabled);
		Assert.True(done.activeSelf);
		Assert.Null(UnityEngine.Object.FindObjectOfType<CheckList>());
	}

	/// <summary>
	/// zoomOffsetX shifts where the zoom ends. The camera starts at z -10, the Blob at (10, 2), and
	/// the five actions run in array order.
	/// </summary>
	static void Cutscene(float zoomOffsetX)
	{
		Scene(() => {
			GameObject cam = Scenes.Go("Main Camera", null, typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			GameObject blob = Scenes.Go("Blob");
			blob.transform.position = new Vector3(10f, 2f, 0f);
			// The door's animator starts disabled so the StartAnimation step can be seen enabling
			// it.
			Scenes.Go("Door", null, typeof(Animator)).GetComponent<Animator>().enabled = false;
			GameObject go = Scenes.Go("Cutscene");
			CutscenesManager manager = go.AddComponent<CutscenesManager>();
			manager.nextButton = Scenes.Btn("NextButton", Scenes.Ui("Canvas", null).transform, manager.NextAction);
			// The local helper adds a CutsceneAction, with "action" and its value placed in front
			// of the caller's field/value pairs.
			CutsceneAction act(CutsceneAction.Actions action, params object[] fields) { return Scenes.Add<CutsceneAction>(go, ["action", action, .. fields]); }
			manager.ActionExecutionOrder = new[] {
				act(CutsceneAction.Actions.Zoom, "zoomTarget", blob, "zoomOffset", new Vector3(zoomOffsetX, 0f, -5f), "zoomSpeed", 2f),
				act(CutsceneAction.Actions.Move, "moveTarget", blob, "moveDestination", new Vector3(5f, 2f, 0f), "moveSpeed", 3f),
				act(CutsceneAction.Actions.Fade, "fadeTime", 0.5f, "fadeDestination", new Vector3(20f, 0f, -10f)),
				act(CutsceneAction.Actions.StartAnimation, "animation", GameObject.Find("Door").GetComponent<Animator>()),
				act(CutsceneAction.Actions.NextScene, "nextScene", "PlanetSelection3D") };
		});
	}

	[Fact]
	public void CutsceneRunsZoomMoveFadeAnimationAndNextSceneInOrder()
	{
		Cutscene(0f);
		Button next = GameObject.Find("NextButton").GetComponent<Button>();
		Transform cam = Camera.main.transform;
		// The button stays disabled during the zoom and comes back when it ends. With offset 0 the
		// camera x lands on the Blob's 10.
		Scenes.Tap("NextButton");
		Assert.False(next.interactable);
		Host.RunSeconds(3f);
		Assert.True(next.interactable);
		Assert.Equal(10f, cam.position.x, 0);

		// The move covers 5 units at speed 3 in about 1.67 s, well within 3 s.
		Scenes.Tap("NextButton");
		Host.RunSeconds(3f);
		Assert.Equal(5f, GameObject.Find("Blob").transform.position.x, 1);

		// The 0.5 s fade has not reached x 20 at 0.4 s. By 0.6 s the camera sits exactly at (20,
		// 0, -10).
		Scenes.Tap("NextButton");
		Host.RunSeconds(0.4f);
		Assert.NotEqual(20f, cam.position.x);
		Host.RunSeconds(0.2f);
		Assert.Equal(new Vector3(20f, 0f, -10f), cam.position);

		Scenes.Tap("NextButton");
		Host.Frame();
		Assert.True(GameObject.Find("Door").GetComponent<Animator>().enabled);

		// The scene is still "Scene" at 0.9 s and planet selection by 1.1 s, so loading waits
		// about a second.
		Scenes.Tap("NextButton");
		Host.RunSeconds(0.9f);
		Assert.Equal("Scene", Application.loadedLevelName);
		Host.RunSeconds(0.2f);
		Assert.Equal("PlanetSelection3D", Application.loadedLevelName);
	}

	[Fact]
	public void ZoomWithAnOffsetEndsAtTheOffsetAndFreesTheNextButton()
	{
		// An x offset of 3 ends the zoom at 10 + 3 = 13, and the button is freed afterwards.
		Cutscene(3f);
		Scenes.Tap("NextButton");
		Host.RunSeconds(4f);
		Assert.True(GameObject.Find("NextButton").GetComponent<Button>().interactable);
		Assert.Equal(13f, Camera.main.transform.position.x, 0);
	}

	[Fact]
	public void MoveStraightUpReachesItsDestination()
	{
		Cutscene(0f);
		CutsceneAction move = GameObject.Find("Cutscene").GetComponent<CutscenesManager>().ActionExecutionOrder[1];
		// The destination (10, 6) sits straight above the Blob's (10, 2). EnableAction starts the
		// move without the button, and 4 units at speed 3 take about 1.33 s.
		move.moveDestination = new Vector3(10f, 6f, 0f);
		move.EnableAction();
		Host.RunSeconds(3f);
		Assert.Equal(6f, GameObject.Find("Blob").transform.position.y, 1);
	}

	[Fact]
	public void CutsceneExitLoadsPlanetSelectionAfterItsLength()
	{
		// The exit loads planet selection between 10.9 and 11.2 s.
		Scene(() => Scenes.Go("CutsceneExit").AddComponent<CutsceneExit>());
		Host.RunSeconds(10.9f);
		Assert.Equal("Scene", Application.loadedLevelName);
		Host.RunSeconds(0.3f);
		Assert.Equal("PlanetSelection3D", Application.loadedLevelName);
	}

	[Fact]
	public void StoryCutsceneFadesInItsPicturesAndSkipStartsTheAutopilot()
	{
		GameObject jelly = null, story = null;
		Scene(() => {
			Scenes.Go("Controls", null, typeof(TouchController));
			Scenes.Go("Main Camera", null, typeof(Camera), typeof(CameraFollow)).tag = "MainCamera";
			jelly = OldJelly();
			GameObject autopilot = Scenes.Go("AutopilotTrigger", null, typeof(BoxCollider2D));
			autopilot.GetComponent<BoxCollider2D>().enabled = false;
			GameObject destination = Scenes.Go("Destination");
			destination.transform.position = new Vector3(5f, 0f, 0f);
			Scenes.Add<Autopilot>(autopilot, "destinationPoint", destination.transform);
			story = Scenes.Go("Story", null, typeof(BoxCollider2D));
			story.AddComponent<TouchController>().touchZones = new[] { new TouchZone { name = "SKIP", buttonName = "Skip" } };
			Scenes.Add<StoryCutscene>(story, "useAutopilot", true, "guiTextures",
				new[] { Scenes.Go("Picture1", null, typeof(GUITexture)).GetComponent<GUITexture>(), Scenes.Go("Picture2", null, typeof(GUITexture)).GetComponent<GUITexture>() });
		});
		JellySprite body = jelly.GetComponent<JellySprite>();
		CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
		// Entry by the jelly's central collider turns off camera follow and the controls. After
		// 0.5 s the first picture is fully shown and the second still hidden.
		story.SendMessage("OnTriggerEnter2D", body.CentralPoint.Collider2D);
		Assert.False(follow.enabled);
		Assert.False(CFInput.ctrl.enabled);
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, GameObject.Find("Picture1").GetComponent<GUITexture>().color.a);
		Assert.Equal(0f, GameObject.Find("Picture2").GetComponent<GUITexture>().color.a);

		// Two frames after Skip, the story object is destroyed and reads as false. Follow is back
		// on and the autopilot pushes the body right, with the controls still off.
		story.GetComponent<TouchController>().GetZone("SKIP").Press();
		Host.Frames(2);
		Assert.False(story);
		Assert.True(follow.enabled);
		Assert.True(body.CentralPoint.Body2D.velocity.x > 0f);
		Assert.False(CFInput.ctrl.enabled);

		// At x 6, past the destination at 5, the controls return and the Autopilot removes itself.
		body.SetPosition(new Vector3(6f, 0f, 0f));
		Host.Frame();
		Assert.True(CFInput.ctrl.enabled);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Autopilot>());
	}

	[Fact]
	public void TriggerDialogFadesItsDialogInAndOutForTheFriend()
	{
		// Only the FriendlyBlob-tagged collider drives the dialog, whose alpha starts at 0.
		GameObject zone = null, friend = null;
		Scene(() => {
			zone = Scenes.Go("DialogZone", null, typeof(BoxCollider2D));
			Scenes.Add<TriggerDialog>(zone, "Dialog", Scenes.Go("Dialog1", null, typeof(SpriteRenderer), typeof(DialogMover)));
			friend = Scenes.Go("Friend", null, typeof(CircleCollider2D));
			friend.tag = "FriendlyBlob";
		});
		Renderer dialog = GameObject.Find("Dialog1").GetComponent<Renderer>();
		Assert.Equal(0f, dialog.material.color.a);
		// The dialog fades to alpha 1 within 0.6 s of entry and back to 0 within 0.6 s of exit.
		zone.SendMessage("OnTriggerEnter2D", friend.GetComponent<Collider2D>());
		Host.RunSeconds(0.6f);
		Assert.Equal(1f, dialog.material.color.a);
		zone.SendMessage("OnTriggerExit2D", friend.GetComponent<Collider2D>());
		Host.RunSeconds(0.6f);
		Assert.Equal(0f, dialog.material.color.a);
	}
}
