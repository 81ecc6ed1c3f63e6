/*
 * Projectile that moves along vDirection at fSpeed, points its up axis along its heading and can
 * grow or shrink over time. A weapon instantiates it, sets fSpeed and vDirection, then calls
 * Launch. Start schedules its destruction and caches references. A normal projectile damages an
 * EnemyBase once on entering it and is destroyed. With DontDestroyOnHit it survives and
 * OnTriggerStay2D repeats the damage every DamageEveryThisOften seconds.
 */
using UnityEngine;

public class		Projectile : MonoBehaviour
{
	public Vector3	vDirection;
	public float	fDamage = 1;

	public float	ProjectileSpeed;
	/// <summary>
	/// Actual speed; TruckWeapon copies ProjectileSpeed into it.
	/// </summary>
	[HideInInspector] public float	fSpeed;

	public float	SizeDeltaOverTime;

	public GameObject	Prefab_Impact;

	protected GameObject	targetObject;

	protected PlayerTruck	theTruck;

	protected EnemyManager	theEnemyManager;

	public bool		bAlwaysRotateUp;

	/// <summary>
	/// Zero or less falls back to 20 seconds.
	/// </summary>
	public float	fDestroyAfter;

	public bool		DontDestroyOnHit;

	public float	DamageEveryThisOften;
	private bool	bPayloadSpent;
	private float	fDeliverPayloadTick;

	public AudioClip		clip_launchClip;
	public AudioClip		clip_impactClip;
	protected AudioSource	audioSource;

	public virtual void Start ()
	{
		if (fDestroyAfter > 0)
		{
			Destroy(gameObject, fDestroyAfter);
		}
		else
		{
			Destroy(gameObject, 20);
		}

		Init();
	}

	/// <summary>
	/// Runs from Launch right after Instantiate, before Start, so the launch sound has its audio
	/// source; Start then runs it again.
	/// </summary>
	public virtual void		Init()
	{
		// Cache object references
		theTruck = GameObject.Find("PlayerTruck").GetComponent<PlayerTruck>();
		theEnemyManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();

		audioSource = GetComponent<AudioSource>();

	}

	// Update is called once per frame
	public virtual void	Update ()
	{
	UpdateMovement();

	if (bAlwaysRotateUp == true)
	{
		// Cross(d, z) gives (d.y, -d.x, 0), so transform.up ends up along d; for world up the
		// right axis becomes (1,0,0).
		transform.right = Vector3.Cross(Vector3.up, new Vector3(0, 0, 1));
	}
	else
	{
		transform.right = Vector3.Cross(vDirection, new Vector3(0, 0, 1));
	}

	// "animation"

	if (SizeDeltaOverTime != 0)
	{
Vector3		sz = transform.localScale;

	   // Multiplies the scale by (1 + rate·dt) each frame; a rate of 0.5 grows about 1.65 times
	   // per second at 60 fps.
	   sz.x = sz.x + sz.x * SizeDeltaOverTime * Time.deltaTime;
	   sz.y = sz.y + sz.y * SizeDeltaOverTime * Time.deltaTime;

	   transform.localScale = sz;
		}

	if (DontDestroyOnHit == true)
	{
		fDeliverPayloadTick -= Time.deltaTime;
	}
	}

	public virtual void		UpdateMovement()
	{
	// movement
	Vector3	vActualProjectilePosition = transform.position;

	// Distance per second is fSpeed times the length of vDirection.
	vActualProjectilePosition += vDirection * fSpeed * Time.deltaTime;
	transform.position = vActualProjectilePosition;
	}

	public virtual void	Launch()
	{

	Init();

		if (clip_launchClip != null)
		{
			audioSource.PlayOneShot(clip_launchClip);
		}
	}

	public virtual void	OnTriggerEnter2D(Collider2D hitObject)
	{
		Debug.Log("OMG Projectile hit a " + hitObject.gameObject.name);

		EnemyBase		en = hitObject.gameObject.GetComponent<EnemyBase>();

		if (en != null)
		{
			en.TakeDamage(fDamage);
			en.AddForceFromOutside(transform.up * 10);
		}

		// The impact effect spawns on any trigger contact, enemy or not.
		GameObject	impact = (GameObject)Instantiate(Prefab_Impact);
		impact.transform.position = transform.position;

		Destroy(impact, 3);

		// After the first hit, OnTriggerStay2D deals no further damage, unless the projectile
		// stays: then it deals damage again every DamageEveryThisOften.
		bPayloadSpent = (DontDestroyOnHit == false);
		fDeliverPayloadTick = DamageEveryThisOften;

		if (DontDestroyOnHit == false)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Uses one timer for all overlapping colliders, so only the first one handled after it expires
	/// is damaged in each interval.
	/// </summary>
	public virtual void	OnTriggerStay2D(Collider2D hitObject)
	{
		if (bPayloadSpent == true)
		{
			return;
		}

		if (fDeliverPayloadTick > 0)
		{
			return;
		}

		EnemyBase		en = hitObject.gameObject.GetComponent<EnemyBase>();

		if (en != null)
		{
			en.TakeDamage(fDamage);
			en.AddForceFromOutside(transform.up * 10);
		}

		fDeliverPayloadTick = DamageEveryThisOften;

		GameObject	impact = (GameObject)Instantiate(Prefab_Impact);
		impact.transform.position = transform.position;

		Destroy(impact, 3);
	}
}
