/*
 * Builds four scripted event lists at startup and, each frame, fires every event in the active
 * list whose time has come. An event either shows a message texture, upgrades the truck, or spawns
 * copies of a prefab inside a rectangle. Each upgrade event queues a switch to the next list,
 * which is applied after that frame's scan and restarts the wave clock, so play runs wave1, wave2,
 * wave3, then wave4. Wave4 has no upgrade event, so it stays active for good. Init must run before
 * the lists are built because wave1 reads textures from the GameManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One scheduled entry; Update fires it once the wave clock reaches fTimeToFire.
/// </summary>
[System.Serializable]
public class WaveEvent
{
    /// <summary>
    /// Seconds measured from when this event's list became active, not from game start.
    /// </summary>
    public float fTimeToFire;

    public GameObject ObjectToSpawn;
    /// <summary>
    /// Number of instances created when fired; zero or less spawns nothing.
    /// </summary>
    public int iNumTimesToSpawn;

    /// <summary>
    /// Set when fired and never cleared, so each event fires at most once even if its list became
    /// active again.
    /// </summary>
    public bool bAlreadyFired;

    /// <summary>
    /// Handed to theGame.Get2DPositionInRect for each spawned copy; as a Unity Rect, (-4, 12, 8, 8)
    /// spans x -4 to 4 and y 12 to 20.
    /// </summary>
    public Rect RectSpawnArea;

    /// <summary>
    /// Checked in Update in the order turrets, flames, rockets; the first one set wins, and each
    /// also queues the next wave.
    /// </summary>
    public bool bUpgradeTruckTurrets = false;
    public bool bUpgradeTruckFlames = false;
    public bool bUpgradeTruckRockets = false;


    /// <summary>
    /// A non-null texture makes this a message-only event: Update handles it before the upgrade
    /// flags and spawning, so nothing else on the event runs.
    /// </summary>
    public Texture texToShow = null;

} // Wave Event

public class WaveManager : MonoBehaviour
{

    /// <summary>
    /// Holds a reference to one of wave1 to wave4 rather than a copy, which is what lets
    /// IsStaticReady compare it against wave4.
    /// </summary>
    List<WaveEvent> allEventsThisWave;
    List<WaveEvent> wave1, wave2, wave3, wave4;

    private GameManager theGame;

    protected PlayerTruck theTruck;

    protected EnemyManager theEnemyManager;

    protected AudioSource audioSource;

    /// <summary>
    /// Set by an upgrade event and consumed by DoSwitchWave at the end of the same Update, together
    /// with switchToMe.
    /// </summary>
    private bool bSwitchWaveNextTime;
    private List<WaveEvent> switchToMe;


    void Start() {

        // Must come first: the wave1 message events below read textures from theGame, which Init
        // assigns.
        Init();

        allEventsThisWave = new List<WaveEvent>();

        wave1 = new List<WaveEvent>();
        wave2 = new List<WaveEvent>();
        wave3 = new List<WaveEvent>();
        wave4 = new List<WaveEvent>();

        // Two tutorial messages open wave1, at 6 and 14 seconds.
        WaveEvent newEvent = new WaveEvent();
        newEvent.texToShow = theGame.tex_ExplainRamming;
        newEvent.fTimeToFire = 6;
        wave1.Add( newEvent );

        newEvent = new WaveEvent();
        newEvent.texToShow = theGame.tex_ExplainRamming_02;
        newEvent.fTimeToFire = 14;
        wave1.Add( newEvent );

        /* WAVE 1
         * Spike Balls only
         */
        int i = 0;
        // Ten single spike balls, one per second: i = 0 fires at 5 s, i = 9 at 14 s.
        for (i = 0; i < 10; ++i)
        {
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            newEvent.RectSpawnArea = new Rect( -4,   12,   8, 8 );
            newEvent.iNumTimesToSpawn = 1;
            newEvent.fTimeToFire = 5 + i * 1;

            wave1.Add( newEvent );

        } // for i 


        /* Spike Walls and Balls together
         */
        int j = 0;
        // Three rounds at 15, 18 and 21 s, each dropping 2 walls and 4 balls into the thin 8 by 2
        // strip.
        for ( j = 0; j < 3; ++j )
        {
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeWall" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 2 );
            newEvent.iNumTimesToSpawn = 2;
            newEvent.fTimeToFire = 15 + j * 3;

            wave1.Add( newEvent );

            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 2 );
            newEvent.iNumTimesToSpawn = 4;
            newEvent.fTimeToFire = 15 + j * 3;

            wave1.Add( newEvent );

        } // for j 


        /* MID-WAVE 1
         * spikewall, spikeball, buggy, 
         */
        int k = 0;
        // Rounds at 25, 28 and 31 s mixing a wall, two balls and two buggies.
        for (k = 0; k < 3; ++k)
        {
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeWall" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 2 );
            newEvent.iNumTimesToSpawn = 1;
            newEvent.fTimeToFire = 25 + k * 3;
            wave1.Add( newEvent );

            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 2 );
            newEvent.iNumTimesToSpawn = 2;
            newEvent.fTimeToFire = 25 + k * 3;
            wave1.Add( newEvent );

            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
            newEvent.iNumTimesToSpawn = 2;
            newEvent.fTimeToFire = 25 + k * 3;
            wave1.Add( newEvent );

            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
            newEvent.iNumTimesToSpawn = 1;
            // This extra buggy steps by 1.5 s instead, firing at 25, 26.5 and 28 s.
            newEvent.fTimeToFire = 25 + k * 1.5f;
            wave1.Add( newEvent );
            
        } // for k 

        // At 40 s the turret upgrade ends wave1 and queues wave2.
        newEvent = new WaveEvent();
        newEvent.bUpgradeTruckTurrets = true;
        newEvent.fTimeToFire = 40;
        wave1.Add( newEvent );


        
        /* WAVE 2
         * Spike Balls AND A FEW BUGGIES
         */
        for (i = 0; i < 15; ++i) {
            // Wave2 has fifteen steps every 2 s, from 5 s (i = 0) to 33 s (i = 14).
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            newEvent.RectSpawnArea = new Rect( -4,   12,   8, 8 );
            // Unity's integer Random.Range excludes the maximum, so this gives 2, 3 or 4, rolled
            // once here at startup rather than each time the event fires.
            newEvent.iNumTimesToSpawn = Random.Range( 2, 5 );
            newEvent.fTimeToFire = 5 + i * 2;
            wave2.Add( newEvent );

            // Odd steps add 1 or 2 walls, at 7, 11, ... 33 s.
            if ( i % 2 == 1)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeWall" );
                newEvent.RectSpawnArea = new Rect( -4,   12,   8, 2 );
                newEvent.iNumTimesToSpawn = Random.Range( 1, 3 );
                newEvent.fTimeToFire = 5 + i * 2;
                wave2.Add( newEvent );
            } // if odd


            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
            newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
            newEvent.iNumTimesToSpawn = 1;
            newEvent.fTimeToFire = 5 + i * 2;
            wave2.Add( newEvent );

            // i = 3, 7 and 11 add a buggy pack at 11, 19 and 27 s.
            if (i % 4 == 3)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
                newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
                newEvent.iNumTimesToSpawn = Random.Range( 2, 5 );
                newEvent.fTimeToFire = 5 + i * 2;
                wave2.Add( newEvent );
            } // if buggy-beep

            // The last three steps, i = 12 to 14, add rear bikers at 29, 31 and 33 s, counting 2,
            // 4 and 6.
            if (i > 11)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_RearBiker" );
                // The area starts at y -10, well below the y 12 start used by the other spawns.
                newEvent.RectSpawnArea = new Rect( -4, -10, 8, 2 );
                newEvent.iNumTimesToSpawn = 2 + (i - 12) * 2;
                newEvent.fTimeToFire = 5 + i * 2;
                wave2.Add( newEvent );
            } // if late in the wave

        } // for i 

        // The flamethrower upgrade at 38 s comes after wave2's last step at 33 s.
        newEvent = new WaveEvent();
        newEvent.bUpgradeTruckFlames = true;
        newEvent.fTimeToFire = 38;
        wave2.Add( newEvent );
        
        
        /* WAVE 3
         * Spike Balls AND A FEW BUGGIES AND BIKERS
         */
         for (i = 0; i < 10; ++i) {
            // Wave3 has ten steps from 5 s to 23 s.
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            newEvent.RectSpawnArea = new Rect( -4,   12,   8, 8 );
            newEvent.iNumTimesToSpawn = Random.Range( 2, 5 );
            newEvent.fTimeToFire = 5 + i * 2;
            wave3.Add( newEvent );

            if ( i % 2 == 1)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeWall" );
                newEvent.RectSpawnArea = new Rect( -4,   12,   8, 2 );
                newEvent.iNumTimesToSpawn = Random.Range( 1, 3 );
                newEvent.fTimeToFire = 5 + i * 2;
                wave3.Add( newEvent );
            } // if odd


            // Same odd-step test as the walls, so walls and buggy packs of 2 to 4 arrive together.
            if ( i % 2 == 1)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
                newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
                newEvent.iNumTimesToSpawn = Random.Range( 2, 5 );
                newEvent.fTimeToFire = 5 + i * 2;
                wave3.Add( newEvent );
            } // if odd


            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_RearBiker" );
            newEvent.RectSpawnArea = new Rect( -4, -10, 8, 2 );
            // Every step brings 1 to 4 rear bikers.
            newEvent.iNumTimesToSpawn = Random.Range( 1, 5 );
            newEvent.fTimeToFire = 5 + i * 2;
            wave3.Add( newEvent );


        } // for i 

        // The rocket upgrade at 25 s follows the last wave3 step at 23 s and queues wave4.
        newEvent = new WaveEvent();
        newEvent.bUpgradeTruckRockets = true;
        newEvent.fTimeToFire = 25;
        wave3.Add( newEvent );




        /* WAVE 4
         * Spike Balls AND A FEW BUGGIES AND BIKERS
         */
         for (i = 0; i < 50; ++i) {
            // Wave4 has fifty steps every 2 s, from 3 s to 101 s, with no upgrade event, so this
            // list stays active once reached.
            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeBall" );
            // The narrower rectangle covers x -1 to 3, which packs the 3 to 5 balls closer
            // together.
            newEvent.RectSpawnArea = new Rect( -1,   12,   4, 8 );
            newEvent.iNumTimesToSpawn = Random.Range( 3, 6 );
            newEvent.fTimeToFire = 3 + i * 2;
            wave4.Add( newEvent );

            if ( i % 2 == 1)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Obstacle_SpikeWall" );
                newEvent.RectSpawnArea = new Rect( -4,   12,   8, 2 );
                newEvent.iNumTimesToSpawn = Random.Range( 1, 3 );
                newEvent.fTimeToFire = 3 + i * 2;
                wave4.Add( newEvent );
            } // if odd


            if ( i % 2 == 1)
            {
                newEvent = new WaveEvent();
                newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_Buggy" );
                newEvent.RectSpawnArea = new Rect( -4, 12, 8, 6 );
                // 3 to 6 buggies on odd steps.
                newEvent.iNumTimesToSpawn = Random.Range( 3, 7 );
                newEvent.fTimeToFire = 3 + i * 2;
                wave4.Add( newEvent );
            } // if odd


            newEvent = new WaveEvent();
            newEvent.ObjectToSpawn = Resources.Load<GameObject>( "Enemy_RearBiker" );
            newEvent.RectSpawnArea = new Rect( -4, -10, 8, 2 );
            // 2 to 8 rear bikers every step.
            newEvent.iNumTimesToSpawn = Random.Range( 2, 9 );
            newEvent.fTimeToFire = 3 + i * 2;
            wave4.Add( newEvent );


        } // for i 






        /* Finish up
         * set allEVents to wave 1
         */

        allEventsThisWave = wave1;
        
    } // Start()




    /// <summary>
    /// Restarts the clock so the new list's times count from the switch; its events are still
    /// unfired.
    /// </summary>
    void DoSwitchWave()
    {
        bSwitchWaveNextTime = false;
        fCurrentTime = 0;

        allEventsThisWave = switchToMe;
    } // DoSwitchWave()


    /* Init()
     * Set up all the references we need
     * This makes it easier to manage inheritance, so our subclass doesn't have to 
     * have as much code duplication
     */
    public virtual void Init()
    {
         // GameObject.Find returns null when no object has that name, and the chained GetComponent
         // then throws, so these four scene objects must exist.
         theGame = GameObject.Find( "GameManager" ).GetComponent<GameManager>();
        theTruck = GameObject.Find( "PlayerTruck" ).GetComponent<PlayerTruck>();
        theEnemyManager = GameObject.Find( "EnemyManager" ).GetComponent<EnemyManager>();
        audioSource = GetComponent<AudioSource>();
    } // Init()

    /// <summary>
    /// True only when wave4 is the active list and more than 20 s have passed since it began.
    /// </summary>
    public bool IsStaticReady()
    {
        if (allEventsThisWave == wave4 && fCurrentTime > 20)
        {
            return true;
        } // if we're at the last wave

        return false;
    } // IsStaticReady()



    /// <summary>
    /// Seconds since the active list began; starts at zero and is reset only by DoSwitchWave.
    /// </summary>
    float fCurrentTime = 0;

    void Update () {

        fCurrentTime += Time.deltaTime;
	
        // look through all our EVENTS
        foreach (WaveEvent we in allEventsThisWave)
        {
            // The lists are not sorted by time, so every event is checked each frame and any that
            // are due fire in list order.
            if ( we.bAlreadyFired || we.fTimeToFire > fCurrentTime )
                continue;

            // OK, we shouldn't wait anymore. Fire
            we.bAlreadyFired = true;

            /* Tex Emssages handler
             */
            if (we.texToShow != null)
            {
                // Only the message is queued; the event carries no spawn data.
                theGame.PrepareToShowMessage( we.texToShow );

                // Ends this frame's scan, and later due events fire on the next frame because they
                // are still unflagged: at 14 s in wave1 the message comes before the spike ball
                // due at 14 s in the list, so the ball spawns one frame later.
                break;
            } // if new tex to show



            /* Turret Handler
             * If we got handed the turret key, change the truck.
             * break (ie: skip the rest of the events this frame) because 
             * we're about to switch waves
             */
            if (we.bUpgradeTruckTurrets)
            {
                // The upgrade also raises the baseline speed; after all three upgrades it has gone
                // up by 2 + 2 + 4 = 8.
                theTruck.ActivateMoreTurrets();
                theGame.PrepareToShowMessage( theGame.wave2Intro );
                theGame.BaselineTruckSpeed += 2;

                // The switch is only queued here and is applied after the loop by the check below.
                bSwitchWaveNextTime = true;
                switchToMe = wave2;


                // Any other events due this frame are skipped; the list is replaced at the end of
                // this frame anyway.
                break;
            } // if event says activate more turrets

            if (we.bUpgradeTruckFlames)
            {
                theTruck.ActivateFlameThrowers();
                theGame.PrepareToShowMessage( theGame.wave3Intro );
                theGame.BaselineTruckSpeed += 2;

                bSwitchWaveNextTime = true;
                switchToMe = wave3;


                break;
            } // if event says activate flamethrowers

            if (we.bUpgradeTruckRockets)
            {
                theTruck.ActivateRocketLawnchair();
                theGame.PrepareToShowMessage( theGame.wave4Intro );
                // The rocket upgrade raises speed by 4, twice the earlier steps.
                theGame.BaselineTruckSpeed += 4;

                bSwitchWaveNextTime = true;
                switchToMe = wave4;


                break;
            } // if event says activate rockets





            // Each copy gets its own position from the same rectangle.
            for (int i = 0; i < we.iNumTimesToSpawn; ++i)
            {
                // spawn a new enemy
                GameObject newObj = GameObject.Instantiate( we.ObjectToSpawn ) as GameObject;

                // put it in the correct spot
                newObj.transform.position = theGame.Get2DPositionInRect( we.RectSpawnArea );

                // set the parent
                EnemyBase newEnemy = newObj.GetComponent<EnemyBase>();
                // Only objects carrying EnemyBase are parented under the EnemyManager; others keep
                // no parent.
                if (newEnemy != null)
                {
                    newEnemy.transform.parent = theEnemyManager.gameObject.transform;
                } // if we found an enemy script

            } // for i 



        } // foreach WaveEvent

        // Runs after the scan so the list in use is replaced only once the frame's events are
        // handled.
        if ( bSwitchWaveNextTime == true )
        {
            DoSwitchWave();
        } // if we need to switch waves


    } // Update()
} // class Wave Manager
