using UnityEngine;

public class horm : MonoBehaviour
{


    /// <summary>
    /// Tracks whether H was already down last frame. The clip starts once per press, not on every
    /// frame the key is held, and stops on release.
    /// </summary>
    private bool bIsHorm = false;

    private AudioSource audioSource;
    public AudioClip clip_horm;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        // If not holding down, and holding down flag not false, we're done holding,
        // so toggle flag
        if ( bIsHorm == true && Input.GetKey( KeyCode.H ) == false )
        {
            bIsHorm = false;
            audioSource.Stop();

        } // if already holding, but no longer holding down


        // Otherwise if we're not holding down and we should be, do stuff
        else if ( bIsHorm == false && Input.GetKey( KeyCode.H ) == true )
        {
            bIsHorm = true;
            audioSource.PlayOneShot( clip_horm );

        } // else if not yet holding down and we should be


    } // Update()
} // class horm
