// J22: the boss fight (patterns, hatch, bars and key by difficulty, summary), then each pattern alone.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests
{
	// A boss with the bomb pattern (one wave of two bombs), its hatch, bars, key hole, key and key spawns.
	static Boss BuildBoss(Boss.BossDifficulty difficulty, int health)
	{
		// Level number 11 makes Arena.Level load the Boss1 scene; the first test then reads the
		// result from Levels[10] of the first planet.
		Boss boss = null;
		Arena.Level(() => {
			// The slider's name must stay BossHealthBar, because Health finds it by that name and
			// reads the boss's health from its value.
			Scenes.Ui("BossHealthBar", GameObject.Find("UICanvases/InGameCanvas").transform, typeof(Slider));
			GameObject go = Arena.Obj("Boss", 0f, 3f, typeof(Animator), typeof(BoxCollider2D));
			// Scenes.Add takes name and value pairs after the object; here the pattern's bomb
			// field gets a prefab whose bombs carry Bomb, which the tests count.
			BossPatternBombs bombs = Scenes.Add<BossPatternBombs>(go, "bomb", Arena.Prefab("Bomb", typeof(BoxCollider2D), typeof(Bomb)));
			bombs.Waves = 1;
			bombs.Bombs = 2;
			GameObject keyHole = Scenes.Go("KeyHole", go.transform, typeof(Animator));
			// The key is a prefab, so the boss creates copies of it; its CollectibleTrigger is set
			// to the Key type that the Hard test picks up.
			GameObject key = Host.Prefab(() => Scenes.Add<CollectibleTrigger>(Scenes.Go("Key", null, typeof(BoxCollider2D)), "Type", Collectible.CollectibleType.Key).gameObject);
			// Four spawns at x = 4i - 6 for i = 0..3, giving -6, -2, 2 and 6, all at y 1; the Hard
			// test puts the player on the first one.
			Transform[] spawns = Enumerable.Range(0, 4).Select(i => Arena.Obj("KeySpawn", 4f * i - 6f, 1f).transform).ToArray();
			// An empty buttons array gives the boss no machine triggers to wait on in these tests.
			boss = Scenes.Add<Boss>(go, "difficulty", difficulty, "maxHealth", health, "hatch", Scenes.Go("Hatch", go.transform), "woodBars", Scenes.Go("WoodBars", go.transform),
				"keyHole", keyHole, "keyPrefab", key, "keySpawns", spawns, "hatchCollider", go.GetComponent<BoxCollider2D>(), "buttons", new EngineTrigger[0],
				"keyHoleAnimator", keyHole.GetComponent<Animator>(), "woodBreakSound", Arena.Clip, "hurtSound", Arena.Clip);
		}, 11);
		return boss;
	}

	/// <summary>
	/// A float because the slider holds it; with health 2 a single hit reads 1f.
	/// </summary>
	static float Health { get { return GameObject.Find("BossHealthBar").GetComponent<Slider>().value; } }

	// A hit during the delay before destruction pays the summary no second time.
	[Fact]
	public void TheBossOpensItsHatchAfterEachPatternAndEndsTheLevelAtNoHealth()
	{
		// Easy with two health: the first pattern closes the hatch, and it opens once the wave has
		// fallen, here by 8.6 s.
		Boss boss = BuildBoss(Boss.BossDifficulty.Easy, 2);
		Collider2D hatch = boss.GetComponent<Collider2D>();
		Host.RunSeconds(3.1f);
		Assert.True(boss.GetComponent<BossPatternBombs>().IsActive());
		Assert.False(hatch.enabled);
		Host.RunSeconds(5.5f);
		Assert.Equal(2, Object.FindObjectsOfType<Bomb>().Length);
		Assert.True(hatch.enabled);

		// A hit through the open hatch costs one health, 2 to 1, and shuts the hatch until the
		// next pattern ends 8.5 s later.
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.Equal(1f, Health);
		Assert.False(hatch.enabled);
		Host.RunSeconds(8.5f);
		Assert.True(hatch.enabled);
		// The first of these two hits brings health to zero; the second lands in the delay before
		// the boss is destroyed.
		Arena.Trigger(boss.gameObject, Arena.Player);
		Arena.Trigger(boss.gameObject, Arena.Player);
		Host.RunSeconds(5f);
		Assert.True(boss == null);
		// The coins, the score in level slot 10 and the return to PlanetSelection3D are the single
		// summary the end of the fight pays out.
		Assert.Equal(50, StoreGoods.SolarCoins.GetBalance());
		Assert.Equal(1, StoreGoods.StarCoins.GetBalance());
		Assert.Equal(550, World.Instance.Planets[0].Levels[10].Score);
		Assert.Equal("PlanetSelection3D", Host.SceneLog.Last());
	}

	// From Medium the hatch opens two seconds into the pattern behind wood bars that only ice breaks.
	[Fact]
	public void OnMediumOnlyIceBreaksTheWoodBarsBeforeWaterCanHitTheBoss()
	{
		Boss boss = BuildBoss(Boss.BossDifficulty.Medium, 5);
		GameObject bars = boss.transform.Find("WoodBars").gameObject;
		// By 5.2 s the pattern has opened the hatch while the bars are still up, so the following
		// water hit leaves health at 5.
		Host.RunSeconds(5.2f);
		Assert.True(boss.GetComponent<Collider2D>().enabled && bars.activeSelf);
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.Equal(5f, Health);

		// Only ice breaks the bars; the player then turns back to water so that the second hit is
		// the one that costs health.
		Arena.Form(PlayerControl.State.Ice, 0f, 0.5f);
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.False(bars.activeSelf);
		Arena.Form(PlayerControl.State.Water, 0f, 0.5f);
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.Equal(4f, Health);
	}

	// On Hard a key appears away from the player; the key hole opens only for a player holding one.
	[Fact]
	public void OnHardTheKeyHoleBlocksHitsUntilThePlayerBringsAKey()
	{
		Boss boss = BuildBoss(Boss.BossDifficulty.Hard, 5);
		GameObject keyHole = boss.transform.Find("KeyHole").gameObject;
		// The player stands on the spawn at x -6, so the key must appear on one of the other
		// three.
		InLevel.Form.Position = new Vector3(-6f, 1f, 0f);
		Host.RunSeconds(4.2f);
		CollectibleTrigger key = Assert.Single(Object.FindObjectsOfType<CollectibleTrigger>());
		Assert.NotEqual(-6f, key.transform.position.x);
		// Without a key the hit is blocked and the key hole stays shut.
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.True(keyHole.activeSelf);

		Scenes.PlayerTouches(key.gameObject);
		// With the key the hit opens the key hole and uses the key up, but does no damage: health
		// is still 5.
		Arena.Trigger(boss.gameObject, Arena.Player);
		Assert.False(keyHole.activeSelf);
		Assert.False(PlayerControl.instance.Stats.HasKey());
		Assert.Equal(5f, Health);
	}

	// All at once puts a wave's bombs in distinct slots; a burst drops them one by one.
	[Theory]
	[InlineData(true, 3, 7f)]
	[InlineData(false, 1, 10f)]
	public void TheBombPatternDropsItsWavesAndEnds(bool allAtOnce, int firstDrop, float length)
	{
		BossPatternBombs pattern = null;
		Arena.Level(() => pattern = Scenes.Add<BossPatternBombs>(Arena.Obj("Boss", 0f, 3f), "bomb", Arena.Prefab("Bomb", typeof(BoxCollider2D), typeof(Bomb))));
		pattern.AllAtOnce = allAtOnce;
		pattern.Bombs = 3;
		// Activate starts the pattern outside a boss; Waves is not set here, so the six bombs at
		// the end come from its own wave count with three bombs a wave.
		pattern.Activate();
		Host.RunSeconds(2.1f);
		Bomb[] bombs = Object.FindObjectsOfType<Bomb>();
		// At 2.1 s all three bombs of an all-at-once wave have fallen at three distinct x; a burst
		// has dropped only its first.
		Assert.Equal(firstDrop, bombs.Select(b => b.transform.position.x).Distinct().Count());
		// The clock reaches length - 0.1 s here and length + 0.1 s below, so the pattern ends
		// within 0.1 s of 7 s or 10 s.
		Host.RunSeconds(length - 2.2f);
		Assert.True(pattern.IsActive());
		Host.RunSeconds(0.2f);
		Assert.False(pattern.IsActive());
		Assert.Equal(6, Object.FindObjectsOfType<Bomb>().Length);
	}

	[Fact]
	public void TheBulletPatternNeverSpraysTheSamePipeTwiceInARowAndEnds()
	{
		BossPatternBullets pattern = null;
		PoisonPipe[] pipes = null;
		Arena.Level(() => {
			// Both pipes get a bullet prefab, so Arena.Pipe builds them as shooters with no
			// stream.
			pipes = new[] { Arena.Pipe(-3f, false, Arena.Bullet()), Arena.Pipe(3f, false, Arena.Bullet()) };
			pattern = Scenes.Add<BossPatternBullets>(Arena.Obj("Boss", 0f, 3f), "pipes", pipes);
		});
		pattern.SprayCount = 3;
		pattern.SprayDelay = 0.5f;
		pattern.Activate();
		// Activation sprays one pipe at once; 0.55 s later, past the 0.5 s delay, the second spray
		// must have taken the other pipe, so both are spraying.
		Assert.Single(pipes, p => p.IsSpraying);
		Host.RunSeconds(0.55f);
		Assert.All(pipes, p => Assert.True(p.IsSpraying));
		Host.RunSeconds(1f);
		Assert.False(pattern.IsActive());
	}

	// Issue 8, item 11: a looping pipe reads as spraying in every cycle, so the pattern leaves it alone.
	[Fact]
	public void ThePoisonPatternSkipsAPipeThatIsSprayingInItsSecondCycle()
	{
		BossPatternPoison pattern = null;
		PoisonPipe looping = null, idle = null;
		Arena.Level(() => {
			looping = Arena.Pipe(-3f, true);
			// Half a second of stream and half a second of break give a one-second cycle, so at
			// 4.5 s the pipe is spraying in a later cycle.
			looping.streamDuration = looping.breakDuration = 0.5f;
			idle = Arena.Pipe(3f, false);
			pattern = Scenes.Add<BossPatternPoison>(Arena.Obj("Boss", 0f, 3f), "pipes", new[] { looping, idle });
		});
		pattern.SprayCount = 1;
		Host.RunSeconds(4.5f);
		Assert.True(looping.IsSpraying);
		// With one spray and the looping pipe already spraying, the pattern has to pick the idle
		// pipe.
		pattern.Activate();
		Assert.True(idle.IsSpraying);
		Host.RunSeconds(1.1f);
		Assert.False(pattern.IsActive());
	}

	// The bomberpunk variation: a snorlax, then a bomberpunk whose own bomb spares it (issue 17) and
	// whose patrol ends at the far wall (issue 24, item 15).
	[Fact]
	public void TheSpawnerSendsAPairAndEndsThreeSecondsAfterBothDied()
	{
		BossPatternSpawner pattern = null;
		Arena.Level(() => {
			// Each prefab is built by Host.Prefab so the spawner makes copies of it; the snorlax's
			// body collider is its Torso child.
			GameObject snorlax = Host.Prefab(() => {
				GameObject go = Scenes.Go("SnorlaxFromPieces", null, typeof(Animator));
				GameObject torso = Scenes.Go("Torso", go.transform, typeof(CircleCollider2D));
				Scenes.Add<SnorlaxTerroristBehavior>(go, "explosion", Arena.Prefab("Explosion", typeof(Explosion)), "bomb", torso.transform,
					"bodyCollider", torso.GetComponent<Collider2D>(), "smokeEffect", Scenes.Go("Smoke", go.transform, typeof(ParticleSystem)), "attackSound", Arena.Clip);
				return go;
			});
			GameObject bomberpunk = Host.Prefab(() => {
				GameObject go = Scenes.Go("Bomberpunk", null, typeof(PolygonCollider2D), typeof(Animator));
				go.tag = "Enemy";
				GameObject bomb = Arena.Prefab("Bomb", typeof(BoxCollider2D));
				Scenes.Add<Bomb>(bomb, "explosion", Arena.Prefab("Explosion", typeof(Explosion)));
				// The patrol point is a child of the bomberpunk, so where the spawner puts it is
				// read back from the spawned copy below.
				Scenes.Add<BomberpunkBehavior>(go, "patrolEndPoint", Scenes.Go("PatrolPoint", go.transform).transform, "bomb", bomb);
				return go;
			});
			pattern = Scenes.Add<BossPatternSpawner>(Arena.Obj("Boss", 0f, 3f), "snorlaxPrefab", snorlax, "bomberpunkPrefab", bomberpunk, "waves", 1);
			pattern.CurrentVariation = BossPatternSpawner.Variation.Bomberpunk;
		});
		pattern.Activate();
		Host.RunSeconds(1.1f);
		SnorlaxTerroristBehavior snorlax = Object.FindObjectOfType<SnorlaxTerroristBehavior>();
		BomberpunkBehavior punk = Object.FindObjectOfType<BomberpunkBehavior>();
		// A negative product of the two x positions means they came in on opposite sides of x 0;
		// the patrol end lies on the side facing the bomberpunk, at y 4.
		Assert.True(snorlax.transform.position.x * punk.transform.position.x < 0f);
		Vector3 end = punk.transform.Find("PatrolPoint").position;
		Assert.True(end.x * punk.transform.position.x < 0f && end.y == 4f);

		// The player stands midway along the patrol, below it, so the bomberpunk throws a bomb
		// within 2.2 s.
		InLevel.Form.Position = new Vector3((punk.transform.position.x + end.x) / 2, 0.5f, 0f);
		Host.RunSeconds(2.2f);
		Bomb thrown = Object.FindObjectOfType<Bomb>();
		// The bomb meets its thrower's own collider, and one frame later it must still exist.
		Arena.Trigger(thrown.gameObject, punk.GetComponent<Collider2D>());
		Host.Frame();
		Assert.True(thrown != null);

		// The snorlax explodes on the ground; a second later the powered-up player bumps the
		// bomberpunk to death, and the pattern stays active until about three seconds after that.
		Arena.Trigger(snorlax.gameObject, GameObject.Find("Ground").GetComponent<Collider2D>());
		Host.RunSeconds(1f);
		Arena.PowerUp();
		Arena.Bump(punk.gameObject, Arena.Player);
		Host.RunSeconds(2.9f);
		Assert.True(pattern.IsActive());
		Host.RunSeconds(0.2f);
		Assert.False(pattern.IsActive());
	}
}
