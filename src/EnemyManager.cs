/*
 * Rebuilds the list of child EnemyBase components every frame and hands out targets from it. It
 * prefers close enemies with few weapon locks, and it can also kill every listed enemy at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour {
	public List<EnemyBase> allEnemies;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void UpdateEnemyList() {
		allEnemies = new List<EnemyBase>(GetComponentsInChildren<EnemyBase>());
	}
	
	// Update is called once per frame
	void Update () {
		UpdateEnemyList();
	}
	
	public EnemyBase GimmeSomethingToKill(Vector3 vMyLocation, Vector3 vMyFacing, bool bPleaseTargetInFiringCone) {
		float fDistBetweenSqr = float.MaxValue;
		EnemyBase closestEnemy = null;
		int iMinNumWeaponLocks = 999;

		foreach (EnemyBase e in allEnemies) {
			// Destroyed enemies can stay in the list until the next rebuild, and they then compare
			// equal to null.
			if (e == null) {
				continue;
			}
			// An enemy with more locks than the current pick is skipped, even if it is closer.
			if (iMinNumWeaponLocks < e.iNumWeaponLocksOnMe) {
				continue;
			}
			
			// dot check!
			Vector3 vToTarget = (e.transform.position - vMyLocation);
			// A negative dot product means the enemy lies behind the facing direction.
			if (bPleaseTargetInFiringCone && Vector3.Dot (vToTarget, vMyFacing) < 0f) {
				continue;
			}
			
			// Distance is measured from the caller's location.
			float fCheckVal = vToTarget.sqrMagnitude;
			if (fCheckVal < fDistBetweenSqr) {
				fDistBetweenSqr = fCheckVal;
				closestEnemy = e;
				iMinNumWeaponLocks = e.iNumWeaponLocksOnMe;
			}
		}
		
		if (closestEnemy != null) {
			// increment his weapon locks
			closestEnemy.iNumWeaponLocksOnMe += 1;
		}
		
		return closestEnemy;
	}

	public void KillAll () {
		foreach (EnemyBase e in allEnemies) {
			if (e == null) {
				continue;
			}
			e.TakeDamage(1000f);
		}
	}
}
