using UnityEngine;

/// <summary>
/// Wall strip that scrolls down and wraps around, leapfrogging its partner strip wallBro.
/// </summary>
public class WallDrawingScript : MonoBehaviour {


    public GameObject wallBro;
    private GameManager theGame;

    public float fParallaxMultiplier = 1f;


    void Start()
    {
        theGame = GameObject.Find( "GameManager" ).GetComponent<GameManager>();
    } // Start()


	// Update is called once per frame
	void Update () {
        Vector3 vMyPos = transform.position;
        if ( vMyPos.y < -11 )
        {
            // jump forward...
            vMyPos = wallBro.transform.position;
            // Below -11, jump to 12 units above wallBro so the two strips tile with no gap. The
            // scroll below still applies in the same frame.
            vMyPos.y += 12;
        } // if we're off our bottom bound...


        // the "parallax" amount can be greater than the truck's speed if we need to
        vMyPos.y -= theGame.fTruckSpeed * Time.deltaTime * fParallaxMultiplier;

        transform.position = vMyPos;


	}
}
