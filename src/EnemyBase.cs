/*
 * Flies one enemy. Start picks a spawn point, a goal height and a velocity, and each Update steers
 * the enemy, moves its stored position and writes that position to the transform. Vertical motion
 * loops through the swoop states, horizontal motion drifts or dodges the truck, and outside pushes
 * fade each frame. TakeDamage leads to Died, which leaves a decal, adds score and destroys the
 * object.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour {
	public float fMaxHealth = 5f;
	/// <summary>
	/// Movement updates this value, not the transform; it is clamped on x and copied to the
	/// transform at the end of UpdateMovement.
	/// </summary>
	Vector3 vActualPosition;

	public EvlatroAnim idleAnim;
	EvlatroSpriteAnimator myAnimator;
	
	public float fGoalYPosition;
	public bool bSwoopFromBehind = false;
	public Vector3 vMoveImpetus;
	
	public EEnemySwoopState swoopStateEnum = EEnemySwoopState.swooping_in;
	public bool bAvoidPlayerTruck;
	float fSwoopTimer = 0f;
	
	PlayerTruck theTruck;
	GameManager theGame;
	public GameObject Prefab_DecalOnDeath;
	/// <summary>
	/// Random value in -0.25..0.25 that shifts both the dodge distance and the dodge acceleration
	/// for each enemy.
	/// </summary>
	float fRandomDriverSluggishness;

	public float fCurrentHealth;
	public bool bIsDead = false;
	Vector3 vImpetusFromOutside = Vector3.zero;

	/// <summary>
	/// EnemyManager raises this each time it hands the enemy out as a target.
	/// </summary>
	public int iNumWeaponLocksOnMe = 0;
	
	public AudioSource audioSource;
	public AudioClip clip_onDeath;
	
	// Use this for initialization
	void Start () {
		theTruck = GameObject.Find ("PlayerTruck").GetComponent<PlayerTruck>();
		theGame = GameObject.Find ("GameManager").GetComponent<GameManager>();
		
		if (!bSwoopFromBehind) {
			// Enemies from the top get a goal height of 2.75..5.25 and start at y 7, with x in
			// -3..3, falling at 3 per second.
			fGoalYPosition = 3.25f + (-0.5f + 2.5f * Random.value);
			vActualPosition = new Vector3 (-3f + 6f * Random.value, 7f, 0f);
			vMoveImpetus = new Vector3 (0f, -3f, 0f);
		}
		else {
			// Enemies from behind get a goal height of 0.75..1.25 and start where the object was
			// placed, rising at 3.8..4.2 per second.
			fGoalYPosition = 1.0f + (-0.25f + 0.5f * Random.value);
			vActualPosition = transform.position;
			vMoveImpetus = new Vector3 (0f, 3.80f + 0.4f * Random.value, 0f);
		}
		
		if (vActualPosition.x > 0f) {
			vMoveImpetus.x = -1f;
		}
		else {
			vMoveImpetus.x = 1f;
		}
		
		myAnimator = GetComponent<EvlatroSpriteAnimator>();
		myAnimator.SetAnimation (idleAnim);
		fRandomDriverSluggishness = -0.25f + Random.value * 0.5f;
		
		fCurrentHealth = fMaxHealth;
		audioSource = GetComponent<AudioSource>();
	}
	
	void Update() {
		UpdateAvoidTruck();
		UpdateMovement();
		
		fChangeDirectionTimer += Time.deltaTime;
		// Once 2 seconds have built up, each frame has a 2% chance to reverse x and rescale it by
		// 0.8..1.2. Dodging enemies skip this because UpdateAvoidTruck controls their x.
		if (!bAvoidPlayerTruck && fChangeDirectionTimer > 2f && Random.value < 0.02f) {
			vMoveImpetus.x *= (-0.8f - Random.value * 0.4f);
		}
	}
	
	void UpdateAvoidTruck() {
		if (!bAvoidPlayerTruck) {
			return;
		}
		
		float fDistanceAlongXBetween = theTruck.transform.position.x - transform.position.x;
		// Inside a band of 1.0..1.5 from the truck's x the enemy accelerates away at about 7.5.
		// Outside the band it drifts back toward the truck at 2, and the result is clamped to ±8.
		if (Mathf.Abs(fDistanceAlongXBetween) <= 1.25f + fRandomDriverSluggishness) {
			if (fDistanceAlongXBetween > 0f) {
				vMoveImpetus.x -= (7.5f + fRandomDriverSluggishness) * Time.deltaTime;
			}
			else {
				vMoveImpetus.x += (7.5f + fRandomDriverSluggishness) * Time.deltaTime;
			}
		}
		else {
			if (fDistanceAlongXBetween > 0f) {
				vMoveImpetus.x += 2f * Time.deltaTime;
			}
			else {
				vMoveImpetus.x -= 2f * Time.deltaTime;
			}
		}
		
		vMoveImpetus.x = Mathf.Clamp (vMoveImpetus.x, -8f, 8f);
	}

	void UpdateMovement () {
		vActualPosition += vMoveImpetus * Time.deltaTime;
		if (theTruck.fBoostValue > 0f) {
			vActualPosition.y -= theTruck.fBoostValue * Time.deltaTime;
		}
		
		switch (swoopStateEnum) {
		case EEnemySwoopState.swooping_in:
			if (bSwoopFromBehind) {
				if (!theGame.bBoostEngaged) {
					vMoveImpetus.y -= (0.75f) * Time.deltaTime;
				}
				
				if (vActualPosition.y < -1f && theGame.bBoostEngaged) {
					vMoveImpetus.y += 2f * Time.deltaTime;
				}
				
				// Without boost, gravity of 0.75 ends the climb by turning it into a fall faster
				// than 1. While boosting below y -1, a push of 2 keeps the enemy rising instead.
				if (vActualPosition.y >= fGoalYPosition || vMoveImpetus.y < -1f) {
					swoopStateEnum = EEnemySwoopState.maintaining;
					fSwoopTimer = 3f;
					vMoveImpetus.y = 0.5f;
				}
			}
			else {
				vMoveImpetus.y += 1f * Time.deltaTime;
				// Vertical speed starts at -3 and rises by 1 per second, so it passes -1 after
				// about 2 seconds. The swoop then ends even if the goal height was not reached.
				if (vActualPosition.y <= fGoalYPosition || vMoveImpetus.y > -1f) {
					swoopStateEnum = EEnemySwoopState.maintaining;
					fSwoopTimer = 3f;
					vMoveImpetus.y = -0.5f;
				}
			}
			break;
		case EEnemySwoopState.maintaining:
			vMoveImpetus.y += Time.deltaTime * (!bSwoopFromBehind ? 1f : -1f);
			fSwoopTimer -= Time.deltaTime;
			if (fSwoopTimer < 0f) {
				swoopStateEnum = EEnemySwoopState.swooping_out;
			}
			break;
		case EEnemySwoopState.swooping_out:
			vMoveImpetus.y += 3f * Time.deltaTime * (!bSwoopFromBehind ? 1f : -1f);
			fSwoopTimer += Time.deltaTime;
			if (fSwoopTimer > 1.75f) {
				fSwoopTimer = 0f;
				swoopStateEnum = EEnemySwoopState.swooping_in;
				vMoveImpetus.y = 8f * (!bSwoopFromBehind ? -1f : 1f);
			}
			break;
		}
		
		vActualPosition += vImpetusFromOutside * Time.deltaTime;
		// The push shrinks by a fixed factor each frame. For example, 3 on x becomes 0.285
		// (squared 0.081, kept), then 0.027 (set to zero).
		vImpetusFromOutside *= 0.095f;
		if (vImpetusFromOutside.sqrMagnitude < 0.05f) {
			vImpetusFromOutside = Vector3.zero;
		}

		vActualPosition.x = theGame.KeepXValueInCanyon (vActualPosition.x);
		transform.position = vActualPosition;
	}
	
	float fChangeDirectionTimer;

	public void TakeDamage(float fDamage) {
		fCurrentHealth -= fDamage;
		if (fCurrentHealth <= 0f) {
			Died ();
		}
	}
	
	public void Died() {
		// Damage can arrive again before Unity's end-of-frame Destroy runs, so this guard gives
		// only one decal, sound and score.
		if (bIsDead) {
			return;
		}
		
		bIsDead = true;
		
		GameObject decal = GameObject.Instantiate(Prefab_DecalOnDeath) as GameObject;
		decal.transform.position = transform.position;
		
		theGame.PlayClip(clip_onDeath);
		theGame.AddScore(1000);
		
		GameObject.Destroy(this.gameObject);
	}
	
	public void AddForceFromOutside(Vector3 vNewForce) {
		vImpetusFromOutside += vNewForce;
	}
}
