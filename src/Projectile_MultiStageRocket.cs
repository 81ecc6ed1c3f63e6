/*
 * Two-stage rocket projectile. Launch sends it slowly up and away from the truck, and for two
 * seconds it neither accelerates nor reacts to triggers. When the stage ends, Update sets speed
 * 20, aims once at the enemy EnemyManager picks (straight up if none), plays the stage sound and
 * attaches a trail. After that it gains 10 units per second each second and hits like a plain
 * Projectile.
 */
using UnityEngine;

public class Projectile_MultiStageRocket : Projectile
{
	private bool		bInTrackingStage;
	/// <summary>
	/// Seconds left in the slow first stage.
	/// </summary>
	private float		fTimeInTrackingStage = 2.0f;

	public AudioClip		clip_launchNextStage;

	public GameObject	Prefab_StageChangeTrail;

	public override void Update ()
	{
		base.Update();

		if (bInTrackingStage == false)
		{
			return;
		}

		fTimeInTrackingStage -= Time.deltaTime;
		if (fTimeInTrackingStage <= 0)
		{
			bInTrackingStage = false;
			fSpeed = 20;

			vDirection = new Vector3(0, 1, 0);
			bAlwaysRotateUp = false;

			if (clip_launchNextStage != null)
			{
				audioSource.PlayOneShot(clip_launchNextStage);
			}

			// The heading is set only here, so the rocket does not follow a target that moves
			// later.
			EnemyBase		intoTheArmsOf = theEnemyManager.GimmeSomethingToKill(transform.position, new Vector3(0, 1, 0), true);

			if (intoTheArmsOf != null)
			{
				targetObject = intoTheArmsOf.gameObject;

				vDirection = targetObject.transform.position - transform.position;
				vDirection.Normalize();
			}


			if (Prefab_StageChangeTrail != null)
			{
				GameObject		trail = (GameObject)Instantiate(Prefab_StageChangeTrail);

				trail.transform.position = transform.position;
				trail.transform.parent = transform;
			}
		}
	}

	public override void UpdateMovement()
	{
		if (bInTrackingStage == false)
		{
			fSpeed += 10 * Time.deltaTime;
		}

		base.UpdateMovement();
	}
	
	public override void OnTriggerEnter2D (Collider2D hitObject)
	{
		if (bInTrackingStage == false)
		{
			base.OnTriggerEnter2D(hitObject);
		}
	}

	public override void OnTriggerStay2D(Collider2D hitObject)
	{
		if (bInTrackingStage == false)
		{
			base.OnTriggerStay2D(hitObject);
		}
	}

	public override void	Launch()
	{
	base.Launch();
	float	fTruckDelta = (transform.position - theTruck.transform.position).x;

	if (fTruckDelta > 0)
	{
		// The rocket flies away from the truck; (±1, 0.4) normalizes to about (±0.93, 0.37).
		vDirection = new Vector3(1, 0.4f, 0);
					}
					else
					{
		vDirection = new Vector3(-1, 0.4f, 0);
					}

	vDirection.Normalize();

	// First-stage speed is 0.5 to 2 units per second.
	fSpeed = 0.5f + Random.value * 1.5f;

	bInTrackingStage = true;
	}
}
