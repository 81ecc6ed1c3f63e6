/*
 * Starts the idle animation on the tire's sprite animator and, while TrackPrefab is set, spawns a
 * tire-track object at the tire's position.
 */
using UnityEngine;

public class TireUpdate : MonoBehaviour
{
	public EvlatroAnim			idleAnim;
	private EvlatroSpriteAnimator	myAnimator;

	public GameObject		TrackPrefab;
	public float			fTrackTimer;

	// Use this for initialization
	void Start ()
	{
		myAnimator = GetComponent<EvlatroSpriteAnimator>();

		if (myAnimator != null)
		{
			myAnimator.SetAnimation(idleAnim);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Tire tracks
		if (TrackPrefab != null)
		{
			fTrackTimer -= Time.deltaTime;

			if (fTrackTimer <= 0)
			{
				// At most one track spawns per frame, so 60 fps gives about 60 per second, not
				// 100.
				fTrackTimer = 0.01f;

				GameObject		track = (GameObject)Instantiate(TrackPrefab);
				track.transform.position = transform.position;
			}
		}
	}
}
