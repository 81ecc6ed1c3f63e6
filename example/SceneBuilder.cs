using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scene and prefabs as the engine would load them: every script of src/ on its
/// object, every public field the scripts use set, art and sound as blank placeholders named after
/// their fields.
/// </summary>
public static class SceneBuilder
{
	public const int TruckLayer = 8;
	public const int ShotLayer = 9;
	public const int NavigationLayer = 10;

	public static void Build(int iSeed)
	{
		Host.Reset(iSeed);
		// The truck's own shots hit neither the truck nor each other, nor an obstacle's navigation zone.
		Physics2D.IgnoreLayerCollision(TruckLayer, ShotLayer);
		Physics2D.IgnoreLayerCollision(ShotLayer, ShotLayer);
		Physics2D.IgnoreLayerCollision(ShotLayer, NavigationLayer);

		GameObject impact = Particles("Particle_Impact");
		GameObject obstacleImpact = Particles("Particle_ObstacleImpact");
		GameObject decalParticles = Particles("Particle_ForDecalOnDeath");
		GameObject obstacleDecal = Prefab(Make("Decal_Obstacle", null, 0f, 0f));
		Add<SpriteRenderer>(obstacleDecal);

		GameObject explosion = Make("Decal_Explosion", null, 0f, 0f);
		Add<AudioSource>(explosion);
		EvlatroSpriteAnimator explosionAnimator = Animator(explosion, null);
		explosionAnimator.playOnStartAnim = Anim("explosion", 4, 0.1f);
		explosionAnimator.DestroyOnFinish = true;
		Prefab(explosion);

		GameObject track = Make("TireTrack", null, 0f, 0f);
		Add<SpriteRenderer>(track);
		Add<TireTrack>(track).TrackFadeAfter = 0.25f;
		Prefab(track);

		Projectile bullet = Shot<Projectile>("Bullet", 12f, 1f, 2f, impact);
		Projectile flame = Shot<Projectile>("Flame", 6f, 0.5f, 0.6f, impact);
		flame.DontDestroyOnHit = true;
		flame.DamageEveryThisOften = 0.25f;
		flame.SizeDeltaOverTime = 1.5f;
		flame.bAlwaysRotateUp = true;
		Projectile_MultiStageRocket rocket = Shot<Projectile_MultiStageRocket>("Rocket", 0f, 5f, 6f, impact);
		rocket.Prefab_StageChangeTrail = Particles("Prefab_StageChangeTrail");

		Obstacle("Obstacle_SpikeBall", 0.4f, 1.2f, obstacleImpact, obstacleDecal, decalParticles);
		Obstacle("Obstacle_SpikeWall", 0.8f, 1.8f, obstacleImpact, obstacleDecal, decalParticles);
		Enemy("Enemy_Buggy", false, explosion);
		Enemy("Enemy_RearBiker", true, explosion);

		GameObject cameraObject = Make("Main Camera", null, 0f, 0f);
		cameraObject.tag = "MainCamera";
		Add<Camera>(cameraObject);

		GameObject gameObject = Make("GameManager", null, 0f, 0f);
		Add<AudioSource>(gameObject);
		GameManager theGame = Add<GameManager>(gameObject);
		theGame.fontStyle = new GUIStyle();
		theGame.staticTextures = new List<Texture> { Placeholder<Texture>("static_01"), Placeholder<Texture>("static_02"), Placeholder<Texture>("static_03") };

		GameObject truck = Make("PlayerTruck", null, 0f, -3f);
		truck.layer = TruckLayer;
		Add<AudioSource>(truck);
		Add<CircleCollider2D>(truck).radius = 0.5f;
		PlayerTruck theTruck = Add<PlayerTruck>(truck);
		theTruck.theGame = theGame;
		theTruck.vActualTruckPosition = new Vector3(0f, -3f, 0f);
		theTruck.vTruckNavigationImpetus = new Vector3(0.5f, 0f, 0f);
		theTruck.TruckAnchorObject = Make("TruckAnchor", truck, 0f, 0f);
		Add<SpriteRenderer>(theTruck.TruckAnchorObject);
		theTruck.Boost_BoostSpriteRenderer = Add<SpriteRenderer>(Make("BoostFlame", truck, 0f, -0.8f));
		theTruck.arc_boostParticles = Particles("arc_boostParticles");
		Tire("Tire_Left", truck, -0.4f, track);
		Tire("Tire_Right", truck, 0.4f, track);
		GameObject horn = Make("Horn", truck, 0f, 0f);
		Add<AudioSource>(horn);
		Add<horm>(horn);

		GameObject guns = Make("TruckGunManager", truck, 0f, 0f);
		TruckGunManager gunManager = Add<TruckGunManager>(guns);
		TruckWeapon mainGun = Gun(guns, "MainGun", 0f, 0.6f, bullet, new Vector3(0f, 1f, 0f), 0.05f);
		mainGun.bShouldTrackTarget = true;
		mainGun.ShotsPerBurst = 3;
		gunManager.ExtraTurret_01 = Turret(guns, "ExtraTurret_01", -1f, bullet);
		gunManager.ExtraTurret_02 = Turret(guns, "ExtraTurret_02", 1f, bullet);
		gunManager.FlameThrower_01 = Gun(guns, "FlameThrower_01", -0.4f, 0.8f, flame, new Vector3(-0.3f, 1f, 0f), 0.3f).gameObject;
		gunManager.FlameThrower_02 = Gun(guns, "FlameThrower_02", 0.4f, 0.8f, flame, new Vector3(0.3f, 1f, 0f), 0.3f).gameObject;
		gunManager.RocketLawnchair_01 = Gun(guns, "RocketLawnchair_01", -0.6f, 0f, rocket, new Vector3(0f, 1f, 0f), 0.5f).gameObject;
		gunManager.RocketLawnchair_02 = Gun(guns, "RocketLawnchair_02", 0.6f, 0f, rocket, new Vector3(0f, 1f, 0f), 0.5f).gameObject;

		Add<EnemyManager>(Make("EnemyManager", null, 0f, 0f)).allEnemies = new List<EnemyBase>();
		GameObject waves = Make("WaveManager", null, 0f, 0f);
		Add<AudioSource>(waves);
		Add<WaveManager>(waves);

		foreach (float x in new float[] { -5f, 5f }) {
			WallDrawingScript lower = Add<WallDrawingScript>(Make("Wall", null, x, 0f));
			WallDrawingScript upper = Add<WallDrawingScript>(Make("Wall", null, x, 12f));
			lower.wallBro = upper.gameObject;
			upper.wallBro = lower.gameObject;
		}
	}

	static GameObject Make(string sName, GameObject parent, float x, float y)
	{
		GameObject go = new GameObject(sName);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Prefab(GameObject go) { return Host.MakePrefab(go); }

	/// <summary>
	/// Adds the component with each unset texture, sprite and sound field given a blank placeholder
	/// named after the field.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component, new()
	{
		T component = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if ((field.FieldType == typeof(Texture) || field.FieldType == typeof(Sprite) || field.FieldType == typeof(AudioClip)) && field.GetValue(component) == null) {
				Object placeholder = (Object)System.Activator.CreateInstance(field.FieldType);
				placeholder.name = field.Name;
				field.SetValue(component, placeholder);
			}
		}
		return component;
	}

	static T Placeholder<T>(string sName) where T : Object, new()
	{
		T placeholder = new T();
		placeholder.name = sName;
		return placeholder;
	}

	static EvlatroAnim Anim(string sName, int iFrames, float fFrameDelay)
	{
		EvlatroAnim anim = new EvlatroAnim { Name = sName, FrameDelay = fFrameDelay, Sprites = new List<Sprite>() };
		for (int i = 0; i < iFrames; ++i) {
			anim.Sprites.Add(Placeholder<Sprite>(sName + "_" + i));
		}
		return anim;
	}

	static EvlatroSpriteAnimator Animator(GameObject go, EvlatroAnim anim)
	{
		EvlatroSpriteAnimator animator = Add<EvlatroSpriteAnimator>(go);
		animator.spriteRenderer = Add<SpriteRenderer>(go);
		animator.playOnStartAnim = anim;
		return animator;
	}

	static GameObject Particles(string sName)
	{
		GameObject go = Make(sName, null, 0f, 0f);
		Add<ParticleSystem>(go);
		return Prefab(go);
	}

	static T Shot<T>(string sName, float fSpeed, float fDamage, float fLifetime, GameObject impact) where T : Projectile, new()
	{
		GameObject go = Make(sName, null, 0f, 0f);
		go.layer = ShotLayer;
		Add<SpriteRenderer>(go);
		Add<AudioSource>(go);
		Add<CircleCollider2D>(go).radius = 0.15f;
		T shot = Add<T>(go);
		shot.ProjectileSpeed = fSpeed;
		shot.fDamage = fDamage;
		shot.fDestroyAfter = fLifetime;
		shot.Prefab_Impact = impact;
		Prefab(go);
		return shot;
	}

	static void Obstacle(string sName, float fRadius, float fNavigationRadius, GameObject impact, GameObject decal, GameObject decalParticles)
	{
		GameObject go = Make(sName, null, 0f, 0f);
		go.tag = "ObstacleImpact";
		Add<SpriteRenderer>(go);
		Add<CircleCollider2D>(go).radius = fRadius;
		ObstacleBehavior obstacle = Add<ObstacleBehavior>(go);
		obstacle.Particle_ObstacleImpact = impact;
		obstacle.Prefab_DecalOnDeath = decal;
		obstacle.Particle_ForDecalOnDeath = decalParticles;
		GameObject navigation = Make("Navigation", go, 0f, 0f);
		navigation.tag = "ObstacleNavigation";
		navigation.layer = NavigationLayer;
		Add<CircleCollider2D>(navigation).radius = fNavigationRadius;
		Host.AddResource(sName, go);
	}

	/// <summary>
	/// Buggies fall in from the top; bikers climb from behind and keep clear of the truck.
	/// </summary>
	static void Enemy(string sName, bool bFromBehind, GameObject decal)
	{
		GameObject go = Make(sName, null, 0f, 0f);
		go.tag = "Enemy";
		Add<AudioSource>(go);
		Add<CircleCollider2D>(go).radius = 0.4f;
		Animator(go, null);
		EnemyBase enemy = Add<EnemyBase>(go);
		enemy.idleAnim = Anim(sName + "_idle", 2, 0.15f);
		enemy.Prefab_DecalOnDeath = decal;
		enemy.bSwoopFromBehind = enemy.bAvoidPlayerTruck = bFromBehind;
		Host.AddResource(sName, go);
	}

	static void Tire(string sName, GameObject truck, float x, GameObject track)
	{
		GameObject go = Make(sName, truck, x, -0.5f);
		Animator(go, null);
		TireUpdate tire = Add<TireUpdate>(go);
		tire.idleAnim = Anim("tire", 3, 0.05f);
		tire.TrackPrefab = track;
	}

	/// <summary>
	/// A tracking turret on one side whose arc faces up and out to that side, with two spread shots.
	/// </summary>
	static GameObject Turret(GameObject guns, string sName, float fSide, Projectile bullet)
	{
		TruckWeapon turret = Gun(guns, sName, 0.5f * fSide, 0.3f, bullet, new Vector3(fSide, 1f, 0f), 0.2f);
		turret.bShouldTrackTarget = turret.bLimitedFireArc = true;
		turret.AnglesToFireMultipleProjectilesFrom.AddRange(new float[] { -8f, 8f });
		return turret.gameObject;
	}

	static TruckWeapon Gun(GameObject guns, string sName, float x, float y, Projectile shot, Vector3 vArc, float fCharge)
	{
		GameObject go = Make(sName, guns, x, y);
		Add<SpriteRenderer>(go);
		TruckWeapon gun = Add<TruckWeapon>(go);
		gun.Prefab_Projectile = shot.gameObject;
		gun.theGame = GameObject.Find("GameManager").GetComponent<GameManager>();
		gun.vFireArcMainVector = vArc;
		gun.ShotsPerBurst = 1;
		gun.DelayBetweenShots = 0.08f;
		gun.AnglesToFireMultipleProjectilesFrom = new List<float>();
		gun.fRequireThisMuchChargeToFire = fCharge;
		return gun;
	}
}
