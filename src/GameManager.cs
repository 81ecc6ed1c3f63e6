/*
 * Holds the shared game state. It turns held key groups into boost and shot flags, computes truck
 * speed, rolls the camera with the truck's x and adds to the score. OnGUI draws the gauges,
 * labels, message overlay and static. Static bursts start once WaveManager reports ready, and the
 * sixth burst switches to permanent static and game over, after which both input checks return
 * false. Other scripts call in for clips, score, canyon clamping and boost state.
 */
using System.Collections.Generic;
using UnityEngine;



public class GameManager : MonoBehaviour {
	public float BaselineTruckSpeed = 10f;
	
	[HideInInspector]
	public float fTruckSpeed;
	
	public bool bBoostEngaged = false;
	public bool bShotEngaged = false;
	
	PlayerTruck theTruck;
	
	public Texture tex_BoostGaugeEmpty;
	public Texture tex_BoostGaugeFilled;
	public Texture tex_ShotGaugeOneBullet;
	public Texture tex_ShotGaugeGlow;
	
	public Camera mainCamera;
	
	public GUIStyle fontStyle;
	public int iScore = 0;
	
	public float fShowMessageTextureTimer;
	public Texture texMessage;
	public Texture wave1Intro;
	public Texture wave2Intro;
	public Texture wave3Intro;
	public Texture wave4Intro;
	
	public Texture tex_ExplainRamming;
	public Texture tex_ExplainRamming_02;
	
	public List<Texture> staticTextures;
	public int iStaticIdx = 0;
	
	public bool bStaticMode = false;
	
	public AudioClip clip_shortStatic;
	public AudioClip clip_longStatic;
	
	public int iStaticBurstCounts = 0;
	
	// Use this for initialization
	void Start () {
		theTruck = GameObject.Find ("PlayerTruck").GetComponent<PlayerTruck>();
		theWaveManager = GameObject.Find ("WaveManager").GetComponent<WaveManager>();
		
		mainCamera = Camera.main;
		
		PrepareToShowMessage (wave1Intro);
	}

	public void PrepareToShowMessage(Texture tex) {
		// The message overlay stays up for 10 seconds.
		fShowMessageTextureTimer = 10f;
		texMessage = tex;
	}

	public int iFramesToDoStatic;
	
	public void DoQuickStatic() {
		bStaticMode = true;
		// Random.Range on ints excludes the maximum, so static lasts 1 to 4 OnGUI passes.
		iFramesToDoStatic = Random.Range (1, 5);
		PlayClip(clip_shortStatic);
	}
	
	public void GameOverStatic() {
		bStaticMode = true;
		// How convenient! One bar of static EVAR, until we gameover.
		iFramesToDoStatic = -999;
		PlayClip(clip_longStatic);
		// don't do anymore wav stuff
		bGameOver = true;
	}
	
	public bool bGameOver = false;
	public float fGameIsOverTimer = 0f;
	public AudioClip clip_gameOverYeah;
	
	public WaveManager theWaveManager;

	bool bPlayedGameOverYeah = false;
	
	public Texture tex_gameOverYeah;

	/// <summary>
	/// This turns true on the first Update after GameOverStatic, because the timer only grows once
	/// bGameOver is set.
	/// </summary>
	public bool IsGameOver() { return fGameIsOverTimer > 0f; }
	
	void Update() {
		if (iFramesToDoStatic == -999 || iFramesToDoStatic > 0) {
			bStaticMode = true;
		}
		
		// There is a 0.5% chance per frame once static is ready and the game is not over. Bursts
		// one to five are short and the sixth ends the game.
		if (theWaveManager.IsStaticReady() && Random.value <= 0.005f && fGameIsOverTimer <= 0f) {
			iStaticBurstCounts++;
			if (iStaticBurstCounts < 6) {
				DoQuickStatic();
			}
			else {
				GameOverStatic();
			}
		}
		
		if (bGameOver) {
			fGameIsOverTimer += Time.deltaTime;
		}
		
		fShowMessageTextureTimer -= Time.deltaTime;
		
		UpdateInput();
		UpdateDebugGunCrap();
		
		// The camera rolls -1.25 degrees per unit of truck x, wrapped into 0..360. For example, x
		// = 2 gives 357.5 and x = -2 gives 2.5.
		float angle = theTruck.transform.position.x;
		angle *= -1.25f;
		if (angle > 0f) {
		}
		else {
			angle = 360 + angle;
		}
		mainCamera.transform.rotation = Quaternion.AngleAxis (angle, new Vector3(0f, 0f, 1f));
		
		// The score grows with time, with a floor of 1 per frame. At 0.016 s per frame, 1.6
		// truncates to 1; at 0.05 s it gives 5. Boosting adds 5 more each frame.
		iScore += (int)System.Math.Max (100f * Time.deltaTime, 1f);
		if (bBoostEngaged) {
			iScore += 5;
		}
	}
	
	public void AddScore(int i){iScore += i;}
	
	void UpdateDebugGunCrap () {
	}
	
	public bool IsBoostBeingMashed() {
		if (IsGameOver()) { return false; }
		
		// These keys share no key with those in IsShootBeingMashed.
		return
		Input.GetKey(KeyCode.Q) || Input.GetKey (KeyCode.W) || 
		Input.GetKey (KeyCode.E) || Input.GetKey (KeyCode.R) || 
		Input.GetKey (KeyCode.T) || Input.GetKey (KeyCode.A) || 
		Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.D) || 
		Input.GetKey (KeyCode.F) || Input.GetKey (KeyCode.G) || 
		Input.GetKey (KeyCode.Z) || Input.GetKey (KeyCode.X) || 
		Input.GetKey (KeyCode.V) || Input.GetKey (KeyCode.C) || 
		Input.GetKey (KeyCode.B) || 
		
		Input.GetKey (KeyCode.Alpha1) || Input.GetKey (KeyCode.Alpha2) || 
		Input.GetKey (KeyCode.Alpha3) || Input.GetKey (KeyCode.Alpha4) || 
		Input.GetKey (KeyCode.Alpha5) || 
		
		Input.GetKey (KeyCode.Tab) || Input.GetKey (KeyCode.CapsLock) || 
		Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.LeftControl) || 
		Input.GetKey (KeyCode.LeftCommand) || Input.GetKey (KeyCode.LeftAlt) || 
		Input.GetKey (KeyCode.BackQuote);
	}
	
	public bool IsShootBeingMashed() {
		if (IsGameOver()) { return false; }
		
		return
		Input.GetKey (KeyCode.Y) || Input.GetKey (KeyCode.U) ||
		Input.GetKey (KeyCode.I) || Input.GetKey (KeyCode.O) ||
		Input.GetKey (KeyCode.P) || Input.GetKey (KeyCode.H) ||
		Input.GetKey (KeyCode.J) || Input.GetKey (KeyCode.K) ||
		Input.GetKey (KeyCode.L) || Input.GetKey (KeyCode.N) || 
		
		Input.GetKey (KeyCode.Alpha6) || Input.GetKey (KeyCode.Alpha7) ||
		Input.GetKey (KeyCode.Alpha8) || Input.GetKey (KeyCode.Alpha9) ||
		Input.GetKey (KeyCode.Alpha0) ||
		
		Input.GetKey (KeyCode.LeftBracket) || Input.GetKey (KeyCode.RightBracket) ||
		Input.GetKey (KeyCode.Semicolon) || Input.GetKey (KeyCode.Quote) ||
		Input.GetKey (KeyCode.Less) || Input.GetKey (KeyCode.Greater) ||
		Input.GetKey (KeyCode.Question) || 
		
		Input.GetKey (KeyCode.Return) || Input.GetKey (KeyCode.RightShift);
	}
	
	void UpdateInput() {
		// ObstacleBehavior scrolls obstacles at this speed.
		fTruckSpeed = BaselineTruckSpeed + theTruck.fBoostValue - theTruck.fSpeedPenalty;

		bShotEngaged = IsShootBeingMashed();
		
		// Boost wins over shooting: with boost keys held and power left, the shot flag is cleared
		// even if shoot keys are held.
		if (IsBoostBeingMashed() && theTruck.fBoost_CurrentPower > 0f) {
			bBoostEngaged = true;
			bShotEngaged = false;
			theTruck.StartBoostParticles();
		}
		else {
			bBoostEngaged = false;
			theTruck.StopBoostParticles();
		}
	}
	
	public float KeepXValueInCanyon(float incomingX) {
		return Mathf.Clamp (incomingX, -4.25f, 4.25f);
	}
	
	/// <summary>
	/// Rotates counter-clockwise for positive angles, turning degrees into radians as a fraction of
	/// a turn times 6.28. For example, 90 gives 1.57, which takes (1,0) to about (0,1).
	/// </summary>
	public Vector2 Rotate2DVector(Vector2 rotateMe, float fAngleInDegrees) {
		Vector2 returnMe = new Vector2();
		float ratio = fAngleInDegrees / 360f;
		float radians = ratio * 6.28f; 
		
		returnMe.x = rotateMe.x * Mathf.Cos (radians) - rotateMe.y * Mathf.Sin (radians);
		returnMe.y = rotateMe.x * Mathf.Sin (radians) + rotateMe.y * Mathf.Cos (radians);
		
		return returnMe;
	}
	
	public Vector3 Get2DPositionInRect(Rect targetArea) {
		Vector3 returnMe = new Vector3(Random.Range(targetArea.xMin, targetArea.xMax),
		                    Random.Range(targetArea.yMin, targetArea.yMax),
		                    1f);
		return returnMe;
	}
	
	void OnGUI() {
		GUI.DrawTexture(new Rect(16, 100, 32, 256), tex_BoostGaugeEmpty);
		
		// The boost fill wobbles by ±0.01, is clamped to 0..1 and is drawn from the bottom up. At
		// 0.5 the bar starts at y 228, is 128 tall and shows the lower half of the texture.
		float fBoostRatio = theTruck.fBoost_CurrentPower / theTruck.Boost_MaxPower;
		fBoostRatio += -0.01f + Random.value * 0.02f;
		fBoostRatio = Mathf.Clamp (fBoostRatio, 0f, 1f);
		GUI.DrawTextureWithTexCoords(new Rect(16, 100 + 256 * (1.0f - fBoostRatio), 32, 256 * fBoostRatio), tex_BoostGaugeFilled, new Rect(0f,0f,1f,fBoostRatio) );

		float fStartX = Screen.width - 80;
		
		GUI.DrawTexture(new Rect(fStartX, 100, 32, 256), tex_BoostGaugeEmpty);
		
		float fShotRatio = theTruck.fShot_CurrentPower / theTruck.Shot_MaxPower;
		
		float fN, fPlaceY, fPlaceX;
		// The shot gauge is 32 slots of 8 pixels stacked upward from y 348, and a slot shows once
		// the ratio reaches its fraction. For example, 0.5 lights slots 0 through 128, which is 17
		// slots. Slots above 0.7 also glow.
		for (fN = 0f; fN < 256f; fN += 8f) {
			fPlaceY = 348f - fN;
			fPlaceX = fStartX;
			if (bShotEngaged) {
				fPlaceY += -2f + Random.value * 5f;
				fPlaceX += -1f + Random.value * 3f;
			}
			if (fShotRatio >= fN / 256f) {
				GUI.DrawTexture ( new Rect(fPlaceX, fPlaceY, 32, 8), tex_ShotGaugeOneBullet);
				if (fN / 256f > 0.7f) {
					GUI.DrawTexture ( new Rect(fPlaceX, fPlaceY, 32, 8), tex_ShotGaugeGlow);
				}
			}
		}
		
		GUI.Label(new Rect(128, 8, 400, 400), "Score: " + iScore, fontStyle);
		
		float fVisualTruckSpeed = fTruckSpeed;
		fVisualTruckSpeed += Random.value * 0.05f;
		GUI.Label(new Rect(600, 8, 400, 400), (fVisualTruckSpeed * 100f).ToString ("0.00") + "kM/ParSec", fontStyle);
		
		if (bStaticMode) {
			// The index wraps before use, so each OnGUI pass shows the next static texture in
			// turn.
			if (iStaticIdx >= staticTextures.Count) {
				iStaticIdx = 0;
			}
			GUI.Label(new Rect(-16, -16, Screen.width+32, Screen.height+32), staticTextures[iStaticIdx]);
			++iStaticIdx;
			
			// The -999 value never counts down, so game-over static stays on.
			if (iFramesToDoStatic != -999) {
				iFramesToDoStatic--;
				if (iFramesToDoStatic <= 0) {
					bStaticMode = false;
				}
			}
			
			// The game-over image appears inside static mode after 4 seconds, and its clip plays
			// only once.
			if (bGameOver && fGameIsOverTimer > 4f) {
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), tex_gameOverYeah);
				
				if (!bPlayedGameOverYeah) {
					PlayClip(clip_gameOverYeah);
					bPlayedGameOverYeah = true;
				}
				
			}
		}
		
		if (fShowMessageTextureTimer > 0f) {
			// The message timer counts down in Update, once per frame.
			
			// texMessage
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), texMessage);
		}
	}
	
	public void PlayClip(AudioClip clip) {
		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
