using UnityEngine;

/// <summary>
/// Loops the current animation's sprites; with DestroyOnFinish it hides and destroys itself after
/// one pass.
/// </summary>
public class EvlatroSpriteAnimator : MonoBehaviour {
	
	[HideInInspector] public
						EvlatroAnim currentAnimation;

	private float		fTimer;

	public 		EvlatroAnim		playOnStartAnim;

	public		SpriteRenderer	spriteRenderer;

	private		int		iFrameIndex;

	public AudioClip		clip_animStart;
	public AudioClip		clip_animEnd;
	private AudioSource		audioSource;

	public bool			DestroyOnFinish;

	// Use this for initialization
	void Start ()
	{
		audioSource = GetComponent<AudioSource>();

		fTimer = 0;
		if (currentAnimation != null)
		{
			fTimer = currentAnimation.FrameDelay;
		}

		if (playOnStartAnim != null &&
		    playOnStartAnim.Sprites != null &&
		    playOnStartAnim.Sprites.Count > 0)
		{
			SetAnimation(playOnStartAnim);
		}
	}

	/// <summary>
	/// Restarts the animation; frame 0 is shown first, after one FrameDelay elapses.
	/// </summary>
	public void	SetAnimation(EvlatroAnim newAnim)
	{
		currentAnimation = newAnim;

		if (currentAnimation != null)
		{
			fTimer = currentAnimation.FrameDelay;
		}

		iFrameIndex = -1;

		if (clip_animStart != null &&
		    audioSource != null)
		{
			audioSource.PlayOneShot(clip_animStart);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (currentAnimation == null)
		{
			return;
		}

		fTimer -= Time.deltaTime;

		if (fTimer < 0)
		{
			fTimer = currentAnimation.FrameDelay;

			iFrameIndex ++;

			// Wraps to frame 0 so animations loop.
			if (iFrameIndex >= currentAnimation.Sprites.Count)
			{
				iFrameIndex = 0;

				if (DestroyOnFinish == true)
				{
					spriteRenderer.enabled = false;

					// ugh, delay the destroy by another second
					// so we don't clobber a clip that might be playing
					Destroy(gameObject, (1));
					return;
				}
			}

			spriteRenderer.sprite = currentAnimation.Sprites[iFrameIndex];
		}
	}
}
