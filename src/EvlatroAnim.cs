/*
 * Serializable animation: a named list of sprite frames and the seconds each frame shows.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class	EvlatroAnim
{
	public string				Name;
	public List<Sprite>			Sprites;
	public float				FrameDelay;
}
