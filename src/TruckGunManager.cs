using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Fires the truck's weapons in turn while shoot is mashed, spending shot power.
/// </summary>
public class TruckGunManager : MonoBehaviour {

	public List<TruckWeapon>	allGuns;

	private int					iShootingIndex;

	private float				fDelayBetweenShots;
	private float				fShotTimer;

	private PlayerTruck			theTruck;

	private EnemyManager		theEnemyManager;

	private GameManager			theGame;

	public GameObject			ExtraTurret_01;
	public GameObject			ExtraTurret_02;
	public GameObject			FlameThrower_01;
	public GameObject			FlameThrower_02;
	public GameObject			RocketLawnchair_01;
	public GameObject			RocketLawnchair_02;

	void	Start ()
	{
		theTruck = GameObject.Find("PlayerTruck").GetComponent<PlayerTruck>();
		theEnemyManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();

		ExtraTurret_01.SetActive(false);
		ExtraTurret_02.SetActive(false);
		FlameThrower_01.SetActive(false);
		FlameThrower_02.SetActive(false);
		RocketLawnchair_01.SetActive(false);
		RocketLawnchair_02.SetActive(false);
	}

	private void	UpdateGunsOnMe()
	{
		// NOTE: This MUST be done every frame because the order of the guns can switch up if you
		// enable something (such as the extra turrets need to get 'baked' into this structure
		// or else all sorts of edge cases happen)
		allGuns = new List<TruckWeapon>(GetComponentsInChildren<TruckWeapon>());

		foreach (TruckWeapon gun in allGuns)
		{
			// Drop a target that has left this gun's arc, then pick the nearest in-arc enemy by
			// squared distance from the gun.
			if (gun.CurrentlyTrackedEnemy != null &&
			    gun.IsTargetInFiringArc(gun.CurrentlyTrackedEnemy.transform.position) == false)
			{
				gun.CurrentlyTrackedEnemy = null;
			}

			if (gun.CurrentlyTrackedEnemy == null)
			{
				float	fClosestDistance = float.MaxValue;
				EnemyBase	closestEnemy = null;

				foreach (EnemyBase enemy in theEnemyManager.allEnemies)
				{
					// Destroyed enemies may still be listed, so nulls are skipped.
					if (enemy == null)
						continue;

					if (gun.IsTargetInFiringArc(enemy.transform.position) == false)
						continue;

					Vector3		delta = enemy.transform.position - gun.transform.position;
					if (delta.sqrMagnitude < fClosestDistance)
					{
						fClosestDistance = delta.sqrMagnitude;
						closestEnemy = enemy;
					}
				}

				if (closestEnemy != null)
				{
					gun.CurrentlyTrackedEnemy = closestEnemy.gameObject;
				}
			}
		}
	}

	// Update is called once per frame
	void	Update ()
	{
		UpdateGunsOnMe();

		if (allGuns == null ||
		    allGuns.Count == 0)
		{
			return;
		}

		if (theGame.IsShootBeingMashed() == false)
		{
			return;
		}

		// Baseline time it would take to charge a shot of each gun.
		// Having more guns reduces this natural recharge rate but allows you to ham away at the button for
		// better dps, where specific guns continue to have a cooldown.  basically you can spam click the
		// shoot button to DDOS the tinfoil hats but you can never do more than 1 burst per gun within the
		// natural recharge rate of that gun
		fDelayBetweenShots = theTruck.Shot_BaseShotSpeedWithOneGun / allGuns.Count;

		// calculate speed bonus if we hold down fire
		float	fRatio = (theTruck.fShot_CurrentPower / theTruck.Shot_MaxPower);
		// At 70% power or more it becomes up to 20, so the timer runs up to 21x real time.
		float	fGunSpeedBonus = fRatio * 4;

		if (fRatio >= 0.7f)
		{
			fGunSpeedBonus *= 5f;
		}
		// don't allow overheat
		else if (fDelayBetweenShots < 0.2f)
		{
			fDelayBetweenShots = 0.2f;
		}


		// tick down shoot counter
		fShotTimer += Time.deltaTime  +  Time.deltaTime * fGunSpeedBonus;
		if (fShotTimer > fDelayBetweenShots)
		{
			// NOTE : we want to keep track of the last gun that burstfired so we can cycle weapons effectively
			// doesn't do a true round robin, but kinda fires in sequence-ish order.
			if (iShootingIndex >= allGuns.Count)
			{
				iShootingIndex = 0;
			}

			// A gun without enough charge is skipped but the index still advances, so the next gun
			// is tried next time.
			if (allGuns[iShootingIndex].HasEnoughChargeToFire(theTruck.fShot_CurrentPower) == true)
			{
				allGuns[iShootingIndex].StartBurst();
				fShotTimer = 0;
			}


			iShootingIndex ++;
		}

		// drain this puppy
		theTruck.fShot_CurrentPower -= Time.deltaTime;
		if (theTruck.fShot_CurrentPower < 0)
		{
			theTruck.fShot_CurrentPower = 0;
		}
	}
}
