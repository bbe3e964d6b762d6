// J15 (and J16's power-up): health, knock-back, invulnerability, the ice shield, heat, the power-up,
// death with the failed popup, continue and checkpoints.
using UnityEngine;
using Xunit;

public class DamageTests
{
	static PlayerDamageRegistration Damage { get { return PlayerControl.instance.PlayerDamageReg; } }

	// A scene where one hit kills, with a checkpoint at x 10.
	static void OneHealth(LevelScene level)
	{
		// Scenes.Set writes the field on the player's damage component before the level starts, so
		// the player dies at the first hit.
		Scenes.Set(level.Player.GetComponent<PlayerDamageRegistration>(), "maxHealth", 1);
		Scenes.Go("Checkpoint", null, typeof(BoxCollider2D), typeof(Checkpoint)).transform.position = new Vector3(10f, 0.5f, 0f);
	}

	[Fact]
	public void EnemyHitCostsOneHealthAndKnocksBackThenHitsAreIgnoredUntilRecovered()
	{
		InLevel.Load();
		GameObject enemy = InLevel.Enemy(1f);

		// The enemy stands at x 1, to the player's right, so the knock-back velocity points to
		// negative x.
		InLevel.Hit(enemy);
		Assert.Equal(4, Damage.Health);
		Assert.Equal(4f, GameObject.Find("HealthBar").GetComponent<HealthBar>().Value);
		Assert.True(InLevel.Form.Velocity.x < 0f);
		Assert.True(Damage.IsImmobile);
		// This second hit lands while the player is still immobile and costs nothing; after 1.8 s
		// it is free again and the next hit costs one.
		InLevel.Hit(enemy);
		Assert.Equal(4, Damage.Health);

		Host.RunSeconds(1.8f);
		Assert.False(Damage.IsImmobile);
		InLevel.Hit(enemy);
		Assert.Equal(3, Damage.Health);
	}

	[Fact]
	public void IceShieldTakesAHitPushesTheEnemyAndReloadsInFiveSeconds()
	{
		LevelScene level = InLevel.Load();
		InLevel.Swipe(new Vector2(0f, -50f));
		GameObject enemy = InLevel.Enemy(1f);
		GameObject shield = level.Control.phrostScript.transform.Find("PhrostShield").gameObject;

		// The shield takes this hit: health stays at 5, the shield goes and the enemy is pushed
		// away to positive x.
		InLevel.Hit(enemy);
		Assert.Equal(5, Damage.Health);
		Assert.False(Damage.IsShielded);
		Assert.False(shield.activeSelf);
		Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0f);

		// Two seconds later the shield is still reloading, so the hit costs one; at 5.5 s it is
		// back.
		Host.RunSeconds(2f);
		InLevel.Hit(enemy);
		Assert.Equal(4, Damage.Health);
		Host.RunSeconds(3.5f);
		Assert.True(Damage.IsShielded);
		Assert.True(shield.activeSelf);
	}

	[Fact]
	public void SixSecondsOutOfTheShadeCostOneHealth()
	{
		InLevel.Load();
		InLevel.Swipe(new Vector2(0f, 50f));
		GameObject shade = Scenes.Go("Shade", null, typeof(BoxCollider2D));
		shade.tag = "Shadow";
		((Component)InLevel.Form).gameObject.SendMessage("OnTriggerExit2D", shade.GetComponent<Collider2D>());

		Host.RunSeconds(5.9f);
		Assert.Equal(5, Damage.Health);
		Assert.True(GameObject.Find("HeatBar").GetComponent<HealthBar>().Value > 5.8f);
		Host.RunSeconds(0.2f);
		Assert.Equal(4, Damage.Health);
	}

	// Continuing after a death out of the shade brings the heat back.
	[Fact]
	public void HeatBuildsAgainAfterContinuingFromADeathOutOfTheShade()
	{
		InLevel.Load(extra: OneHealth);
		InLevel.Swipe(new Vector2(0f, 50f));
		GameObject shade = Scenes.Go("Shade", null, typeof(BoxCollider2D));
		shade.tag = "Shadow";
		((Component)InLevel.Form).gameObject.SendMessage("OnTriggerExit2D", shade.GetComponent<Collider2D>());
		InLevel.Hit(InLevel.Enemy(1f));
		// Three frames pass so that the failed popup can open before its continue button is
		// tapped.
		Host.Frames(3);
		Scenes.Tap("ContinueButton");
		Host.RunSeconds(1f);
		// After continuing, the heat bar must rise again within a second instead of staying empty.
		Assert.True(GameObject.Find("HeatBar").GetComponent<HealthBar>().Value > 0.5f);
	}

	[Fact]
	public void PowerUpItemMakesThePlayerInvulnerableForFifteenSeconds()
	{
		LevelScene level = InLevel.Load(items: Collectible.CollectibleType.PowerUp);
		Scenes.PlayerTouches("PowerUp");
		InLevel.Swipe(new Vector2(0f, 50f));
		GameObject enemy = InLevel.Enemy(1f);
		Assert.True(Damage.IsPoweredUp);
		Assert.True(level.Control.whisperScript.transform.Find("CharacterPowerUpped").gameObject.activeSelf);

		// While powered up a hit costs nothing; after 15 s the effect is over and the next hit
		// costs one.
		InLevel.Hit(enemy);
		Assert.Equal(5, Damage.Health);
		Host.RunSeconds(15f);
		Assert.False(Damage.IsPoweredUp);
		InLevel.Hit(enemy);
		Assert.Equal(4, Damage.Health);
	}

	[Theory]
	[InlineData("Level1", false, 6, 4, true)]
	[InlineData("Level0", false, 6, 6, true)]
	[InlineData("Level1", true, 6, int.MaxValue, true)]
	[InlineData("Level1", false, 1, 1, false)]
	public void AtNoHealthTheFailedPopupOpensAndContinueCostsTwoStaminaOutsideTutorialAndPremium(string scene, bool premium, int stamina, int staminaAfter, bool continued)
	{
		// Level0 is loaded with level number 0 and every other scene with 1; OneHealth makes the
		// single hit below fatal.
		InLevel.Load(scene, scene == "Level0" ? 0 : 1, OneHealth);
		StoreGoods.Stamina.ResetBalance(stamina);
		StoreGoods.StaminaTime.ResetBalance(1);
		// Stamina.Value then reads int.MaxValue, and a continue takes nothing from it.
		if (premium)
			Stamina.IsPremiumMode = true;
		InLevel.Swipe(new Vector2(0f, 50f));
		// Touching the checkpoint at x 10 makes it the place the player comes back to.
		Scenes.PlayerTouches("Checkpoint");
		InLevel.Hit(InLevel.Enemy(1f));
		Host.Frames(3);
		GameObject failed = InLevel.Child("UICanvases/LevelFailed", "LevelFailedPopup");
		Assert.True(failed.activeSelf);
		// The failed popup pauses the game with a time scale of 0.
		Assert.Equal(0f, Time.timeScale);

		Scenes.Tap("ContinueButton");
		// Rows: 6 stamina drop to 4 in Level1, stay 6 in the tutorial, and premium reads
		// int.MaxValue; with 1 stamina the continue fails and the out-of-stamina popup opens.
		Assert.Equal(staminaAfter, Stamina.Value);
		Assert.Equal(!continued, failed.activeSelf);
		Assert.Equal(!continued, InLevel.Child("UICanvases/LevelFailed", "OutOfStaminaPopup").activeSelf);
		if (continued) {
			// A continue restores full health, here the single point set by OneHealth, puts the
			// player at the checkpoint and sets the time scale back to 1.
			Assert.Equal(1, Damage.Health);
			Assert.Equal(new Vector3(10f, 0.5f, 0f), InLevel.Form.Position);
			Assert.True(((Component)InLevel.Form).gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void DeathOutsideTheWaterLeavesTheJellyDragAsItWas()
	{
		LevelScene level = InLevel.Load(extra: built => {
			OneHealth(built);
			built.Control.JellySprite.Drag = 0.5f;
			// The pool lies far away at x 50, so the player dies out of the water and the jelly's
			// drag of 0.5 must survive the death.
			Scenes.Go("Pool", null, typeof(BoxCollider2D), typeof(Water)).transform.position = new Vector3(50f, 0f, 0f);
		});
		InLevel.Swipe(new Vector2(0f, 50f));
		InLevel.Hit(InLevel.Enemy(1f));
		Host.Frames(3);

		Assert.True(InLevel.Child("UICanvases/LevelFailed", "LevelFailedPopup").activeSelf);
		Assert.Equal(0.5f, level.Control.JellySprite.Drag);
	}
}
