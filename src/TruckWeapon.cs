using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Single weapon mount: aims at its tracked enemy or its arc direction and fires bursts of
/// projectiles.
/// </summary>
public class TruckWeapon : MonoBehaviour {

	public GameObject		Prefab_Projectile;

	// NOTE : This is the enemy we are trying to shoot at
	public GameObject		CurrentlyTrackedEnemy;

	private Vector3			vFacing;

	public bool				bShouldTrackTarget;

	public bool				bLimitedFireArc;		// if true - use the fire arc info below
															// if false - aim like a turret and anything goes!
															// (just have to be pointed at it!)

	public Vector3			vFireArcMainVector;		// the primary angle this ship faces relative to the angle of the ship when "direction = up"
	
	public bool				bIsFiring;
	
	public int				ShotsPerBurst;
	public float			DelayBetweenShots;
	private int				iShotsLeftInBurst;
	private float			fShotDelay;

	// useful for granular spread weapons like shotguns, or laser cannons that fire tiny guns attached to it
	public List<float>		AnglesToFireMultipleProjectilesFrom;

	public GameManager		theGame;

	public bool				bAlwaysRotateUp;

	public float			fRequireThisMuchChargeToFire;

	void	Start ()
	{
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();

		ResetBurst();
	}

	// Update is called once per frame
	void	Update ()
	{
		TrackTarget();

		if (bIsFiring == true)
		{
			TickDownShots();
		}
	}

	/// <summary>
	/// Fires the first shot of a burst immediately; remaining shots come from TickDownShots each
	/// DelayBetweenShots.
	/// </summary>
	public void		StartBurst()
	{
		Fire();

		// Start and each finished burst load ShotsPerBurst through ResetBurst.
		iShotsLeftInBurst --;

		if (iShotsLeftInBurst <= 0)
		{
			ResetBurst();
			bIsFiring = false;
		}
		else
		{
			bIsFiring = true;
		}
	}

	private void	ResetBurst()
	{
		iShotsLeftInBurst = ShotsPerBurst;
		fShotDelay = 0;
	}

	private void	TickDownShots()
	{
		fShotDelay -= Time.deltaTime;
		if (fShotDelay <= 0)
		{
			fShotDelay = DelayBetweenShots;

			Fire();

			iShotsLeftInBurst --;

			if (iShotsLeftInBurst <= 0)
			{
				ResetBurst();
				bIsFiring = false;
			}
		}
	}

	private void	TrackTarget()
	{
		// Normalized every frame so the field can be set to any length in the inspector.
		vFireArcMainVector.Normalize();

		// If we are supposed to track the closest enemy - point us towards the closest enemy!
		if (CurrentlyTrackedEnemy != null &&
		    bShouldTrackTarget == true)
		{
			// point yourself at the thing

			Vector3		enemyDirection = CurrentlyTrackedEnemy.transform.position - transform.position;
			enemyDirection.Normalize();

			transform.right = Vector3.Cross(enemyDirection, new Vector3(0, 0, 1));

			Debug.DrawLine(transform.position, CurrentlyTrackedEnemy.transform.position, Color.red, 0.25f);
		}


		// non tracking use the main vector of the arc
		else
		{
			transform.right = Vector3.Cross(vFireArcMainVector, new Vector3(0, 0, 1));
		}
	}

	public bool		IsTargetInFiringArc(Vector3 vTargetPosition)
	{
		// Targets below y -4 are never engaged.
		if (vTargetPosition.y < -4)
		{
			return false;
		}

		if (bLimitedFireArc == false)
		{
			return true;
		}

		// Dot against the vector from the gun: any target in the half-plane the arc faces passes.
		float		fAngleBetween = Vector3.Dot(vFireArcMainVector, vTargetPosition - transform.position);

		// is the target in the cone basically at all?
		if (fAngleBetween > 0)
		{
			return true;
		}

		return false;
	}

	private void	Fire()
	{
		FireOneShot(0);						// always fire the primary shot first, then fire off the others
	
		if (AnglesToFireMultipleProjectilesFrom != null &&
		    AnglesToFireMultipleProjectilesFrom.Count > 0)
		{
			foreach (float angle in AnglesToFireMultipleProjectilesFrom)
			{
				FireOneShot(angle);
			}
		}

		// Fire resets the burst spacing so the next burst shot waits a full delay.
		fShotDelay = DelayBetweenShots;
	}

	private void	FireOneShot(float deviateAngle)
	{
		// Set the Projectile
		GameObject	tempProj = (GameObject)Instantiate(Prefab_Projectile);
		Projectile	proj = tempProj.GetComponent<Projectile>();

		// Set the Location
		proj.transform.position = transform.position;

		// Set the Velocity
		proj.fSpeed = proj.ProjectileSpeed;

		// Direction
		Vector3		vDirection = transform.up.normalized;


		if (CurrentlyTrackedEnemy != null &&
		    bShouldTrackTarget == true)
		{
			vDirection = CurrentlyTrackedEnemy.transform.position - transform.position;

			vDirection.Normalize();
		}

		// rotate vector for that extra scatter (for shotguns - spread patterns)
		Vector2		vRealDirection;
		// Spread shots rotate the aimed direction by the given angle in 2D; z stays unchanged.
		if (deviateAngle != 0)
		{
			vRealDirection = vDirection;
			vRealDirection = theGame.Rotate2DVector(vRealDirection, deviateAngle);

			vDirection.x = vRealDirection.x;
			vDirection.y = vRealDirection.y;
		}

		proj.vDirection = vDirection;

		proj.Launch();
	}

	/// <summary>
	/// Requires strictly more charge than the threshold; equal is not enough.
	/// </summary>
	public bool		HasEnoughChargeToFire(float fCharge)
	{
		if (fCharge <= fRequireThisMuchChargeToFire)
		{
			return false;
		}

		return true;
	}
}
