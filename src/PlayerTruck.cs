/*
 * Moves the player truck each frame, refills its boost and shot power, and reacts to trigger
 * contacts. vActualTruckPosition holds the steady position, and only VibrateTruck turns it into
 * transform.position, adding random jitter, a slow vertical bob and a lift from fBoostValue. Boost
 * and shot state are read from the GameManager found by name in Start. StartBoostParticles spends
 * boost power and restarts the recharge delay, and StopBoostParticles ends the ram effect. Hits on
 * obstacles and enemies either reward a boosting truck or add to a decaying speed penalty, and the
 * Activate methods enable paired child weapons and refill both power pools.
 */
using UnityEngine;

public class PlayerTruck : MonoBehaviour {

	public float					Boost_MaxPower = 1.0f;
	[HideInInspector] public float	fBoost_CurrentPower;
	public float					Boost_MaxRechargeDelay = 2.0f;
	/// <summary>
	/// Seconds left before boost power starts refilling.
	/// </summary>
	[HideInInspector] public float	fBoost_RechargeTimer;

	public float					Shot_MaxPower = 1.0f;
	/// <summary>
	/// TruckGunManager drains this while shooting, and its ratio to Shot_MaxPower sets the gun
	/// speed bonus.
	/// </summary>
	[HideInInspector] public float	fShot_CurrentPower = 1.0f;
	public float					Shot_BaseShotSpeedWithOneGun = 1.0f;

	public Vector3					vActualTruckPosition;
	/// <summary>
	/// Velocity in units per second that NavigateViaImpetus adds to the steady position.
	/// </summary>
	public Vector3					vTruckNavigationImpetus;

	/// <summary>
	/// Bob phase kept in [0,1); VibrateTruck multiplies it by 6.28 for one sine cycle.
	/// </summary>
	private float					fTruckYLocationSineWave;

	public GameObject				TruckAnchorObject;

	public SpriteRenderer			Boost_BoostSpriteRenderer;

	public GameManager				theGame;

	public EnemyManager				theEnemyManager;

	private ParticleSystem			boostParticleSystem;
	public GameObject				arc_boostParticles;

	/// <summary>
	/// Decays 8 per second; each unit above 4 lifts the drawn truck by 0.25.
	/// </summary>
	public float					fBoostValue;

	/// <summary>
	/// Seconds that count down to zero; while positive, the position jitter is tripled.
	/// </summary>
	public float					fSpeedPenalty;

	public AudioClip				clip_ramStart;
	public AudioClip				clip_ramStop;
	public AudioClip				clip_weaponUpgrade;
	public AudioClip				clip_rocketlawnchair;
	public AudioClip				clip_hitAndSlow;
	public AudioClip				clip_hitAndFast;

	private AudioSource				audioSource;

	void			Start()
	{
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();
		theEnemyManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();

		fShot_CurrentPower = 1.0f;

		audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Drains Time.deltaTime of boost per call, so calling it every frame spends one unit per
	/// second of boosting.
	/// </summary>
	public void		StartBoostParticles()
	{
		if (fBoost_CurrentPower <= 0)
		{
			return;
		}

		fBoost_CurrentPower -= Time.deltaTime;

		// The first boosted frame jumps to 4.2, then the value climbs 12 per second against the 8
		// per second decay. That is a net gain of about 4, so after one second it is near 8.2 and
		// the truck rises about 1.05.
		if (fBoostValue < 4)
		{
			fBoostValue = 4.2f;
		}
		else
		{
			fBoostValue += 3f * 4f * Time.deltaTime;
		}

		// Only the first call after a stop creates the particles and plays the ram sound;
		// parenting makes them follow the truck.
		if (boostParticleSystem == null)
		{
			Debug.Log("Starting New Particles");
			boostParticleSystem = ((GameObject)Instantiate(arc_boostParticles)).GetComponent<ParticleSystem>();
			boostParticleSystem.transform.position = transform.position;
			boostParticleSystem.transform.parent = transform;

			audioSource.PlayOneShot(clip_ramStart);
		}

		// Each boosted frame restarts the delay, so refilling begins Boost_MaxRechargeDelay after
		// the last boost.
		fBoost_RechargeTimer = Boost_MaxRechargeDelay;
	}

	/// <summary>
	/// Does nothing when no particles exist. The stop sound plays only when the pool is nearly
	/// empty, at or below 0.1.
	/// </summary>
	public void		StopBoostParticles()
	{
		if (boostParticleSystem != null)
		{
			boostParticleSystem.Stop();

			Destroy(boostParticleSystem.gameObject, 0.1f);

			boostParticleSystem = null;

			audioSource.Stop();

			if (fBoost_CurrentPower <= 0.1f)
			{
				audioSource.PlayOneShot(clip_ramStop);
			}
		}
	}

	void			Update()
	{
		if (fSpeedPenalty > 0)
		{
			fSpeedPenalty -= Time.deltaTime;
		}

		// The upper bound is the value itself, so this only lifts a value that overshot below zero
		// back to 0.
		fSpeedPenalty = Mathf.Clamp(fSpeedPenalty, 0, fSpeedPenalty);

		UpdateBoostLogic();
		UpdateShotLogic();

		// Advances 0.25 cycles per second times a random 0.7 to 1.3, so one bob takes about 3.1 to
		// 5.7 seconds.
		fTruckYLocationSineWave += Time.deltaTime * 0.25f * (0.7f + Random.value * 0.6f);

		if (fTruckYLocationSineWave > 1)
		{
			fTruckYLocationSineWave -= 1;
		}

		// Bounds are applied to the steady position before VibrateTruck, so jitter can still push
		// the drawn truck slightly past them.
		NavigateViaImpetus();

		KeepTruckInBounds();

		VibrateTruck();
	}

	private void	KeepTruckInBounds()
	{
		vActualTruckPosition.x = theGame.KeepXValueInCanyon(vActualTruckPosition.x);
	}

	private void	UpdateBoostLogic()
	{
		if (fBoostValue > 0)
		{
			fBoostValue -= 8.0f * Time.deltaTime;
		}

		fBoostValue = Mathf.Clamp(fBoostValue, 0, fBoostValue);


		// Firing quadruples both the recharge countdown and the refill rate. With the defaults, an
		// empty pool waits 2 s and then refills in 4 s, or 0.5 s and 1 s while firing.
		float fBoostRecharge = Time.deltaTime;
		if (theGame.bShotEngaged)
			fBoostRecharge *= 4.0f;

		float fBoostRefill = Time.deltaTime * 0.25f;
		if (theGame.bShotEngaged)
			fBoostRefill *= 4.0f;

		if (fBoost_RechargeTimer > 0)
		{
			fBoost_RechargeTimer -= fBoostRecharge;
		}

		if (fBoost_RechargeTimer <= 0)
		{
			fBoost_CurrentPower += fBoostRefill;
		}

		if (fBoost_CurrentPower > Boost_MaxPower)
		{
			fBoost_CurrentPower = Boost_MaxPower;
		}

		if (theGame.bBoostEngaged)
		{
			Boost_BoostSpriteRenderer.enabled = true;
			// Goes from red when empty to yellow when full; the scale flickers between 0.8 and
			// 1.2.
			float fT = fBoost_CurrentPower / Boost_MaxPower;
			Boost_BoostSpriteRenderer.color = Color.Lerp(Color.red, Color.yellow, fT);
			
			Boost_BoostSpriteRenderer.transform.localScale = new Vector3(Random.value * 0.4f + 0.8f, Random.value * 0.4f + 0.8f, 1.0f);
		}
		else
		{
			Boost_BoostSpriteRenderer.enabled = false;
		}
	}

	private void	UpdateShotLogic()
	{
		// Refills 0.18 per second only while not firing, and 1.44 per second while also boosting.
		float fShotDelta = Time.deltaTime * 0.18f;
		if (theGame.bShotEngaged)
			fShotDelta = 0;


		if (theGame.bBoostEngaged)
			fShotDelta *= 8.0f;

		fShot_CurrentPower += fShotDelta;

		if (fShot_CurrentPower > Shot_MaxPower)
		{
			fShot_CurrentPower = Shot_MaxPower;
		}
	}

	private void	NavigateViaImpetus()
	{
		// Inside the ±0.25 band the impetus is left unchanged, so the truck drifts until it
		// crosses an edge, then heads back toward the center at 0.5 (2 while boosting).
		vActualTruckPosition += vTruckNavigationImpetus * Time.deltaTime;

		float fImpetusSpeed = 0.5f;
		if (theGame.bBoostEngaged)
			fImpetusSpeed = 2.0f;

		if (vActualTruckPosition.x > 0.25f)
		{
			vTruckNavigationImpetus = new Vector3(-fImpetusSpeed, 0, 0);
		}
		else if (vActualTruckPosition.x < -0.25f)
		{
			vTruckNavigationImpetus = new Vector3(fImpetusSpeed, 0, 0);
		}
	}

	void			VibrateTruck()
	{
		Vector3		vPlaceToBe = vActualTruckPosition;

		// Jitter is ±0.02 in x and ±0.05 in y, tripled under a speed penalty.
		vPlaceToBe.x += (-0.02f + 0.04f*Random.value) * (fSpeedPenalty > 0 ? 3 : 1);
		vPlaceToBe.y += (-0.05f + 0.1f*Random.value) * (fSpeedPenalty > 0 ? 3 : 1);
		vPlaceToBe.y += 0.5f * Mathf.Sin(fTruckYLocationSineWave * 6.28f);

		if (fBoostValue > 4)
		{
			vPlaceToBe.y += 0.25f * (fBoostValue - 4);
		}

		transform.position = vPlaceToBe;

		TruckAnchorObject.transform.localPosition = new Vector3(0, -0.02f + 0.04f*Random.value, 0);
	}

	/// <summary>
	/// While not boosting, navigation obstacles push the truck sideways away from them at 2 units
	/// per second; an exactly equal x leaves the impetus unchanged.
	/// </summary>
	void			OnTriggerStay2D(Collider2D coll)
	{
		if (theGame.bBoostEngaged)
			return;

		if (theGame.IsGameOver())
		{
			return;
		}

		GameObject	hitObject = coll.gameObject;

		if (hitObject.tag == "ObstacleNavigation")
		{
			Vector3		vObstaclePosition = hitObject.transform.position;
			Vector3		vTruckPosition = transform.position;

			float		fMyX = vTruckPosition.x;
			float		fObstacleX = vObstaclePosition.x;

			float		delta = fMyX - fObstacleX;
			if (delta < 0)
			{
				vTruckNavigationImpetus.x = -2;
			}
			else if (delta > 0)
			{
				vTruckNavigationImpetus.x = 2;
			}
		}

	}

	void			OnTriggerEnter2D(Collider2D hitObject)
	{
		if (theGame.IsGameOver())
		{
			return;
		}

		Debug.Log("I hit " + hitObject.gameObject + " with tag " + hitObject.gameObject.tag);

		if (hitObject.gameObject.tag == "ObstacleImpact")
		{

			// The parent lookup covers trigger colliders on child objects.
			ObstacleBehavior behav = hitObject.gameObject.GetComponent<ObstacleBehavior>();
			if (behav == null)
			{
				behav = hitObject.gameObject.GetComponentInParent<ObstacleBehavior>();
			}

			if (behav != null)
			{
				behav.HitAndDie();

				// A boosting hit adds 200 score and 0.1 baseline speed; otherwise the hit adds one
				// second of speed penalty.
				if (theGame.bBoostEngaged)
				{
					theGame.AddScore(200);
					audioSource.PlayOneShot(clip_hitAndFast);
					theGame.BaselineTruckSpeed += 0.1f;
				}
				else
				{
					audioSource.PlayOneShot(clip_hitAndSlow);
					fSpeedPenalty += 1;
				}
			}
		}
		else if (hitObject.gameObject.tag == "Enemy")
		{
			EnemyBase	theEnemy = hitObject.gameObject.GetComponent<EnemyBase>();
			if (theEnemy == null)
			{
				theEnemy = hitObject.gameObject.GetComponentInParent<EnemyBase>();
			}

			if (theEnemy != null)
			{
				// Enemies take 1000 damage either way, but give no score and half the penalty of
				// an obstacle.
				theEnemy.TakeDamage(1000);
				
				if (theGame.bBoostEngaged)
				{
					audioSource.PlayOneShot(clip_hitAndFast);
					theGame.BaselineTruckSpeed += 0.1f;
				}
				else
				{
					audioSource.PlayOneShot(clip_hitAndSlow);
					fSpeedPenalty += 0.5f;
				}
			}
		}
	}

	public void		ActivateMoreTurrets()
	{
		// Expects a TruckGunManager in the truck's children.
		TruckGunManager	gunMan = GetComponentInChildren<TruckGunManager>();

		gunMan.ExtraTurret_01.SetActive(true);
		gunMan.ExtraTurret_02.SetActive(true);

		theGame.PlayClip(clip_weaponUpgrade);
		fShot_CurrentPower = Shot_MaxPower;
		fBoost_CurrentPower = Boost_MaxPower;

		theEnemyManager.KillAll();
	}

	public void		ActivateFlameThrowers()
	{
		TruckGunManager	gunMan = GetComponentInChildren<TruckGunManager>();

		gunMan.FlameThrower_01.SetActive(true);
		gunMan.FlameThrower_02.SetActive(true);

		theGame.PlayClip(clip_weaponUpgrade);

		// Each call raises the shot cap by another 0.25, so repeated upgrades stack.
		Shot_MaxPower += 0.25f;
		fShot_CurrentPower = Shot_MaxPower;
		fBoost_CurrentPower = Boost_MaxPower;
	}

	public void		ActivateRocketLawnchair()
	{
		TruckGunManager	gunMan = GetComponentInChildren<TruckGunManager>();

		gunMan.RocketLawnchair_01.SetActive(true);
		gunMan.RocketLawnchair_02.SetActive(true);

		theGame.PlayClip(clip_rocketlawnchair);

		Shot_MaxPower += 0.25f;
		fShot_CurrentPower = Shot_MaxPower;
		fBoost_CurrentPower = Boost_MaxPower;
	}
}
