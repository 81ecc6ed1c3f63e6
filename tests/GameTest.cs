/*
 * Base for the xunit tests: the constructor builds the scene with 7, captures console output in a
 * buffer, then finds the game, truck, enemy and gun managers by name. Play advances the shared
 * Host frame by frame, and the helpers read its scene, drawn list and the captured text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene as the start does and plays it at 60 frames a second, holding keys.
/// </summary>
public abstract class GameTest
{
	protected const float Frame = 1f / 60f;
	protected readonly GameManager theGame;
	protected readonly PlayerTruck theTruck;
	protected readonly EnemyManager theEnemies;
	protected readonly TruckGunManager theGuns;
	readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		SceneBuilder.Build(7);
		// Output is captured only after the build, so Lines sees just what play prints.
		Console.SetOut(output);
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();
		theTruck = GameObject.Find("PlayerTruck").GetComponent<PlayerTruck>();
		theEnemies = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
		theGuns = theTruck.GetComponentInChildren<TruckGunManager>();
	}

	protected void Play(float fSeconds, params KeyCode[] keys)
	{
		// Seconds round to whole frames: 0.5 gives 30 steps, and anything under 1/120 gives none.
		for (int i = (int)Math.Round(fSeconds * 60f); i > 0; --i) {
			Host.Step(Frame, keys);
		}
	}

	/// <summary>
	/// A copy of the prefab at (x, y); an enemy goes under the EnemyManager as WaveManager puts it.
	/// </summary>
	protected GameObject Place(string sPrefab, float x, float y) { return Place(Resources.Load<GameObject>(sPrefab), x, y); }

	protected GameObject Place(GameObject prefab, float x, float y)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.position = new Vector3(x, y, 0f);
		if (go.GetComponent<EnemyBase>() != null) {
			go.transform.parent = theEnemies.transform;
		}
		return go;
	}

	/// <summary>
	/// Lines must match exactly, so a trailing carriage return would not count.
	/// </summary>
	protected int Lines(string sLine) { return output.ToString().Split('\n').Count(line => line == sLine); }

	protected int Count(string sName) { return Host.scene.Count(go => go.name == sName); }

	protected string[] Drawn(string sMethod, bool bImage)
	{
		return Host.drawn.Where(d => d.method == sMethod && d.image == bImage).Select(d => d.text).ToArray();
	}

	/// <summary>
	/// First throws when no gun has that name.
	/// </summary>
	protected TruckWeapon Gun(string sName) { return theGuns.GetComponentsInChildren<TruckWeapon>().First(g => g.name == sName); }
}
