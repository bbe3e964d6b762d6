// J24: hazards and level objects. With no physics here, the test moves the bodies the engine would carry.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HazardTests
{
	[Fact]
	public void APistonPunchesAfterItsWaitAndPullsBackToPunchAgain()
	{
		// The limiter sits 3 units above the piston's start at y 0, and waitTime is 1 s.
		GameObject piston = null;
		Arena.Level(() => {
			piston = Arena.Obj("Piston", 40f, 0f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
			Scenes.Add<Piston>(piston, "pistonLimiter", Arena.Obj("Limiter", 40f, 3f).transform, "waitTime", 1f);
		});
		Rigidbody2D body = piston.GetComponent<Rigidbody2D>();
		// 1.1 s is just past the 1 s wait, so the punch has started and moves straight up.
		Host.RunSeconds(1.1f);
		Assert.True(body.velocity.y > 0f && body.velocity.x == 0f);

		// The test moves the piston onto the limiter's height, as the punch would. The piston then
		// turns kinematic and pulls back down at speed 1.
		piston.transform.position = new Vector3(40f, 3f, 0f);
		Host.RunSeconds(0.1f);
		Assert.True(body.isKinematic);
		Assert.Equal(new Vector2(0f, -1f), body.velocity);

		// y -0.05 lies just below the start height 0, so the piston counts as home and stops.
		// Another 1.2 s, past the 1 s wait, starts a new upward punch.
		piston.transform.position = new Vector3(40f, -0.05f, 0f);
		Host.RunSeconds(0.1f);
		Assert.Equal(Vector2.zero, body.velocity);
		Host.RunSeconds(1.2f);
		Assert.True(body.velocity.y > 0f);
	}

	// A dropping piston falls by gravity; at its limit it climbs back at returnSpeed, waits three
	// seconds and is let fall again with its damage area on.
	[Fact]
	public void ADroppingPistonClimbsBackWaitsAndDropsWithItsDamageAreaOn()
	{
		GameObject piston = null, damage = null;
		Arena.Level(() => {
			piston = Arena.Obj("Piston", 42f, 5f, typeof(Rigidbody2D), typeof(BoxCollider2D));
			Arena.Obj("PistonLimit", 42f, 2f).transform.SetParent(piston.transform);
			damage = Scenes.Go("DamageArea", piston.transform, typeof(BoxCollider2D));
			piston.AddComponent<PistonNew>().returnSpeed = 2f;
		});
		Rigidbody2D body = piston.GetComponent<Rigidbody2D>();
		// This moves the piston from y 5 down near its PistonLimit child at y 2, where it turns
		// kinematic for the climb back.
		piston.transform.position = new Vector3(42f, 2.5f, 0f);
		Host.RunSeconds(0.1f);
		Assert.True(body.isKinematic);
		// Climbing the 2.5 units back to y 5 at returnSpeed 2 takes 1.25 s. After 0.1 + 1.3 s it
		// rests at 5 with the damage area still off.
		Host.RunSeconds(1.3f);
		Assert.Equal(5f, piston.transform.position.y);
		Assert.False(damage.activeSelf);

		// The three-second wait counts from reaching the top at about 1.35 s. At 4.2 s the piston
		// is still held; by 4.5 s it is released and the damage area is on.
		Host.RunSeconds(2.8f);
		Assert.True(body.isKinematic);
		Host.RunSeconds(0.3f);
		Assert.False(body.isKinematic);
		Assert.True(damage.activeSelf);
	}

	[Fact]
	public void AMovingPlatformSwingsAndCarriesThePlayerWhileOnIt()
	{
		// The "Top" child holds both the trigger collider and the carrying component, so enter and
		// exit messages go to that object.
		GameObject platform = null, trigger = null;
		Arena.Level(() => {
			platform = Arena.Obj("Platform", 5f, 1f, typeof(Rigidbody2D));
			Scenes.Add<MovingPlatform>(platform, "moveDirection", MovingPlatform.MoveDirection.UP, "movementDuration", 2f);
			trigger = Scenes.Go("Top", platform.transform, typeof(BoxCollider2D), typeof(MovingPlatformTriggerCollider));
		});
		Rigidbody2D body = platform.GetComponent<Rigidbody2D>();
		// Moving UP over movementDuration 2 s, halfway through its upward speed is close to 1.
		Host.RunSeconds(1f);
		Assert.InRange(body.velocity.y, 0.95f, 1f);
		// After a further 1.1 s, past the 2 s duration, the velocity has turned downward.
		platform.transform.position = new Vector3(5f, 1.5f, 0f);
		Host.RunSeconds(1.1f);
		Assert.True(body.velocity.y < 0f);

		// The player's original parent is kept so the test can check that exit restores it.
		// Entering reparents the player under the trigger.
		Collider2D point = Arena.Player;
		Transform water = point.transform.parent;
		Arena.Trigger(trigger, point);
		Assert.Same(trigger.transform, point.transform.parent);
		trigger.SendMessage("OnTriggerExit2D", point);
		Assert.Same(water, point.transform.parent);
	}

	// The older design's ice form ("Ice(Clone)" once the jelly turns into it).
	[Fact]
	public void ATrampolineBouncesTheIceOnceUntilItsImmunityEnds()
	{
		GameObject trampoline = null;
		Fresh.Game();
		Older.Load(() => trampoline = Scenes.Add<Trampoline>(Arena.Obj("Trampoline", 3f, 0f, typeof(BoxCollider2D)),
			"xForce", 10f, "yForce", 500f, "immunityTime", 1f).gameObject);
		Older.Player.GetComponent<PlayerTransform>().TransformToIce();
		Collider2D body = Older.Follow.target.GetComponent<Collider2D>();
		Rigidbody2D ice = body.attachedRigidbody;
		// Two enters in a row must give one bounce: from (2, -3), with xForce 10 and yForce 500,
		// the result is (0.2, 10).
		ice.velocity = new Vector2(2f, -3f);
		Arena.Trigger(trampoline, body);
		Arena.Trigger(trampoline, body);
		Assert.Equal(0.2f, ice.velocity.x, 3);
		Assert.Equal(10f, ice.velocity.y, 3);

		// 1.1 s is past immunityTime 1 s, so a new enter bounces again, to y 10 from rest.
		Host.RunSeconds(1.1f);
		ice.velocity = Vector2.zero;
		Arena.Trigger(trampoline, body);
		Assert.Equal(10f, ice.velocity.y, 3);
	}

	[Fact]
	public void WindPushesTheCurrentFormWhileItStaysInside()
	{
		GameObject wind = null;
		Arena.Level(() => {
			wind = Arena.Obj("Wind", 0f, 1f, typeof(BoxCollider2D));
			Scenes.Go("Leaves", wind.transform, typeof(ParticleAnimator));
			Scenes.Add<WindArea>(wind, "windSound", new[] { Arena.Clip, Arena.Clip }, "forceX", 5f);
		});
		Rigidbody2D body = Arena.Player.attachedRigidbody;
		// One stay message with forceX 5 gives the player's body a positive x velocity.
		wind.SendMessage("OnTriggerStay2D", Arena.Player);
		Assert.True(body.velocity.x > 0f);
	}

	[Fact]
	public void WaterHealsOnceSlowsTheFormFloatsItAndRestoresItOnExit()
	{
		GameObject pool = null;
		Arena.Level(() => {
			pool = Arena.Obj("Pool", 3f, 0f, typeof(BoxCollider2D));
			pool.tag = "Water";
			Scenes.Add<Water>(pool, "fillHealthSound", Arena.Clip);
		});
		Arena.Form(PlayerControl.State.Ice, 3f, 0.5f);
		Rigidbody2D ice = Arena.Player.attachedRigidbody;
		// The drag from before the water is saved so the exit can be checked to restore it.
		float drag = ice.drag;
		// One point of damage first leaves room to heal. Entering brings health to 5 and sets drag
		// to 3, and staying pushes the form upward.
		Arena.Damage.TakeDamage(Vector2.up, false, 1, true);
		Arena.Trigger(pool, Arena.Player);
		Assert.Equal(5, Arena.Damage.Health);
		Assert.Equal(3f, ice.drag);
		pool.SendMessage("OnTriggerStay2D", Arena.Player);
		Assert.True(ice.velocity.y > 0f);

		// On exit the downward-free velocity (1, 5) has its y cut to 3, while x stays 1.
		ice.velocity = new Vector2(1f, 5f);
		pool.SendMessage("OnTriggerExit2D", Arena.Player);
		Assert.Equal(drag, ice.drag);
		Assert.Equal(new Vector2(1f, 3f), ice.velocity);
		// A second entry 1.8 s later does not heal, so the new hit leaves health at 4.
		Host.RunSeconds(1.8f);
		Arena.Damage.TakeDamage(Vector2.up, false, 1, true);
		Arena.Trigger(pool, Arena.Player);
		Assert.Equal(4, Arena.Damage.Health);
	}

	[Fact]
	public void ATransformingBlockIsSolidOnlyForItsFormsAndLocksSwitching()
	{
		GameObject block = null;
		// collideStates holds the single value 1. The block starts as a trigger for the default
		// form.
		Arena.Level(() => block = Scenes.Add<BlockTransforming>(Arena.Obj("Block", 3f, 0.5f, typeof(BoxCollider2D)), "collideStates", new[] { 1 }).gameObject);
		Button states = GameObject.Find("StatesButton").GetComponent<Button>();
		// While the player is inside, the StatesButton is locked, and exit unlocks it. In the Ice
		// form the collider stops being a trigger.
		Assert.True(block.GetComponent<Collider2D>().isTrigger);
		Arena.Trigger(block, Arena.Player);
		Assert.False(states.interactable);
		block.SendMessage("OnTriggerExit2D", Arena.Player);
		Assert.True(states.interactable);
		Arena.Form(PlayerControl.State.Ice, 0f, 0.5f);
		Assert.False(block.GetComponent<Collider2D>().isTrigger);
	}

	// Issue 8, item 11: the looping pipe reads as spraying in its second cycle too.
	[Fact]
	public void PoisonPipesFoamThenSprayOrShootAndRepeatTheirCycle()
	{
		// The looping pipe uses 1 s for both stream and break. The second pipe fires a bullet once
		// instead of spraying.
		PoisonPipe pipe = null, gun = null;
		Arena.Level(() => {
			pipe = Arena.Pipe(3f, true);
			pipe.streamDuration = pipe.breakDuration = 1f;
			gun = Arena.Pipe(-3f, false, Arena.Bullet());
		});
		gun.SprayOnce();
		ParticleSystem foam = pipe.foam.GetComponent<ParticleSystem>(), poison = pipe.water.GetComponent<ParticleSystem>();
		Collider2D stream = pipe.water.GetComponent<Collider2D>();
		// At 1 s the loop is in its foam phase: foam plays, the poison does not, and the stream's
		// collider is off.
		Host.RunSeconds(1f);
		Assert.True(pipe.IsSpraying && foam.isPlaying && !poison.isPlaying && !stream.enabled);
		// By 2.6 s the poison stream plays with its collider on. The gun's single bullet exists
		// and is not reflectable.
		Host.RunSeconds(1.6f);
		Assert.True(poison.isPlaying && stream.enabled);
		Assert.False(Assert.Single(Object.FindObjectsOfType<PoisonBullet>()).IsReflectable);
		// At 4.1 s every effect and the collider are off. At 5.6 s the second cycle is foaming
		// again.
		Host.RunSeconds(1.5f);
		Assert.False(foam.isPlaying || poison.isPlaying || stream.enabled);
		Host.RunSeconds(1.5f);
		Assert.True(pipe.IsSpraying && foam.isPlaying);
	}

	[Fact]
	public void FireballsFallForTheSpawnersDurationThenAllAreGone()
	{
		Arena.Level(() => Scenes.Add<FireballSpawner>(Arena.Obj("Fireballs", 0f, 0f), "particleEffect", Arena.Prefab("Flames"), "totalDuration", 3f));
		// At 2.9 s, just inside totalDuration 3, the newest ball sits between y 0 and 5 above the
		// camera. One frame later it is lower.
		Host.RunSeconds(2.9f);
		FireballMover ball = Object.FindObjectsOfType<FireballMover>().Last();
		float y = ball.transform.position.y;
		Assert.InRange(y, 0f, Camera.main.transform.position.y + 5f);
		Host.Frame();
		Assert.True(ball.transform.position.y < y);

		// After 10.4 s in all, both the spawner object and every ball are gone.
		Host.RunSeconds(7.5f);
		Assert.Null(GameObject.Find("Fireballs"));
		Assert.Empty(Object.FindObjectsOfType<FireballMover>());
	}

	[Fact]
	public void ASawTurns()
	{
		Fresh.Game();
		GameObject saw = Scenes.Go("Saw", null, typeof(CSaw));
		// 1.8 s of turning puts z near 90 degrees, about 50 degrees per second.
		Host.RunSeconds(1.8f);
		Assert.InRange(saw.transform.eulerAngles.z, 89f, 91f);
	}

	[Fact]
	public void FaunaAndTreasurePlayTheirEffectsOnceAndDisappear()
	{
		GameObject fauna = null, treasure = null;
		Arena.Level(() => {
			GameObject sparkles = Arena.Prefab("Sparkles");
			fauna = Arena.Obj("Fauna", 3f, 0.5f, typeof(BoxCollider2D), typeof(Animator));
			Scenes.Add<Fauna>(fauna, "pickUpParticles", sparkles);
			treasure = Scenes.Add<Treasure>(Arena.Obj("Treasure", 6f, 0.5f, typeof(BoxCollider2D)), "pickUpParticles", sparkles).gameObject;
		});
		Animator animator = fauna.GetComponent<Animator>();
		// Touching the fauna twice and the treasure once must spawn only two sparkle clones, one
		// each.
		Arena.Trigger(fauna, Arena.Player);
		Arena.Trigger(fauna, Arena.Player);
		Arena.Trigger(treasure, Arena.Player);
		// After one frame the treasure is destroyed; UnityEngine.Object's == reports destroyed
		// objects as null. The fauna's animator flags TimeToFade after 1.1 s, and the fauna is
		// gone 1 s later.
		Host.Frame();
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Sparkles(Clone)"));
		Assert.True(treasure == null);
		Host.RunSeconds(1.1f);
		Assert.True(animator.GetBool("TimeToFade"));
		Host.RunSeconds(1f);
		Assert.True(fauna == null);
	}

	[Fact]
	public void FriendTriggersFreeOrSwapTheirFriendsAndClearTheDialogs()
	{
		GameObject friend = null, first = null, next = null, path = null, trigger = null, trigger2 = null;
		Arena.Level(() => {
			friend = Arena.Obj("Friend", 3f, 2f, typeof(Rigidbody2D));
			friend.GetComponent<Rigidbody2D>().isKinematic = true;
			trigger = Scenes.Add<FriendTrigger>(Arena.Obj("FriendTrigger", 3f, 0.5f), "target", friend).gameObject;
			first = Arena.Obj("Friend1", 6f, 2f);
			next = Arena.Obj("Friend2", 8f, 2f);
			path = Arena.Obj("Friend2Path", 8f, 1f);
			next.SetActive(false);
			path.SetActive(false);
			Arena.Obj("Dialog1", 6f, 3f);
			Arena.Obj("Dialog2", 6f, 4f);
			trigger2 = Scenes.Add<FriendTrigger2>(Arena.Obj("FriendTrigger2", 6f, 0.5f), "target", first, "target2", next, "target2Path", path).gameObject;
		});
		// Both triggers fire before a frame passes. The next frame must show the freed friend,
		// Friend1 swapped for Friend2 and its path, both dialogs removed and both triggers
		// destroyed.
		Arena.Trigger(trigger, Arena.Player);
		Arena.Trigger(trigger2, Arena.Player);
		Host.Frame();
		Assert.False(friend.GetComponent<Rigidbody2D>().isKinematic);
		Assert.True(!first.activeSelf && next.activeSelf && path.activeSelf);
		Assert.Null(GameObject.Find("Dialog1"));
		Assert.Null(GameObject.Find("Dialog2"));
		Assert.True(trigger == null && trigger2 == null);
	}

	[Fact]
	public void DestroyRemovesItsObjectAfterItsTime()
	{
		Fresh.Game();
		GameObject smoke = Scenes.Go("Smoke");
		smoke.AddComponent<Destroy>().afterTime = 1f;
		// With afterTime 1, the object is alive at 0.95 s and destroyed by 1.05 s.
		Host.RunSeconds(0.95f);
		Assert.True(smoke != null);
		Host.RunSeconds(0.1f);
		Assert.True(smoke == null);
	}
}
