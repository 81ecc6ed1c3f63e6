/*
 * Drives the whole game through the shared GameTest base, one test per thing a player sees the
 * game do. Each test advances play with Play, sometimes while holding keys. It then checks the
 * game, truck, guns and enemies through fields the base exposes, together with counts of logged
 * sounds, drawn GUI items and named scene objects. Place drops a prefab at a point, so hits, rams
 * and targets can be set up without waiting for waves. Steps inside a test build on the state left
 * by the earlier ones, and many checks rest on the cruising speed of 10 seen in the start test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, as a player plays it.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void Start_ShowsWaveOneIntroRaisesScoreAndShowsSpeed()
	{
		// The first frame alone brings up the wave 1 intro, with its ten-second message timer
		// barely started, hence the 9.9 to 10 range.
		Play(Frame);
		Assert.Equal(new[] { "wave1Intro" }, Drawn("Label", true));
		Assert.InRange(theGame.fShowMessageTextureTimer, 9.9f, 10f);
		// Score rises by at least one every frame even when nothing is hit; the exact score sums
		// in later tests include this per-frame point.
		for (int i = 0; i < 5; ++i) {
			int iScore = theGame.iScore;
			Play(Frame);
			Assert.True(theGame.iScore >= iScore + 1);
		}
		// The second plain label is the speed readout: at truck speed 10 it must read between 1000
		// and 1005 kM/ParSec, that is, speed times 100 with a small upward allowance.
		float fShown = float.Parse(Drawn("Label", false)[1].Replace("kM/ParSec", ""), CultureInfo.InvariantCulture);
		Assert.InRange(fShown, theGame.fTruckSpeed * 100f - 0.01f, theGame.fTruckSpeed * 100f + 5.01f);
		Assert.Equal(1000f, theGame.fTruckSpeed * 100f, 1);
	}

	[Fact]
	public void Boost_DrainsLiftsScrollsScoresAndRefillsAfterDelay()
	{
		// One frame of Q right at the start engages nothing, and 4.5 s later the boost meter sits
		// full at 1.
		Play(Frame, KeyCode.Q);
		Assert.False(theGame.bBoostEngaged);
		Play(4.5f);
		Assert.Equal(1f, theTruck.fBoost_CurrentPower);

		// Holding Q for half a second drains about half the meter (0.48 to 0.52), so a full meter
		// lasts roughly a second, while the boost value climbs past 4.
		Play(0.5f, KeyCode.Q);
		Assert.True(theGame.bBoostEngaged);
		Assert.InRange(theTruck.fBoost_CurrentPower, 0.48f, 0.52f);
		Assert.True(theTruck.fBoostValue > 4f);
		GameObject ball = Place("Obstacle_SpikeBall", 3f, 8f);
		Play(Frame, KeyCode.Q);
		float fY = ball.transform.position.y;
		int iScore = theGame.iScore;
		Play(Frame, KeyCode.Q);
		// With boost value above 4, one frame's scroll must exceed (baseline + 4) × Frame, so
		// boosting adds to how fast obstacles pass.
		Assert.True(fY - ball.transform.position.y > (theGame.BaselineTruckSpeed + 4f) * Frame);
		// A boosted frame scores exactly 6; the boosted ram test adds its 200 on top of this same
		// 6.
		Assert.Equal(iScore + 6, theGame.iScore);
		Assert.Equal(1, Lines("sound PlayerTruck: clip_ramStart"));
		Assert.Equal(1, Count("arc_boostParticles(Clone)"));
		SpriteRenderer flame = theTruck.Boost_BoostSpriteRenderer;
		Assert.True(flame.enabled);
		float fGreen = flame.color.g;
		Play(0.25f, KeyCode.Q);
		// The flame sprite's green channel keeps falling while boost is held.
		Assert.True(flame.color.g < fGreen);

		// After release the flame is hidden and the boost particles are gone, yet no stop sound
		// has played.
		Play(0.2f);
		Assert.False(flame.enabled);
		Assert.Equal(0, Count("arc_boostParticles(Clone)"));
		Assert.Equal(0, Lines("sound PlayerTruck: clip_ramStop"));
		float fPower = theTruck.fBoost_CurrentPower;
		// Recharge waits after release: the meter is unchanged 1.7 s later but has gained more
		// than 0.1 by 2.2 s.
		Play(1.7f);
		Assert.Equal(fPower, theTruck.fBoost_CurrentPower);
		Play(0.5f);
		Assert.True(theTruck.fBoost_CurrentPower > fPower + 0.1f);

		Play(1f, KeyCode.Q);
		// The stop sound first appears after this last held second, along with a second start
		// sound.
		Assert.Equal(1, Lines("sound PlayerTruck: clip_ramStop"));
		Assert.Equal(1, Lines("sound PlayerTruck: clip_ramStart") - 1);
	}

	[Fact]
	public void Shoot_FiresActiveGunsInTurnSkippingUnchargedOnesAndSpendsShotPower()
	{
		Play(Frame);
		// With the turrets active, each frame of J fires the next gun in turn.
		theTruck.ActivateMoreTurrets();
		Play(Frame);
		int[] launches = new int[4];
		for (int i = 1; i < 4; ++i) {
			Play(Frame, KeyCode.J);
			launches[i] = Lines("sound Bullet(Clone): clip_launchClip");
		}
		// The main gun fires one shot, then each turret three (its two spread angles).
		Assert.Equal(new[] { 0, 1, 4, 7 }, launches);
		// A further 0.2 s of J leaves the shot meter at 0.75.
		Play(0.2f, KeyCode.J);
		Assert.Equal(0.75f, theTruck.fShot_CurrentPower, 3);

		// At 0.15 power only the main gun (0.05) has enough charge: no spread shots.
		int iLaunched = Lines("sound Bullet(Clone): clip_launchClip");
		// Power is forced back to 0.15 every frame, so only the charge rule decides; fewer than 3
		// launches in any frame means no turret fired, while the rising total shows the main gun
		// kept firing.
		for (int i = 0; i < 120; ++i) {
			theTruck.fShot_CurrentPower = 0.15f;
			Play(Frame, KeyCode.J);
			int iNow = Lines("sound Bullet(Clone): clip_launchClip");
			Assert.True(iNow - iLaunched < 3);
			iLaunched = iNow;
		}
		Assert.True(iLaunched > 7);

		// Without J the shot meter regains 0.18 a second: 0.2 becomes 0.38 after 1 s.
		theTruck.fShot_CurrentPower = 0.2f;
		Play(1f);
		Assert.Equal(0.38f, theTruck.fShot_CurrentPower, 2);
		theTruck.fShot_CurrentPower = 0.2f;
		theTruck.fBoost_CurrentPower = 1f;
		// While boosting it refills much faster: 0.2 becomes 0.56 in 0.25 s, a gain of 0.36.
		Play(0.25f, KeyCode.Q);
		Assert.Equal(0.56f, theTruck.fShot_CurrentPower, 2);
	}

	[Fact]
	public void ShotsHit_DamageShoveAndKillAnEnemyOnce()
	{
		GameObject biker = Place("Enemy_RearBiker", 2f, -1f);
		EnemyBase enemy = biker.GetComponent<EnemyBase>();
		Play(Frame);
		float fY = biker.transform.position.y;
		// One main-gun bullet takes the biker from 5 to 4 health, shoves it up more than 0.2,
		// leaves one impact particle and is itself removed.
		Place(Gun("MainGun").Prefab_Projectile, biker.transform.position.x, fY);
		Play(Frame);
		Assert.Equal(4f, enemy.fCurrentHealth);
		Assert.True(biker.transform.position.y - fY > 0.2f);
		Assert.Equal(1, Count("Particle_Impact(Clone)"));
		Assert.Equal(0, Count("Bullet(Clone)"));

		int iScore = theGame.iScore;
		// Five bullets in one frame exceed the 4 health left, yet the kill pays once: 1000 plus
		// the frame's base point, one explosion decal and one death sound.
		for (int i = 0; i < 5; ++i) {
			Place(Gun("MainGun").Prefab_Projectile, biker.transform.position.x, biker.transform.position.y);
		}
		Play(Frame);
		Assert.True(enemy == null);
		Assert.Equal(iScore + 1000 + 1, theGame.iScore);
		Assert.Equal(1, Count("Decal_Explosion(Clone)"));
		Assert.Equal(1, Lines("sound GameManager: clip_onDeath"));
	}

	[Fact]
	public void RamObstacles_BoostedScoresAndSpeedsUpUnboostedIsPenalised()
	{
		Play(Frame);
		theTruck.fBoost_CurrentPower = 1f;
		Play(2 * Frame, KeyCode.Q);
		int iScore = theGame.iScore;
		// Placed right on the truck while boosting, so the next frame rams it.
		GameObject ball = Place("Obstacle_SpikeBall", theTruck.transform.position.x, theTruck.transform.position.y);
		Play(Frame, KeyCode.Q);
		Assert.True(ball == null);
		// A boosted ram scores 200 plus the boosted frame's 6 and lifts the baseline speed from 10
		// to 10.1.
		Assert.Equal(iScore + 200 + 6, theGame.iScore);
		Assert.Equal(10.1f, theGame.BaselineTruckSpeed, 4);
		Assert.Equal(1, Lines("sound PlayerTruck: clip_hitAndFast"));
		Assert.Equal(1, Count("Particle_ObstacleImpact(Clone)"));
		GameObject decal = GameObject.Find("Decal_Obstacle(Clone)");
		// The obstacle's decal carries the death particle system as a child.
		Assert.Equal("Particle_ForDecalOnDeath(Clone)", decal.transform.GetComponentInChildren<ParticleSystem>().name);

		Play(1f);
		// An unboosted ram still destroys the wall but sets a penalty of 1, already decayed by one
		// frame when checked.
		GameObject wall = Place("Obstacle_SpikeWall", theTruck.transform.position.x, theTruck.transform.position.y);
		Play(Frame);
		Assert.True(wall == null);
		Assert.Equal(1f - Frame, theTruck.fSpeedPenalty, 4);
		Assert.Equal(1, Lines("sound PlayerTruck: clip_hitAndSlow"));
		float fShake = 0f;
		// Over 30 frames the drawn x strays more than 0.021 from the actual position: the hit
		// shakes the truck.
		for (int i = 0; i < 30; ++i) {
			Play(Frame);
			fShake = Math.Max(fShake, Math.Abs(theTruck.transform.position.x - theTruck.vActualTruckPosition.x));
		}
		Assert.True(fShake > 0.021f);
	}

	[Fact]
	public void RamEnemies_KillsThemBoostedSpeedsUpUnboostedIsPenalised()
	{
		Play(Frame);
		// An unboosted ram kills the enemy but costs a 0.5 penalty; the boosted one after it
		// raises the baseline with no penalty.
		GameObject biker = Place("Enemy_RearBiker", theTruck.transform.position.x, theTruck.transform.position.y);
		Play(Frame);
		Assert.True(biker.GetComponent<EnemyBase>().bIsDead);
		Assert.Equal(0.5f - Frame, theTruck.fSpeedPenalty, 4);

		Play(1f);
		theTruck.fBoost_CurrentPower = 1f;
		Play(2 * Frame, KeyCode.Q);
		biker = Place("Enemy_RearBiker", theTruck.transform.position.x, theTruck.transform.position.y);
		Play(Frame, KeyCode.Q);
		Assert.True(biker.GetComponent<EnemyBase>().bIsDead);
		Assert.Equal(10.1f, theGame.BaselineTruckSpeed, 4);
		Assert.Equal(0f, theTruck.fSpeedPenalty);
	}

	[Fact]
	public void Drive_DriftsBobsStaysInCanyonVeersFromObstaclesAndRollsTheCamera()
	{
		Transform camera = Camera.main.transform;
		float fMinX = 0f, fMaxX = 0f, fMinY = 0f, fMaxY = -10f;
		for (int i = 0; i < 600; ++i) {
			float fX = theTruck.transform.position.x;
			Play(Frame);
			// The camera rolls 1.25 degrees per unit of the truck's x from before the frame: at x
			// = 2 the up vector's x is sin 2.5°, about 0.0436.
			Assert.Equal(MathF.Sin(1.25f * fX * MathF.PI / 180f), camera.up.x, 3);
			Vector3 vTruck = theTruck.transform.position;
			fMinX = Math.Min(fMinX, vTruck.x);
			fMaxX = Math.Max(fMaxX, vTruck.x);
			fMinY = Math.Min(fMinY, vTruck.y);
			fMaxY = Math.Max(fMaxY, vTruck.y);
		}
		// With no input the truck drifts more than 0.2 to each side and bobs more than 0.8
		// vertically.
		Assert.True(fMinX < -0.2f && fMaxX > 0.2f);
		Assert.True(fMaxY - fMinY > 0.8f);
		// An x of 9 is pulled back to 4.25 within one frame, the same canyon edge enemies are held
		// to.
		theTruck.vActualTruckPosition.x = 9f;
		Play(Frame);
		Assert.Equal(4.25f, theTruck.vActualTruckPosition.x);

		// An obstacle's navigation zone to the right pushes the truck left, unless it boosts.
		foreach (bool bBoost in new[] { false, true }) {
			// Position and impetus are reset just before the checked frame, so only the wall's
			// zone acts: unboosted the impetus becomes -2, boosted it stays 0.3.
			theTruck.vActualTruckPosition.x = 0f;
			theTruck.fBoost_CurrentPower = 1f;
			KeyCode[] keys = bBoost ? new[] { KeyCode.Q } : new KeyCode[0];
			Play(Frame, keys);
			Place("Obstacle_SpikeWall", theTruck.transform.position.x + 1.5f, theTruck.transform.position.y);
			Play(Frame, keys);
			theTruck.vActualTruckPosition.x = 0f;
			theTruck.vTruckNavigationImpetus.x = 0.3f;
			Play(Frame, keys);
			Assert.Equal(bBoost ? 0.3f : -2f, theTruck.vTruckNavigationImpetus.x);
			Play(1f);
		}
	}

	[Fact]
	public void Waves_SpawnShowMessagesAndUpgradeOnTime()
	{
		// The first spike ball appears between 4.95 and 5.1 s.
		Play(4.95f);
		Assert.Equal(0, Count("Obstacle_SpikeBall(Clone)"));
		Play(0.15f);
		Assert.Equal(1, Count("Obstacle_SpikeBall(Clone)"));
		// The ramming message at 6 s ends that frame's pass: the spike ball due then comes a frame later.
		while (theGame.texMessage.name != "tex_ExplainRamming") {
			Play(Frame);
		}
		Assert.Equal(1, Count("Obstacle_SpikeBall(Clone)"));
		Play(Frame);
		Assert.Equal(2, Count("Obstacle_SpikeBall(Clone)"));
		// Eight seconds after the ramming message its second page shows, spike walls follow a
		// second later, and ten seconds on, at least three buggies and nothing else are out.
		Play(8f);
		Assert.Equal("tex_ExplainRamming_02", theGame.texMessage.name);
		Play(1f);
		Assert.True(Count("Obstacle_SpikeWall(Clone)") > 0);
		Play(10f);
		EnemyBase[] buggies = theEnemies.GetComponentsInChildren<EnemyBase>();
		Assert.True(buggies.Length >= 3);
		Assert.All(buggies, b => Assert.Equal("Enemy_Buggy(Clone)", b.name));

		// Each upgrade clears the enemies, activates a mount pair, shows the next wave intro and
		// raises the baseline to 12, 14, then 18.
		PlayToUpgrade(14.8f, theGuns.ExtraTurret_01, theGuns.ExtraTurret_02, "wave2Intro", 12f);
		Assert.Empty(theEnemies.GetComponentsInChildren<EnemyBase>());
		Play(30f);
		// Thirty seconds into wave 2 at least one enemy swoops from behind.
		Assert.Contains(theEnemies.GetComponentsInChildren<EnemyBase>(), e => e.bSwoopFromBehind);
		PlayToUpgrade(7.8f, theGuns.FlameThrower_01, theGuns.FlameThrower_02, "wave3Intro", 14f);
		PlayToUpgrade(24.7f, theGuns.RocketLawnchair_01, theGuns.RocketLawnchair_02, "wave4Intro", 18f);
	}

	/// <summary>
	/// Plays until just past an upgrade, with both meters emptied just before it.
	/// </summary>
	void PlayToUpgrade(float fSeconds, GameObject mount1, GameObject mount2, string sIntro, float fBaseline)
	{
		Play(fSeconds);
		Assert.False(mount1.activeSelf);
		// Both meters are emptied first, so the full readings afterwards prove the upgrade
		// refilled them.
		theTruck.fShot_CurrentPower = theTruck.fBoost_CurrentPower = 0f;
		Play(0.3f);
		Assert.True(mount1.activeSelf && mount2.activeSelf);
		Assert.Equal(sIntro, theGame.texMessage.name);
		Assert.Equal(fBaseline, theGame.BaselineTruckSpeed);
		Assert.Equal(theTruck.Shot_MaxPower, theTruck.fShot_CurrentPower);
		Assert.Equal(theTruck.Boost_MaxPower, theTruck.fBoost_CurrentPower);
	}

	[Fact]
	public void Enemies_SwoopAvoidFadeShovesStayInCanyonAndFallBackOnBoost()
	{
		GameObject buggy = Place("Enemy_Buggy", 0f, 12f);
		EnemyBase enemy = buggy.GetComponent<EnemyBase>();
		GameObject biker = Place("Enemy_RearBiker", theTruck.transform.position.x + 0.5f, -9f);
		Play(Frame);
		// Placed at 12, the buggy is at 7 − 3 × Frame after one frame, so its swoop starts from 7
		// moving down 3 units a second.
		Assert.Equal(7f - 3f * Frame, buggy.transform.position.y, 4);
		List<EEnemySwoopState> states = new List<EEnemySwoopState> { enemy.swoopStateEnum };
		for (int i = 0; i < 600; ++i) {
			Play(Frame);
			if (states.Last() != enemy.swoopStateEnum) {
				states.Add(enemy.swoopStateEnum);
			}
			// By frame 18 the biker behind is pushed away to the right; by frame 90 it has come up
			// past -4 while staying more than 1 unit from the truck sideways.
			if (i == 18) {
				Assert.True(biker.GetComponent<EnemyBase>().vMoveImpetus.x > 0f);
			}
			if (i == 90) {
				Assert.True(biker.transform.position.y > -4f);
				Assert.True(Math.Abs(biker.transform.position.x - theTruck.transform.position.x) > 1f);
			}
		}
		// One full swoop cycle, in, hold, out, then in again, must occur within the 600 frames.
		Assert.Equal(new[] { EEnemySwoopState.swooping_in, EEnemySwoopState.maintaining, EEnemySwoopState.swooping_out, EEnemySwoopState.swooping_in }, states.Take(4));
		Assert.False(biker == null);

		float[] shoved = new float[4];
		// An upward shove of 6 moves the buggy 0.1 beyond its own motion in the first frame and
		// has died out by the fourth.
		enemy.AddForceFromOutside(new Vector3(0f, 6f, 0f));
		for (int i = 0; i < 4; ++i) {
			float fExpected = buggy.transform.position.y + enemy.vMoveImpetus.y * Frame;
			Play(Frame);
			shoved[i] = buggy.transform.position.y - fExpected;
		}
		Assert.Equal(0.1f, shoved[0], 3);
		Assert.Equal(0f, shoved[3], 4);

		// Even a sideways shove of 600 leaves the buggy at the canyon edge, -4.25.
		enemy.AddForceFromOutside(new Vector3(-600f, 0f, 0f));
		Play(Frame);
		Assert.Equal(-4.25f, buggy.transform.position.x);

		// With boost value 8 the enemy falls back: its extra drop over one frame matches (8 − 8 ×
		// Frame) × Frame.
		theTruck.fBoostValue = 8f;
		float fStill = buggy.transform.position.y + enemy.vMoveImpetus.y * Frame;
		Play(Frame);
		Assert.Equal((8f - 8f * Frame) * Frame, fStill - buggy.transform.position.y, 3);
	}

	[Fact]
	public void Targeting_GunsTrackInArcSpreadAddsShotsRocketsDriftThenHome()
	{
		Play(Frame);
		// Nearest to the gun, not to the middle of the truck.
		Vector3 vGun = Gun("MainGun").transform.position;
		// This biker is 1.2 from the gun; the other is √(1.5² + 0.6²), about 1.62, away.
		GameObject nearGun = Place("Enemy_RearBiker", vGun.x, vGun.y + 1.2f);
		Place("Enemy_RearBiker", vGun.x + 1.5f, vGun.y - 0.6f);
		Play(2 * Frame);
		Assert.Same(nearGun, Gun("MainGun").CurrentlyTrackedEnemy);
		theEnemies.KillAll();
		Play(Frame);

		theTruck.ActivateMoreTurrets();
		// The left turret and main gun track a biker at x -3 while the right turret tracks
		// nothing; shoved to the right, the biker passes to the right turret.
		GameObject biker = Place("Enemy_RearBiker", -3f, -2f);
		Play(2 * Frame);
		Assert.Same(biker, Gun("ExtraTurret_01").CurrentlyTrackedEnemy);
		Assert.Null(Gun("ExtraTurret_02").CurrentlyTrackedEnemy);
		Assert.Same(biker, Gun("MainGun").CurrentlyTrackedEnemy);
		biker.GetComponent<EnemyBase>().AddForceFromOutside(new Vector3(600f, 0f, 0f));
		Play(2 * Frame);
		Assert.Null(Gun("ExtraTurret_01").CurrentlyTrackedEnemy);
		Assert.Same(biker, Gun("ExtraTurret_02").CurrentlyTrackedEnemy);

		int iLaunched = Lines("sound Bullet(Clone): clip_launchClip");
		// StartBurst launches a turret's three shots at once, with no Play needed.
		Gun("ExtraTurret_02").StartBurst();
		Assert.Equal(iLaunched + 3, Lines("sound Bullet(Clone): clip_launchClip"));

		theEnemies.KillAll();
		theTruck.ActivateRocketLawnchair();
		Play(Frame);
		EnemyBase fewest = Place("Enemy_RearBiker", 3f, -1f).GetComponent<EnemyBase>();
		EnemyBase locked = Place("Enemy_RearBiker", -1f, -1f).GetComponent<EnemyBase>();
		// Two locks on the nearer biker send the rocket to the other one, though it first heads
		// left at 2 or less.
		locked.iNumWeaponLocksOnMe = 2;
		Gun("RocketLawnchair_01").StartBurst();
		Projectile_MultiStageRocket rocket = GameObject.Find("Rocket(Clone)").GetComponent<Projectile_MultiStageRocket>();
		Assert.True(rocket.vDirection.x < 0f && rocket.fSpeed <= 2f);
		Play(0.8f);
		// A biker holding two locks, placed in the rocket's path, keeps its 5 health.
		EnemyBase inTheWay = Place("Enemy_RearBiker", rocket.transform.position.x, rocket.transform.position.y).GetComponent<EnemyBase>();
		inTheWay.iNumWeaponLocksOnMe = 2;
		Play(0.5f);
		Assert.Equal(5f, inTheWay.fCurrentHealth);
		// Once past speed 20 the rocket points at its target within a dot product of 0.99, that
		// target holds one lock, and it still speeds up.
		while (rocket.fSpeed < 20f) {
			Play(Frame);
		}
		Vector3 vToTarget = (fewest.transform.position - rocket.transform.position).normalized;
		Assert.True(Vector3.Dot(vToTarget, rocket.vDirection) > 0.99f);
		Assert.Equal(1, fewest.iNumWeaponLocksOnMe);
		float fSpeed = rocket.fSpeed;
		Play(Frame);
		Assert.True(rocket.fSpeed > fSpeed);
	}

	[Fact]
	public void Scrolling_MovesWithTruckSpeedRemovesBelowTenFadesTracksLeapfrogsWalls()
	{
		// The two walls, 12 apart, swap order every 1.2 s; at speed 10 that is 12 units, so the
		// lower wall is moved above the other.
		GameObject[] walls = Host.scene.Where(go => go.name == "Wall").ToArray();
		Play(1.2f);
		Assert.InRange(walls[0].transform.position.y - walls[1].transform.position.y, 11.8f, 12.01f);
		Play(1.2f);
		Assert.InRange(walls[1].transform.position.y - walls[0].transform.position.y, 11.8f, 12.01f);

		GameObject ball = Place("Obstacle_SpikeBall", 3f, 5f);
		GameObject low = Place("Obstacle_SpikeBall", 3f, -9.95f);
		Play(Frame);
		float fY = ball.transform.position.y;
		Play(Frame);
		// Obstacles scroll down by truck speed × Frame each frame, and one placed at -9.95 is
		// removed once it passes -10.
		Assert.Equal(fY - theGame.fTruckSpeed * Frame, ball.transform.position.y, 4);
		Assert.True(low == null);

		// After 0.4 s the newest tire track has moved about 4 (10 × 0.4) and faded to alpha 0.3 to
		// 0.5; by 1 s it is gone, and no track lies below -10.
		GameObject track = Host.scene.Last(go => go.name == "TireTrack(Clone)");
		fY = track.transform.position.y;
		Play(0.4f);
		Assert.InRange(track.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.5f);
		Assert.InRange(fY - track.transform.position.y, 3.8f, 4.2f);
		Play(0.6f);
		Assert.True(track == null);
		Assert.DoesNotContain(Host.scene, go => go.name == "TireTrack(Clone)" && go.transform.position.y < -10f);
	}


	[Fact]
	public void StaticAndGameOver_BurstsThenEndlessStaticIgnoresKeysAndShowsGameOver()
	{
		// No static occurs for 122.9 s; then six bursts come, five short sounds and one long, with
		// static labels drawn and static mode ending between bursts.
		Play(122.9f);
		Assert.Equal(0, theGame.iStaticBurstCounts);
		bool bStaticSeen = false, bStaticEnded = false;
		while (theGame.iStaticBurstCounts < 6) {
			Play(Frame);
			bStaticSeen |= Drawn("Label", true).Any(t => t.StartsWith("static"));
			bStaticEnded |= bStaticSeen && !theGame.bStaticMode;
		}
		Assert.True(bStaticSeen && bStaticEnded);
		Assert.Equal(5, Lines("sound GameManager: clip_shortStatic"));
		Assert.Equal(1, Lines("sound GameManager: clip_longStatic"));

		theTruck.fBoost_CurrentPower = 1f;
		// Once they end, keys engage nothing and rams no longer destroy obstacles.
		Play(Frame, KeyCode.Q, KeyCode.J);
		Assert.False(theGame.bBoostEngaged || theGame.bShotEngaged);
		GameObject ball = Place("Obstacle_SpikeBall", theTruck.transform.position.x, theTruck.transform.position.y);
		Play(Frame);
		Assert.False(ball == null);
		// The game-over label appears between 3.8 and 4.1 s later, static mode returns and the
		// game-over sound plays once.
		Play(3.8f);
		Assert.DoesNotContain("tex_gameOverYeah", Drawn("Label", true));
		Play(0.3f);
		Assert.Contains("tex_gameOverYeah", Drawn("Label", true));
		Play(5f);
		Assert.True(theGame.bStaticMode);
		Assert.Equal(1, Lines("sound GameManager: clip_gameOverYeah"));
	}

	[Fact]
	public void Hud_DrawsGaugesLabelsAndMessagesForTenSeconds()
	{
		Play(5f);
		theTruck.fBoost_CurrentPower = 0.5f;
		Play(Frame);
		// At half boost the boost gauge is a single texture-coordinate draw with share 0.5.
		Assert.Equal(0.5f, Host.drawn.Single(d => d.method == "DrawTextureWithTexCoords").share, 1);
		// A full shot meter draws 32 bullet icons and 9 glows; at half power it draws 17 bullets
		// and no glow.
		Assert.Equal(32, Drawn("DrawTexture", true).Count(t => t == "tex_ShotGaugeOneBullet"));
		Assert.Equal(9, Drawn("DrawTexture", true).Count(t => t == "tex_ShotGaugeGlow"));
		theTruck.fShot_CurrentPower = 0.5f;
		Play(Frame);
		Assert.Equal(17, Drawn("DrawTexture", true).Count(t => t == "tex_ShotGaugeOneBullet"));
		Assert.DoesNotContain("tex_ShotGaugeGlow", Drawn("DrawTexture", true));
		Assert.Equal("Score: " + theGame.iScore, Drawn("Label", false)[0]);
		Assert.EndsWith("kM/ParSec", Drawn("Label", false)[1]);

		// The ramming message's second page is still shown after 9.8 more seconds and gone 0.3 s
		// later, about ten seconds in all.
		Play(9f);
		Assert.Equal(new[] { "tex_ExplainRamming_02" }, Drawn("Label", true));
		Play(9.8f);
		Assert.Equal(new[] { "tex_ExplainRamming_02" }, Drawn("Label", true));
		Play(0.3f);
		Assert.Empty(Drawn("Label", true));
	}

	[Fact]
	public void SpriteAnimation_AdvancesEachFrameDelayLoopsAndDestroysOnFinish()
	{
		SpriteRenderer tire = GameObject.Find("Tire_Left").GetComponent<SpriteRenderer>();
		List<string> shown = new List<string>();
		for (int i = 0; i < 40; ++i) {
			Play(Frame);
			if (shown.Count == 0 || shown.Last() != tire.sprite.name) {
				shown.Add(tire.sprite.name);
			}
		}
		// The tire shows its default sprite, then cycles tire_0 to tire_2, looping at least three
		// times in 40 frames.
		Assert.Equal(new[] { "sprite", "tire_0", "tire_1", "tire_2", "tire_0", "tire_1", "tire_2", "tire_0", "tire_1", "tire_2", "tire_0" }, shown.Take(11));

		Place("Enemy_Buggy", 0f, 12f);
		Play(Frame);
		// Died leaves an explosion decal whose sprite is hidden between 0.4 and 0.6 s and whose
		// object is destroyed between 1.5 and 1.7 s.
		theEnemies.GetComponentInChildren<EnemyBase>().Died();
		Play(Frame);
		GameObject explosion = GameObject.Find("Decal_Explosion(Clone)");
		SpriteRenderer sprite = explosion.GetComponent<SpriteRenderer>();
		Play(0.4f);
		Assert.True(sprite.enabled);
		Play(0.2f);
		Assert.False(sprite.enabled);
		Play(0.9f);
		Assert.False(explosion == null);
		Play(0.2f);
		Assert.True(explosion == null);
	}

	[Fact]
	public void Horn_StartsOncePerPressAndStopsOnRelease()
	{
		Play(Frame);
		Play(0.5f, KeyCode.H);
		Assert.Equal(1, Lines("sound Horn: clip_horm"));
		Assert.Equal(0, Lines("stop Horn: clip_horm"));
		// Holding H starts the horn only once; the first frame without H stops it, and a new press
		// starts it again.
		Play(Frame);
		Assert.Equal(1, Lines("sound Horn: clip_horm"));
		Assert.Equal(1, Lines("stop Horn: clip_horm"));
		Play(0.2f, KeyCode.H);
		Assert.Equal(2, Lines("sound Horn: clip_horm"));
	}
}
