/*
 * Pins down the numeric rules the job tests rest on by setting truck, enemy and weapon fields
 * directly or calling rule methods with chosen points. Between set-up and check there is little or
 * no Play, so each rule is seen apart from the rest of the game.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void BoostMeter_DelayRunsFasterWhileShootingAndBoostBeatsShooting()
	{
		Play(Frame);
		theTruck.fBoost_CurrentPower = 0f;
		// With a 2 s recharge delay, holding J keeps power at 0 at 0.45 s but has it at 0.15 to
		// 0.25 by 0.7 s.
		theTruck.fBoost_RechargeTimer = 2f;
		Play(0.45f, KeyCode.J);
		Assert.Equal(0f, theTruck.fBoost_CurrentPower);
		Play(0.25f, KeyCode.J);
		Assert.InRange(theTruck.fBoost_CurrentPower, 0.15f, 0.25f);
		// Holding both keys engages boost and not shooting.
		Play(Frame, KeyCode.Q, KeyCode.J);
		Assert.True(theGame.bBoostEngaged);
		Assert.False(theGame.bShotEngaged);
	}

	[Fact]
	public void TruckSpeed_PenaltySlowsAndDecaysToZero()
	{
		Play(Frame);
		// Speed is 10 less the full penalty of 2; a penalty of 0.1 then decays to exactly 0 within
		// 0.2 s.
		theTruck.fSpeedPenalty = 2f;
		Play(Frame);
		Assert.Equal(8f, theGame.fTruckSpeed);
		theTruck.fSpeedPenalty = 0.1f;
		Play(0.2f);
		Assert.Equal(0f, theTruck.fSpeedPenalty);
		Assert.Equal(10f, theGame.fTruckSpeed);
	}

	[Fact]
	public void TruckWeapon_NeedsMoreChargeThanItsThresholdAndTargetsInsideItsArc()
	{
		TruckWeapon mainGun = Gun("MainGun");
		TruckWeapon leftTurret = theGuns.ExtraTurret_01.GetComponent<TruckWeapon>();
		// The turret needs strictly more than 0.2 charge: 0.2 fails, 0.201 passes.
		Assert.False(leftTurret.HasEnoughChargeToFire(0.2f));
		Assert.True(leftTurret.HasEnoughChargeToFire(0.201f));
		Assert.True(mainGun.IsTargetInFiringArc(new Vector3(3f, -3.9f, 0f)));
		// The main gun's arc takes (3, -3.9) but not (0, -4.1).
		Assert.False(mainGun.IsTargetInFiringArc(new Vector3(0f, -4.1f, 0f)));
		// The arc is judged from the gun, which rides on the truck away from the world origin.
		theTruck.transform.position = new Vector3(3f, -3f, 0f);
		Assert.True(leftTurret.IsTargetInFiringArc(new Vector3(1f, -1f, 0f)));
		Assert.False(leftTurret.IsTargetInFiringArc(new Vector3(4.5f, -2.5f, 0f)));
	}

	[Fact]
	public void EnemyManager_PicksInTheConeAndPrefersFewerLocks()
	{
		EnemyBase behind = Place("Enemy_RearBiker", -2f, -2f).GetComponent<EnemyBase>();
		EnemyBase ahead = Place("Enemy_RearBiker", 1f, 2f).GetComponent<EnemyBase>();
		Play(Frame);
		Vector3 vFrom = Vector3.zero, vUp = Vector3.up;
		// Closeness is judged from the caller's location, not from the manager's.
		Assert.Same(behind, theEnemies.GimmeSomethingToKill(new Vector3(-2f, -1f, 0f), vUp, false));
		// With true only the biker ahead qualifies, and each pick adds a lock to it.
		Assert.Same(ahead, theEnemies.GimmeSomethingToKill(vFrom, vUp, true));
		Assert.Same(ahead, theEnemies.GimmeSomethingToKill(vFrom, vUp, true));
		Assert.Equal(2, ahead.iNumWeaponLocksOnMe);
		// With false the lock-free biker behind wins over the nearer one holding two locks; the
		// next call goes back to the ahead biker, giving it a third lock.
		Assert.Same(behind, theEnemies.GimmeSomethingToKill(vFrom, vUp, false));
		Assert.Same(ahead, theEnemies.GimmeSomethingToKill(vFrom, vUp, false));
		Assert.Equal(3, ahead.iNumWeaponLocksOnMe);
	}

	[Fact]
	public void Flame_StaysAfterItsHitAndDamagesAgainEachTick()
	{
		GameObject biker = Place("Enemy_RearBiker", 2f, -1f);
		EnemyBase enemy = biker.GetComponent<EnemyBase>();
		Play(Frame);
		GameObject flame = Place(theGuns.FlameThrower_01.GetComponent<TruckWeapon>().Prefab_Projectile, 2f, biker.transform.position.y);
		Play(Frame);
		// One flame hit takes 0.5 health, 5 to 4.5; after 17 more frames a second hit has taken it
		// to 4, while the flame itself remains.
		Assert.Equal(4.5f, enemy.fCurrentHealth);
		// Kept on the shoved enemy, the flame hits again once DamageEveryThisOften (0.25 s) has passed.
		for (int i = 1; i <= 17; ++i) {
			flame.transform.position = biker.transform.position;
			Play(Frame);
			if (i == 12) {
				Assert.Equal(4.5f, enemy.fCurrentHealth);
			}
		}
		Assert.False(flame == null);
		Assert.Equal(4f, enemy.fCurrentHealth);
	}
}
