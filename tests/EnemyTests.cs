// J21: the enemies patrol, attack, turn, take damage by their rules and die in a level scene; the host
// sends contacts, animation events and state machine calls as the engine would.
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Shared by the enemy, boss, machine and hazard tests: the level with the test's own objects built into
// it, and the contacts the engine's physics would send.
static class Arena
{
	public static void Level(Action build, int level = 1)
	{
		// Any level number other than 11 loads Level1; build may be null, as the bullet tests
		// pass, and the lambda ignores the loaded level it is given.
		InLevel.Load(level == 11 ? "Boss1" : "Level1", level, l => build?.Invoke());
	}

	public static PlayerDamageRegistration Damage { get { return PlayerControl.instance.PlayerDamageReg; } }
	public static Collider2D Player { get { return Scenes.PlayerCollider(); } }
	/// <summary>
	/// A new clip on each read; the scripts only need a clip that is not null.
	/// </summary>
	public static AudioClip Clip { get { return new AudioClip(); } }

	public static GameObject Obj(string name, float x, float y, params Type[] components)
	{
		GameObject go = Scenes.Go(name, null, components);
		// The world position is set after the object is made without a parent.
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	public static GameObject Prefab(string name, params Type[] components)
	{
		// Host.Prefab wraps the construction so that scripts get a prefab to copy instead of a
		// live scene object.
		return Host.Prefab(() => Scenes.Go(name, null, components));
	}

	public static GameObject Bullet()
	{
		return Prefab("PoisonBullet", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PoisonBullet));
	}

	public static Collider2D Tagged(string tag, string name = "Hit")
	{
		// The object stands at y -20, away from the level, so only the message sent by Trigger or
		// Bump brings it into contact.
		GameObject go = Obj(name, 0f, -20f, typeof(BoxCollider2D));
		go.tag = tag;
		return go.GetComponent<Collider2D>();
	}

	/// <summary>
	/// The message stands in for the physics contact, so the receiver's handler runs at once and in
	/// this frame.
	/// </summary>
	public static void Trigger(GameObject target, Collider2D other) { target.SendMessage("OnTriggerEnter2D", other); }

	public static void Bump(GameObject target, Collider2D other)
	{
		// The Collision2D carries the other collider together with the target's own collider.
		target.SendMessage("OnCollisionEnter2D", new Collision2D(other, target.GetComponent<Collider2D>()));
	}

	// The player switches form (ice and cloud take two frames to leave) and stands at (x, y).
	public static void Form(PlayerControl.State state, float x, float y)
	{
		// StartTransform takes the state's integer value; three frames let ice and cloud finish
		// leaving before the position is set.
		PlayerControl.instance.StartTransform((int)state);
		Host.Frames(3);
		InLevel.Form.Position = new Vector3(x, y, 0f);
	}

	// A poison pipe, built with its scene (Awake reads these): a stream with a collider, or a shooter.
	public static PoisonPipe Pipe(float x, bool looping, GameObject bullet = null)
	{
		GameObject go = Obj("PoisonPipe", x, 2f);
		PoisonPipe pipe = go.AddComponent<PoisonPipe>();
		pipe.IsLooping = looping;
		pipe.foam = Scenes.Go("Foam", go.transform, typeof(ParticleSystem));
		pipe.poisonBulletPrefab = bullet;
		// A pipe with a bullet prefab shoots from a BulletStartPos child and has no stream; one
		// without gets a Stream child with a collider and particles.
		if (bullet)
			Scenes.Go("BulletStartPos", go.transform);
		else
			pipe.water = Scenes.Go("Stream", go.transform, typeof(BoxCollider2D), typeof(ParticleSystem));
		return pipe;
	}

	public static void PowerUp()
	{
		// The power-up is added straight to the player's stats, skipping any pickup in the scene.
		PlayerControl.instance.Stats.AddCollectible(new Collectible(Collectible.CollectibleType.PowerUp), 1);
	}
}

public class EnemyTests
{
	static GameObject Enemy(string name, float x, float y, params Type[] components)
	{
		GameObject go = Arena.Obj(name, x, y, components);
		// The tag is what bombs, damage checks and the player's contacts use to recognise an
		// enemy.
		go.tag = "Enemy";
		return go;
	}

	static DamageRegistration Hurtbox(GameObject enemy)
	{
		// The hurtbox is a child with its own collider, so hits sent to it reach
		// DamageRegistration and not the enemy's body.
		return Scenes.Go("Hurtbox", enemy.transform, typeof(BoxCollider2D)).AddComponent<DamageRegistration>();
	}

	[Fact]
	public void BirdmanTurnsAtAWallChargesThePlayerAndDiesToAPowerUp()
	{
		GameObject bird = null;
		Arena.Level(() => {
			Older.Block("Wall", new Vector3(20f, -0.5f, 0f), 20f);
			// The second block, at x 23 and two units high, is the wall the birdman turns at; by
			// 3.2 s it faces left and stands left of 22.
			Older.Block("Wall", new Vector3(23f, 1f, 0f), 1f, 2f);
			bird = Enemy("Birdman", 20f, 0.55f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator));
			Scenes.Add<Birdman>(bird, "bodyCollider", bird.GetComponent<BoxCollider2D>(), "attackSounds", new AudioClip[0], "damageReg", Hurtbox(bird));
		});
		Host.RunSeconds(3.2f);
		Assert.True(bird.transform.localScale.x < 0f && bird.transform.position.x < 22f);

		float x = bird.transform.position.x;
		// The player is put two units ahead of the turned birdman, close enough to charge within
		// half a second and cover more than a unit.
		InLevel.Form.Position = new Vector3(x - 2f, 0.5f, 0f);
		Host.RunSeconds(0.5f);
		Assert.True(bird.GetComponent<Animator>().GetBool("Attack"));
		Assert.True(x - bird.transform.position.x > 1f);

		Arena.PowerUp();
		Arena.Bump(bird, Arena.Player);
		Host.RunSeconds(1.3f);
		Assert.True(bird == null);
	}

	[Fact]
	public void BlobbyDickWaitsForThePlayerInItsAreaThenFollowsAndBites()
	{
		GameObject blob = null;
		Arena.Level(() => {
			blob = Arena.Obj("BlobbyDick", 21f, 0.5f, typeof(Animator));
			// The patrol area is centred at x 20 and the shadow lies at x 26; the player starts
			// outside the area and is not detected.
			Scenes.Add<BlobbyDick>(blob, "patrolArea", Arena.Obj("Area", 20f, 0f).transform, "shadow", Arena.Obj("Shadow", 26f, 0f).transform,
				"biteSound", Arena.Clip, "growlSound", Arena.Clip);
		});
		Animator animator = blob.GetComponent<Animator>();
		Host.RunSeconds(1f);
		Assert.False(animator.GetBool("IsPlayerDetected"));

		// At x 24 the player is inside the area: within a second the blob follows past x 23, and
		// 1.2 s later it bites.
		InLevel.Form.Position = new Vector3(24f, 1f, 0f);
		Host.RunSeconds(1f);
		Assert.True(animator.GetBool("IsPlayerDetected"));
		Assert.True(blob.transform.position.x > 23f);
		Host.RunSeconds(1.2f);
		Assert.True(animator.GetBool("Attack"));
	}

	static BomberpunkBehavior Bomberpunk()
	{
		BomberpunkBehavior punk = null;
		Arena.Level(() => {
			GameObject bomb = Arena.Prefab("Bomb", typeof(BoxCollider2D), typeof(Bomb));
			// The bomberpunk starts at (20, 4) and patrols toward x 26, above the player's floor.
			punk = Scenes.Add<BomberpunkBehavior>(Enemy("Bomberpunk", 20f, 4f, typeof(Animator)), "patrolEndPoint", Arena.Obj("End", 26f, 4f).transform, "bomb", bomb);
		});
		return punk;
	}

	[Fact]
	public void BomberpunkChargesAPlayerBelowBombsAndPatrolsAgainOnItsState()
	{
		BomberpunkBehavior punk = Bomberpunk();
		Host.RunSeconds(1f);
		// A second of patrol moves it to x 21, checked to one decimal place.
		Assert.Equal(21f, punk.transform.position.x, 1);

		InLevel.Form.Position = new Vector3(24f, 0.5f, 0f);
		// With the player below at x 24 it stops over them and drops one bomb within 2.2 s.
		Host.RunSeconds(2.2f);
		Assert.Single(Object.FindObjectsOfType<Bomb>());
		Assert.Equal(24f, punk.transform.position.x, 1);

		InLevel.Form.Position = new Vector3(0f, 0.5f, 0f);
		Animator animator = punk.GetComponent<Animator>();
		// The state behaviour is added and entered by hand, as the engine's state machine would; a
		// second later patrol has carried it on to x 25.
		animator.AddStateBehaviour("Patrol", new BomberpunkPatrol());
		animator.SetCurrentState("Patrol");
		Host.RunSeconds(1f);
		Assert.Equal(25f, punk.transform.position.x, 1);
	}

	[Theory]
	[InlineData(PlayerControl.State.Water)]
	[InlineData(PlayerControl.State.Ice)]
	public void ARestingBomberpunkShakenByTheCloudDiesOnceToWaterOrIce(PlayerControl.State finisher)
	{
		BomberpunkBehavior punk = Bomberpunk();
		// A bump from the starting form costs the player one health.
		Arena.Bump(punk.gameObject, Arena.Player);
		Assert.Equal(4, Arena.Damage.Health);

		InLevel.Form.Position = new Vector3(22f, 0.5f, 0f);
		Host.RunSeconds(2.5f);
		// After 2.5 s the bomberpunk rests; the cloud's bump then puts the player exactly on its
		// position.
		Arena.Form(PlayerControl.State.Cloud, 22f, 0.5f);
		Arena.Bump(punk.gameObject, Arena.Player);
		Host.Frame();
		Assert.Equal(punk.transform.position, InLevel.Form.Position);

		int died = 0;
		punk.BomberpunkDied += enemy => died++;
		Arena.Form(finisher, 0f, 0.5f);
		// The second bump must not kill it again: the death event is counted once.
		Arena.Bump(punk.gameObject, Arena.Player);
		Arena.Bump(punk.gameObject, Arena.Player);
		Host.RunSeconds(1.2f);
		Assert.Equal(1, died);
		Assert.True(punk == null);
	}

	[Fact]
	public void BulbeeDivesIsStunnedByTheGroundRecoversAndDiesToIce()
	{
		Bulbee bee = null;
		GameObject body = null;
		Arena.Level(() => {
			GameObject go = Enemy("Bulbee", 20f, 4f, typeof(AudioSource), typeof(Animator), typeof(Rigidbody2D));
			// The bee starts kinematic; its attack turns that off so it falls.
			go.GetComponent<Rigidbody2D>().isKinematic = true;
			body = Scenes.Go("Body", go.transform, typeof(BoxCollider2D), typeof(BulbeeDamageReg));
			bee = Scenes.Add<Bulbee>(go, "patrolEndPoint", Arena.Obj("End", 26f, 4f).transform, "deathSound", Arena.Clip);
		});
		Host.RunSeconds(0.5f);
		// Half a second of patrol from x 20 brings it to 21.5.
		Assert.Equal(21.5f, bee.transform.position.x, 1);

		// The player stands 0.3 right of the bee and below it, which starts the dive within 0.2 s.
		InLevel.Form.Position = new Vector3(bee.transform.position.x + 0.3f, 1f, 0f);
		Host.RunSeconds(0.2f);
		Assert.Equal(Bulbee.BulbeeState.Attacking, bee.State);
		Assert.False(bee.GetComponent<Rigidbody2D>().isKinematic);

		// The ground reaches the Body child with its damage script; the stun also removes the
		// Enemy tag, so the stunned bee does not count as an enemy.
		Arena.Bump(body, GameObject.Find("Ground").GetComponent<Collider2D>());
		Assert.Equal(Bulbee.BulbeeState.Stunned, bee.State);
		Assert.Equal("Untagged", bee.tag);
		InLevel.Form.Position = new Vector3(0f, 0.5f, 0f);
		// The player is moved away so that, after the 5.2 s of stun, the bee does not attack
		// again.
		Host.RunSeconds(5.2f);
		Assert.Equal(Bulbee.BulbeeState.Patrolling, bee.State);
		Assert.Equal("Enemy", bee.tag);

		int died = 0;
		bee.BulbeeDied += enemy => died++;
		// An ice player above the bee at y 3 bumps its body; the death is counted once and the bee
		// is gone 1.3 s later.
		Arena.Form(PlayerControl.State.Ice, bee.transform.position.x, 3f);
		Arena.Bump(body, Arena.Player);
		Host.RunSeconds(1.3f);
		Assert.Equal(1, died);
		Assert.True(bee == null);
	}

	static Cowboy BuildCowboy(float wallX = 0f)
	{
		Cowboy cowboy = null;
		Arena.Level(() => {
			Older.Block("Wall", new Vector3(20f, -0.5f, 0f), 20f);
			// A wall x of 0 means no extra wall; any other value adds a block half a unit wide and
			// two high at that x.
			if (wallX != 0f)
				Older.Block("Wall", new Vector3(wallX, 1f, 0f), 0.5f, 2f);
			GameObject go = Enemy("Cowboy", 20f, 0.55f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator));
			cowboy = Scenes.Add<Cowboy>(go, "bulletPrefab", Arena.Bullet(), "gunSound", Arena.Clip, "eyeTransform", Scenes.Go("Eye", go.transform).transform,
				"gunTransform", Scenes.Go("Gun", go.transform).transform, "damageReg", Hurtbox(go));
		});
		return cowboy;
	}

	[Fact]
	public void CowboyTurnsBacksAwayShootsAndDiesToAPowerUp()
	{
		Cowboy cowboy = BuildCowboy();
		InLevel.Form.Position = new Vector3(18f, 0.5f, 0f);
		// The player is behind, at x 18: the cowboy turns to face it, direction -1, and backs away
		// past 20.2.
		Host.RunSeconds(1.5f);
		Assert.Equal(-1f, cowboy.direction);
		Assert.True(cowboy.transform.position.x > 20.2f);

		// Shoot is sent as an animation event would; the bullet flies in the facing direction from
		// 0.7 units in front.
		cowboy.SendMessage("Shoot");
		PoisonBullet bullet = Assert.Single(Object.FindObjectsOfType<PoisonBullet>());
		Assert.Equal(-1, bullet.direction);
		Assert.Equal(cowboy.transform.position.x - 0.7f, bullet.transform.position.x, 3);

		Arena.PowerUp();
		Arena.Bump(cowboy.gameObject, Arena.Player);
		Host.RunSeconds(1.3f);
		Assert.True(cowboy == null);
	}

	// Issue 8, item 8: backing away, the cowboy looks for a wall behind it, not into its own body.
	[Fact]
	public void ACowboyBackingAwayStopsAtTheWallBehindIt()
	{
		Cowboy cowboy = BuildCowboy(18.75f);
		// The player at 22.5 makes the cowboy face right and back left toward the wall at 18.75,
		// and its collider's left edge must end between 19 and 19.1.
		InLevel.Form.Position = new Vector3(22.5f, 0.5f, 0f);
		Host.RunSeconds(1.5f);
		Assert.InRange(cowboy.GetComponent<Collider2D>().bounds.min.x, 19f, 19.1f);
	}

	static JuicyJaws BuildJaws(out GameObject armor, out GameObject hurtbox)
	{
		JuicyJaws jaws = null;
		// Locals carry the two objects out, since C# lambdas cannot use out parameters.
		GameObject a = null, h = null;
		Arena.Level(() => {
			GameObject go = Enemy("JuicyJaws", 20f, 0.5f, typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
			a = Scenes.Go("Armor", go.transform, typeof(BoxCollider2D));
			h = Scenes.Go("Hurtbox", go.transform, typeof(BoxCollider2D));
			Collider2D body = go.GetComponent<Collider2D>();
			// Tail and head share the root's box collider, while the body collider is the
			// hurtbox's; armour and hurtbox scripts point back at the jaws.
			jaws = Scenes.Add<JuicyJaws>(go, "armor", a, "spitBullet", Arena.Bullet(), "spitStartPosition", go.transform,
				"tailCollider", body, "headCollider", body, "bodyCollider", h.GetComponent<Collider2D>());
			Scenes.Add<JuicyJawsArmor>(a, "juicyJawsScript", jaws);
			Scenes.Add<JuicyJawsDamageReg>(h, "juicyJawsScript", jaws);
		});
		armor = a;
		hurtbox = h;
		return jaws;
	}

	[Fact]
	public void JuicyJawsJumpsLosesItsArmourToIceTurnsAndDiesToPoison()
	{
		JuicyJaws jaws = BuildJaws(out GameObject armor, out GameObject hurtbox);
		InLevel.Form.Position = new Vector3(22f, 1f, 0f);
		Host.Frame();
		Assert.True(jaws.GetComponent<Animator>().GetBool("IsAttacking"));
		// Jump is sent as an animation event would; it sets the rigidbody's velocity to (40, 80).
		jaws.SendMessage("Jump");
		Assert.Equal(new Vector2(40f, 80f), jaws.GetComponent<Rigidbody2D>().velocity);

		// The armour hurts the player in the starting form; only an ice bump breaks it off.
		Arena.Bump(armor, Arena.Player);
		Assert.Equal(4, Arena.Damage.Health);
		Arena.Form(PlayerControl.State.Ice, 22f, 1f);
		Arena.Bump(armor, Arena.Player);
		Assert.False(armor.activeSelf);
		// Right after losing the armour it still faces left; 1.3 s later it has turned to face
		// right.
		Assert.Equal(-1f, jaws.Direction);
		Host.RunSeconds(1.3f);
		Assert.Equal(1f, jaws.Direction);
		jaws.SendMessage("Spit");
		// Without armour one bullet is spat, and its rotation leaves the right vector as it is.
		Assert.Equal(Vector3.right, Assert.Single(Object.FindObjectsOfType<PoisonBullet>()).transform.rotation * Vector3.right);

		int died = 0;
		jaws.juicyjawsDied += enemy => died++;
		// Poison on the hurtbox kills it; the death event is counted once.
		Arena.Trigger(hurtbox, Arena.Tagged("Poison"));
		Host.RunSeconds(1.3f);
		Assert.Equal(1, died);
		Assert.True(jaws == null);
	}

	[Theory]
	[InlineData(PlayerControl.State.Water, -45f, 0f, 45f)]
	[InlineData(PlayerControl.State.Ice, -30f, -45f, -60f)]
	[InlineData(PlayerControl.State.Cloud, 0f, 45f, 90f)]
	public void ArmouredJuicyJawsSpitsAFanAimedByThePlayersForm(PlayerControl.State form, float a, float b, float c)
	{
		JuicyJaws jaws = BuildJaws(out _, out _);
		Arena.Form(form, 0f, 0.5f);
		jaws.SendMessage("Spit");
		PoisonBullet[] shots = Object.FindObjectsOfType<PoisonBullet>();
		Assert.Equal(3, shots.Length);
		// Each expected angle is a rotation about z; a bullet matches when its rotated right
		// vector is within 0.01 of that angle's.
		foreach (float angle in new[] { a, b, c })
			Assert.Contains(shots, s => (s.transform.rotation * Vector3.right - Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right).magnitude < 0.01f);
	}

	// An upright ostrichman watches the box above it, one hung upside down the box below.
	[Theory]
	[InlineData(1f)]
	[InlineData(-1f)]
	public void OstrichmanOnIdleTurnsToAttackThePlayerInItsBoxAndDiesToIce(float up)
	{
		GameObject bird = null;
		Arena.Level(() => {
			bird = Enemy("Ostrichman", 20f, 3f, typeof(Animator), typeof(BoxCollider2D));
			bird.transform.localScale = new Vector3(1f, up, 1f);
			Scenes.Add<Ostrichman>(bird, "attackSound", Arena.Clip);
		});
		Animator animator = bird.GetComponent<Animator>();
		animator.AddStateBehaviour("Idle", new OstrichmanIdle());
		animator.SetCurrentState("Idle");
		// The player is placed in the box on the side the bird does not watch (below an upright
		// bird), so no attack follows.
		InLevel.Form.Position = new Vector3(19f, 3f - up, 0f);
		Host.RunSeconds(0.5f);
		Assert.False(animator.GetBool("Attack"));

		// 1.5 units on the watched side starts the attack in one frame, and the bird turns toward
		// the player at x 19.
		InLevel.Form.Position = new Vector3(19f, 3f + 1.5f * up, 0f);
		Host.Frame();
		Assert.True(animator.GetBool("Attack"));
		Assert.True(bird.transform.localScale.x < 0f);

		Arena.Form(PlayerControl.State.Ice, 19f, 3f);
		Arena.Bump(bird, Arena.Player);
		Host.RunSeconds(1.2f);
		Assert.True(bird == null);
	}

	[Fact]
	public void SnorlaxRunsLooksBackSmokesAndExplodesShakingTheCamera()
	{
		SnorlaxTerroristBehavior snorlax = null;
		ParticleSystem smoke = null;
		Arena.Level(() => {
			GameObject go = Enemy("SnorlaxFromPieces", 20f, 0.5f, typeof(Animator), typeof(CircleCollider2D));
			smoke = Scenes.Go("Smoke", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			snorlax = Scenes.Add<SnorlaxTerroristBehavior>(go, "explosion", Arena.Prefab("Explosion", typeof(Explosion)), "bomb", Scenes.Go("Bomb", go.transform).transform,
				"bodyCollider", go.GetComponent<Collider2D>(), "smokeEffect", smoke.gameObject, "attackSound", Arena.Clip);
		});
		Animator animator = snorlax.GetComponent<Animator>();
		// The player is to the left at 13; in Move state the snorlax runs 3.5 units left in half a
		// second and detects them.
		InLevel.Form.Position = new Vector3(13f, 0.5f, 0f);
		animator.SetCurrentState("Move");
		Host.RunSeconds(0.5f);
		Assert.Equal(16.5f, snorlax.transform.position.x, 1);
		Assert.True(animator.GetBool("IsPlayerDetected"));

		animator.AddStateBehaviour("Look", new SnorlaxLookForPlayer());
		// In Look it turns round after 1.1 s and back after 2.1 s.
		animator.SetCurrentState("Look");
		Host.RunSeconds(1.1f);
		Assert.Equal(1f, snorlax.direction);
		Host.RunSeconds(1f);
		Assert.Equal(-1f, snorlax.direction);
		// The smoke is stopped first so that isPlaying proves StartSmoke restarted it.
		smoke.Stop();
		snorlax.SendMessage("StartSmoke");
		Assert.True(smoke.isPlaying);

		int died = 0;
		snorlax.SnorlaxDied += enemy => died++;
		// The ground contact destroys it by the next frame, counts the death once, leaves an
		// explosion and sets the camera's Shake flag.
		Arena.Trigger(snorlax.gameObject, GameObject.Find("Ground").GetComponent<Collider2D>());
		Host.Frame();
		Assert.True(snorlax == null);
		Assert.Equal(1, died);
		Explosion explosion = Object.FindObjectOfType<Explosion>();
		Assert.True(GameObject.Find("Main Camera").GetComponent<Animator>().GetBool("Shake"));
		// The explosion removes itself when its Destroy message arrives, as at the end of its
		// animation.
		explosion.SendMessage("Destroy");
		Host.Frame();
		Assert.True(explosion == null);
	}

	// Each accepted hit is followed by 1.5 s in which hits are ignored; the jelly's outer points hurt,
	// its central body never does.
	[Fact]
	public void DamageRegistrationTakesOneHitPerRecoveryAndKillsAtTheThird()
	{
		GameObject enemy = null;
		DamageRegistration hurtbox = null;
		Arena.Level(() => {
			enemy = Enemy("Enemy", 20f, 0.5f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator));
			hurtbox = Hurtbox(enemy);
		});
		// These two contacts come together, so at most one of them counts; 1.6 s later the
		// recovery is over.
		Arena.Trigger(hurtbox.gameObject, Arena.Player);
		Arena.Trigger(hurtbox.gameObject, GameObject.Find("Water Ref Point 1").GetComponent<Collider2D>());
		Host.RunSeconds(1.6f);
		Arena.Trigger(hurtbox.gameObject, Arena.Tagged("Enemy", "Explosion(Clone)"));
		// The explosion-named contact is the second hit, and the poison contact within its
		// recovery is ignored, so the enemy still has its collider.
		hurtbox.SendMessage("OnTriggerStay2D", Arena.Tagged("Poison"));
		Host.RunSeconds(1.6f);
		Assert.True(enemy.GetComponent<Collider2D>().enabled);

		// The third hit kills: the collider is disabled at once and the enemy destroyed within 1.3
		// s.
		Arena.Trigger(hurtbox.gameObject, Arena.Tagged("Water"));
		Assert.False(enemy.GetComponent<Collider2D>().enabled);
		Host.RunSeconds(1.3f);
		Assert.True(enemy == null);
	}

	static PoisonBullet Shot(float x, bool reflectable = true)
	{
		PoisonBullet bullet = Arena.Obj("PoisonBullet", x, 0.5f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PoisonBullet)).GetComponent<PoisonBullet>();
		bullet.IsReflectable = reflectable;
		// One frame passes before the bullet is handed back.
		Host.Frame();
		return bullet;
	}

	[Fact]
	public void APoisonBulletWeavesHurtsThePlayerAndStopsAtTheGround()
	{
		Arena.Level(null);
		PoisonBullet bullet = Shot(2f), other = Shot(-2f);
		float x = bullet.transform.position.x;
		Host.RunSeconds(0.5f);
		// In 0.5 s the bullet advances 1.25 units while its y leaves 0.5, so it moves in a weave.
		Assert.Equal(x + 1.25f, bullet.transform.position.x, 1);
		Assert.NotEqual(0.5f, bullet.transform.position.y);

		Arena.Trigger(bullet.gameObject, Arena.Player);
		// The second bullet meets the wall block and the first meets the player; both are gone by
		// the next frame and the player loses one health.
		Arena.Trigger(other.gameObject, Older.Block("Wall", new Vector3(-2f, -5f, 0f), 1f).GetComponent<Collider2D>());
		Host.Frame();
		Assert.Equal(4, Arena.Damage.Health);
		Assert.True(bullet == null && other == null);
	}

	// The cloud turns a reflectable bullet back once and lets it through after; any other bullet hurts it.
	[Theory]
	[InlineData(true, 5, -1)]
	[InlineData(false, 4, 1)]
	public void TheCloudReflectsAReflectableBulletOnceAndIsHurtByAnother(bool reflectable, int health, int direction)
	{
		Arena.Level(null);
		Arena.Form(PlayerControl.State.Cloud, 0f, 0.5f);
		PoisonBullet bullet = Shot(1f, reflectable);
		Arena.Trigger(bullet.gameObject, Arena.Player);
		// A second contact in the same spot: a reflected bullet passes through the cloud on it,
		// while any other bullet has already hurt the player and been destroyed.
		Arena.Trigger(bullet.gameObject, Arena.Player);
		Host.Frame();
		Assert.Equal(health, Arena.Damage.Health);
		Assert.Equal(direction, bullet.direction);
		Assert.Equal(reflectable, bullet != null);
	}

	[Theory]
	[InlineData("Player", "Water", false, true)]
	[InlineData("Player", "Water", true, false)]
	[InlineData("Ground", "Ground", false, true)]
	[InlineData("Enemy", "Bomberpunk", false, false)]
	[InlineData("Enemy", "SnorlaxFromPieces", false, true)]
	public void ABombExplodesOnAVulnerablePlayerTheGroundOrAnotherEnemy(string tag, string name, bool invulnerable, bool explodes)
	{
		GameObject bomb = null;
		Arena.Level(() => {
			bomb = Arena.Obj("Bomb(Clone)", 2f, 3f, typeof(BoxCollider2D));
			Scenes.Add<Bomb>(bomb, "explosion", Arena.Prefab("Explosion", typeof(Explosion)));
		});
		// The explosion itself is not checked; invulnerability alone decides whether the player
		// row explodes.
		Arena.Damage.IsInvulnerable = invulnerable;
		// Rows: a water player explodes it unless invulnerable; ground does; an enemy named
		// Bomberpunk does not, while the snorlax does.
		Arena.Trigger(bomb, Arena.Tagged(tag, name));
		Host.Frame();
		Assert.Equal(explodes, bomb == null);
		Assert.Equal(explodes, Object.FindObjectOfType<Explosion>() != null);
	}

	// Issue 8, item 13: a killed face keeps its dead sprite; the blink loop no longer opens its eyes.
	[Fact]
	public void AFaceBlinksShowsPainAndStaysDeadOnceKilled()
	{
		Fresh.Game();
		Face face = Scenes.Go("Face", null, typeof(SpriteRenderer)).AddComponent<Face>();
		face.closed = new Sprite();
		face.open = new Sprite();
		face.dead = new Sprite();
		SpriteRenderer sprite = face.GetComponent<SpriteRenderer>();
		// The face stays open until about four seconds, closes to blink and is open again 0.1 s
		// later.
		Host.RunSeconds(4.05f);
		Assert.Same(face.closed, sprite.sprite);
		Host.RunSeconds(0.1f);
		Assert.Same(face.open, sprite.sprite);
		// Pain shows the dead sprite for a moment; 0.3 s later the open face is back.
		face.PainFace();
		Host.RunSeconds(0.2f);
		Assert.Same(face.dead, sprite.sprite);
		Host.RunSeconds(0.1f);
		Assert.Same(face.open, sprite.sprite);

		Host.RunSeconds(3f);
		// After Kill the dead sprite stays through five seconds of later blinks.
		face.Kill();
		Host.RunSeconds(5f);
		Assert.Same(face.dead, sprite.sprite);
	}
}
