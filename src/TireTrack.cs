using UnityEngine;

/// <summary>
/// Track mark that scrolls down with truck speed and fades out over a second TrackFadeAfter period.
/// </summary>
public class TireTrack : MonoBehaviour {

	private GameManager		theGame;

	public float			TrackFadeAfter;
	[HideInInspector] public float			fLifetime;

	// Use this for initialization
	void Start ()
	{
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		fLifetime += Time.deltaTime;

		if (fLifetime > TrackFadeAfter)
		{
			// Example: TrackFadeAfter 1 gives alpha 0.5 at 1.5 s and 0 from 2 s on.
			float	fA = 1.0f - ((fLifetime - TrackFadeAfter) / TrackFadeAfter);
			if (fA < 0)
			{
				fA = 0;
			}

			SpriteRenderer	sr = GetComponent<SpriteRenderer>();
			sr.color = new Color(1, 1, 1, fA);
		}
		
		Vector3		vPos = transform.position;

		// Move them on down, track's going
		vPos.y -= theGame.fTruckSpeed * Time.deltaTime;

		// Below y -10 the mark is off screen and removed.
		if (vPos.y < -10)
		{
			Destroy(gameObject);
		}
		else
		{
			transform.position = vPos;
		}
	}
}
