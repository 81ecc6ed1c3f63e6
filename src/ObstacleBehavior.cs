/*
 * Scrolls an obstacle down the screen at the truck speed plus its own speed and removes it below y
 * -10. HitAndDie spawns whichever of its impact, decal and decal-particle prefabs are set, then
 * destroys the obstacle.
 */
using UnityEngine;

public class ObstacleBehavior : MonoBehaviour {
	public float fMoveSpeed;
	GameManager theGame;
	public GameObject Particle_ObstacleImpact;
	public GameObject Prefab_DecalOnDeath;
	public GameObject Particle_ForDecalOnDeath;
	
	// Use this for initialization
	void Start () {
		theGame = GameObject.Find ("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 vTemp = transform.position;
		
		vTemp.y -= Time.deltaTime * (theGame.fTruckSpeed + fMoveSpeed);
		
		if (vTemp.y < -10f) {
			GameObject.Destroy(this.gameObject);
		}
		
		transform.position = vTemp;
	}
	
	public void HitAndDie() {
		if (Particle_ObstacleImpact != null) {
			GameObject p = GameObject.Instantiate(Particle_ObstacleImpact) as GameObject;
			p.transform.position = transform.position;
			// The impact effect is destroyed after 3 seconds.
			GameObject.Destroy(p, 3.0f);
		}
		
		if (Prefab_DecalOnDeath != null) {
			GameObject decal = GameObject.Instantiate (Prefab_DecalOnDeath) as GameObject;
			decal.transform.position = transform.position;
			
			if (Particle_ForDecalOnDeath != null) {
				GameObject ps = GameObject.Instantiate (Particle_ForDecalOnDeath) as GameObject;
				ps.transform.position = decal.transform.position;
				// Parenting makes the particles follow the decal and go when the decal is
				// destroyed.
				ps.transform.parent = decal.transform;
			}
		}
		GameObject.Destroy(this.gameObject);
	}
}
