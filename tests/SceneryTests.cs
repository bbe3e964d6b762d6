// Scenery motion (J29): each decoration moves as its rules give, frame by frame.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds small scenes of decoration components and checks what each one does after a number of
/// frames. Scenes.Add sets serialized fields by name, and Host.Frame, Frames or RunSeconds advance
/// the engine before positions, colours, texture offsets or angles are read. The numbers assume
/// frames of 1/60 s, as in 4/60 for four frames. Each test starts with Fresh.Game, so the clock and
/// the object set begin empty. At places root objects, and Turned reads a camera's z rotation as a
/// signed angle.
/// </summary>
public class SceneryTests
{
	static GameObject At(string name, Vector3 position, params System.Type[] components)
	{
		GameObject go = Scenes.Go(name, null, components);
		// The position is set right after creation and before any frame runs, so components see it
		// from their first update.
		go.transform.position = position;
		return go;
	}

	[Fact]
	public void MenuCloudDriftsRightAndWrapsToTheLeftEdge()
	{
		Fresh.Game();
		RectTransform area = Scenes.Ui("CloudArea", null).GetComponent<RectTransform>();
		area.anchorMin = Vector2.zero;
		area.anchorMax = Vector2.one;
		area.sizeDelta = Vector2.zero;
		GameObject cloud = Scenes.Ui("Cloud", area);
		RectTransform rect = cloud.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(100f, 50f);
		Scenes.Add<MainMenuCloud>(cloud, "cloudArea", area);
		Host.Frame();
		// After one frame of 1/60 s, this range accepts any drift speed between 50 and 150 units
		// per second to the right.
		Assert.InRange(rect.anchoredPosition.x, 50f / 60f, 150f / 60f);
		// Moving the cloud 100 units past the area's right edge makes it wrap: x comes back to 0
		// and y is placed anywhere from the area's bottom up to -50.
		rect.anchoredPosition = new Vector2(area.rect.width + 100f, -60f);
		Host.Frame();
		Assert.Equal(0f, rect.anchoredPosition.x);
		Assert.InRange(rect.anchoredPosition.y, -area.rect.height, -50f);
	}

	[Fact]
	public void TitleSettlesFadedInAndRemovesItsMover()
	{
		Fresh.Game();
		GameObject title = At("Title", new Vector3(0f, 5f, 0f), typeof(SpriteRenderer));
		MainMenuTitleMover mover = Scenes.Add<MainMenuTitleMover>(Scenes.Go("TitleMover"), "title", title, "targetY", 2f);
		// The title starts at y 5 with target 2, so after 0.3 s it must be strictly between them,
		// and after 10 more seconds it has settled.
		Host.RunSeconds(0.3f);
		Assert.InRange(title.transform.position.y, 2.01f, 4.99f);
		Host.RunSeconds(10f);
		Assert.Equal(2f, title.transform.position.y, 3);
		Assert.Equal(1f, title.GetComponent<Renderer>().material.color.a, 3);
		// A destroyed UnityEngine.Object compares equal to null, so this shows the mover was
		// destroyed while the title object remains.
		Assert.True(mover == null);
		Assert.False(title == null);
	}

	[Fact]
	public void CloudOrbitsItsCenterAndFollowsIt()
	{
		Fresh.Game();
		GameObject center = At("Planet", Vector3.zero);
		GameObject cloud = At("Cloud", new Vector3(2f, 0f, 0f));
		Scenes.Add<CloudOrbiter>(cloud, "Center", center.transform, "rotateSpeed", 90f);
		// At 90 degrees per second, one second carries the cloud from (2, 0) a quarter turn around
		// the origin to (0, 2).
		Host.RunSeconds(1f);
		Assert.Equal(0f, cloud.transform.position.x, 2);
		Assert.Equal(2f, cloud.transform.position.y, 2);
		// No frame runs between moving the centre and the check, so the cloud's x reaching 5
		// cannot come from an Update.
		center.transform.position = new Vector3(5f, 0f, 0f);
		Assert.Equal(5f, cloud.transform.position.x, 1);
	}

	[Fact]
	public void FogSwaysOutAndBackAndStopsWithTime()
	{
		Fresh.Game();
		GameObject fog = At("Fog", Vector3.zero, typeof(MovingFog));
		// At π seconds the fog is out past x 0.1, and after 4π seconds in all it is back at 0.
		Host.RunSeconds(Mathf.PI);
		float far = fog.transform.position.x;
		Assert.True(far > 0.1f);
		Host.RunSeconds(3f * Mathf.PI);
		Assert.Equal(0f, fog.transform.position.x, 2);
		// With timeScale at 0 a further second leaves the position unchanged, so the sway is
		// driven by scaled time.
		Time.timeScale = 0f;
		Vector3 still = fog.transform.position;
		Host.RunSeconds(1f);
		Assert.Equal(still, fog.transform.position);
	}

	// Each swipe or the sandbox start turns about one level's share of the circle (here a quarter).
	[Theory]
	[InlineData(-400f, 0f, 1, -1)]
	[InlineData(400f, 0f, 1, 1)]
	[InlineData(0f, 400f, 1, 0)]
	[InlineData(0f, 0f, 2, -1)]
	public void CamRotatorStepsToTheNextPlanetOnASideSwipe(float dx, float dy, int maxLevel, int turn)
	{
		Fresh.Game();
		PlayerPrefs.SetInt("MaxLevel", maxLevel);
		GameObject center = At("Center", new Vector3(0f, 5f, 0f));
		GameObject cam = At("Camera", Vector3.zero);
		// With 4 levels, one step is 90 degrees. A swipe of -400 in x gives -90, +400 gives +90, a
		// vertical swipe gives no turn, and a MaxLevel of 2 with no swipe gives -90.
		Scenes.Add<CamRotator>(cam, "centerPoint", center.transform, "numLevels", 4);
		// The button is pressed at (500, 300) for one frame, then released at the swiped position.
		Host.Input.SetMouse(new Vector3(500f, 300f, 0f), 0, true);
		Host.Frame();
		Host.Input.SetMouse(new Vector3(500f + dx, 300f + dy, 0f), 0, false);
		Host.RunSeconds(3f);
		float turned = Turned(cam.transform);
		Assert.InRange(turned, turn * 90f - 5f, turn * 90f + 5f);
		// The camera stays 5 units from the centre at (0, 5), so it orbits the centre rather than
		// spinning in place.
		Assert.Equal(5f, Vector3.Distance(center.transform.position, cam.transform.position), 3);
		Host.RunSeconds(1f);
		// One more second changes nothing, which shows the turn has come to rest.
		Assert.Equal(turned, Turned(cam.transform));
	}

	// After the sandbox step with its fixed 5 degree extra, a swipe turns by the treshold extra.
	[Fact]
	public void CamRotatorSwipesByTheTresholdAfterTheSandboxStep()
	{
		Fresh.Game();
		PlayerPrefs.SetInt("MaxLevel", 2);
		GameObject cam = At("Camera", Vector3.zero);
		Scenes.Add<CamRotator>(cam, "centerPoint", At("Center", Vector3.up).transform, "numLevels", 4, "treshold", 45f);
		Host.RunSeconds(3f);
		float sandbox = Turned(cam.transform);
		Host.Input.SetMouse(Vector3.zero, 0, true);
		Host.Frame();
		Host.Input.SetMouse(Vector3.right, 0, false);
		Host.RunSeconds(3f);
		// The 90-degree step plus the 45-degree treshold gives 135, and the range allows 10
		// degrees either way.
		Assert.InRange(Turned(cam.transform) - sandbox, 125f, 145f);
	}

	static float Turned(Transform t)
	{
		float z = t.eulerAngles.z;
		// eulerAngles.z is between 0 and 360, so an angle of 270 comes back as -90 and a step of
		// -1 reads as -90.
		return z > 180f ? z - 360f : z;
	}

	[Fact]
	public void TexturesScrollAndWrap()
	{
		Fresh.Game();
		GameObject water = At("Water", Vector3.zero, typeof(Renderer), typeof(MeshFilter));
		Mesh shared = new Mesh { uv = new[] { Vector2.zero, Vector2.one } };
		water.GetComponent<MeshFilter>().sharedMesh = shared;
		Scenes.Add<AnimateTexture>(water, "sortingLayer", "Background", "orderInLayer", 3);
		GameObject sky = At("Sky", Vector3.zero, typeof(Renderer));
		Scenes.Add<TextureScroller>(sky, "speed", 0.3f);
		Host.Frames(4);
		// After 4 frames the instance mesh's second uv has y = 1 + 0.4 × 4/60 ≈ 1.0267, while the
		// next line shows the shared mesh still holds (1, 1).
		Assert.Equal(1f + 0.4f * 4f / 60f, water.GetComponent<MeshFilter>().mesh.uv[1].y, 4);
		Assert.Equal(Vector2.one, shared.uv[1]);
		Assert.Equal("Background", water.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(-0.2f, sky.GetComponent<Renderer>().material.mainTextureOffset.x, 4);
	}

	// The modes other than ONCE (OlderDesignTests): each brings the object back to its start.
	[Theory]
	[InlineData(EasingMovement.AnimType.PINGPONG, 2)]
	[InlineData(EasingMovement.AnimType.PUNCHANDRETURN, 2)]
	[InlineData(EasingMovement.AnimType.LOOP, 1)]
	public void EasingReturnsToItsStart(EasingMovement.AnimType type, int legs)
	{
		Fresh.Game();
		GameObject platform = At("Platform", new Vector3(1f, 2f, 0f));
		Scenes.Add<EasingMovement>(platform, "animationType", type, "moveDirection", EasingMovement.MoveDirection.RIGHT, "moveDistance", 3f, "movementDuration", 1f);
		Host.RunSeconds(0.95f);
		// Moving right 3 units from x 1 over one second, the platform is near its end at x 4 after
		// 0.95 s.
		Assert.InRange(platform.transform.position.x, 3.5f, 4.1f);
		// The total time becomes legs + 0.02 s: PINGPONG and PUNCHANDRETURN need two one-second
		// legs to get back to x 1, and LOOP needs one.
		Host.RunSeconds(legs - 0.95f + 0.02f);
		Assert.Equal(1f, platform.transform.position.x, 1);
	}

	[Fact]
	public void CombatTextRisesFadesAndGoes()
	{
		Fresh.Game();
		GameObject text = At("Damage", new Vector3(0f, 1f, 0f), typeof(SpriteRenderer));
		Scenes.Add<FloatingCombatText>(text, "yDistance", 1f);
		Host.RunSeconds(1f);
		// Starting at y 1 with a rise of 1, after one second the text is partway up and partly
		// faded, and by 2.5 s it has been destroyed.
		Assert.InRange(text.transform.position.y, 1.5f, 1.95f);
		Assert.InRange(text.GetComponent<Renderer>().material.color.a, 0.3f, 0.7f);
		Host.RunSeconds(1.5f);
		Assert.True(text == null);
	}

	[Fact]
	public void UIManagerPushesTheStatesPanelAsideAndTogglesIt()
	{
		Fresh.Game();
		GameObject panel = Scenes.Ui("StatesPanel", null, typeof(Animator));
		Animator fade = Scenes.Go("StateFade", null, typeof(Animator)).GetComponent<Animator>();
		UIManager ui = Scenes.Add<UIManager>(Scenes.Go("UIManager"), "statesPanel", panel.GetComponent<Animator>(), "stateFade", fade);
		Image image = Scenes.Ui("Fill", null, typeof(Image)).GetComponent<Image>();
		Scenes.Add<ImageAccessor>(image.gameObject, "image", image).SetImageFillOrigin(2);
		Host.Frame();
		// One frame after start, the states panel sits at anchored x 480.
		Assert.Equal(480f, panel.GetComponent<RectTransform>().anchoredPosition.x);
		ui.ToggleStateSelectionPanel();
		// Each toggle flips isHidden on the panel and sets isFaded on the fade to the opposite
		// value.
		Assert.True(panel.GetComponent<Animator>().GetBool("isHidden"));
		Assert.False(fade.GetBool("isFaded"));
		ui.ToggleStateSelectionPanel();
		Assert.False(panel.GetComponent<Animator>().GetBool("isHidden"));
		Assert.True(fade.GetBool("isFaded"));
		Assert.Equal(2, image.fillOrigin);
	}
}
