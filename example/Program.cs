using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then plays an input script, a line `<seconds> [KeyCode names...]`
/// holding those keys for that long at 60 frames a second (`#` starts a comment), and prints once a
/// game second what OnGUI drew.
/// </summary>
public static class Program
{
	const int FramesPerSecond = 60;

	public static int Main(string[] args)
	{
		List<(int iFrames, KeyCode[] keys)> steps = new List<(int, KeyCode[])>();
		string[] lines = args.Length > 0 ? File.ReadAllLines(args[0]) : Console.In.ReadToEnd().Split('\n');
		for (int i = 0; i < lines.Length; ++i) {
			string[] words = lines[i].Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			KeyCode[] keys = new KeyCode[words.Length - 1];
			bool bRead = float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float fSeconds) && fSeconds >= 0f;
			for (int k = 1; k < words.Length; ++k) {
				bRead = bRead && Array.IndexOf(Enum.GetNames(typeof(KeyCode)), words[k]) >= 0;
				Enum.TryParse(words[k], out keys[k - 1]);
			}
			if (!bRead) {
				Console.Error.WriteLine("line " + (i + 1) + ": cannot read \"" + lines[i].Trim() + "\"");
				return 1;
			}
			steps.Add(((int)Math.Round(fSeconds * FramesPerSecond), keys));
		}

		SceneBuilder.Build(1);
		int iFrame = 0;
		foreach ((int iFrames, KeyCode[] keys) in steps) {
			for (int f = 0; f < iFrames; ++f) {
				Host.Step(1f / FramesPerSecond, keys);
				if (++iFrame % FramesPerSecond == 0) {
					Report(iFrame / FramesPerSecond);
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// The labels, the textures over the screen, the boost gauge's filled share and the number of
	/// shot-gauge bullets.
	/// </summary>
	static void Report(int iSecond)
	{
		List<string> parts = new List<string> { "t=" + iSecond };
		float fBoostShare = 0f;
		int iBullets = 0;
		foreach (Drawn d in Host.drawn) {
			if (d.method == "Label") {
				parts.Add(d.image ? "[" + d.text + "]" : d.text);
			}
			else if (d.method == "DrawTextureWithTexCoords") {
				fBoostShare = d.share;
			}
			else if (d.text == "tex_ShotGaugeOneBullet") {
				iBullets++;
			}
		}
		parts.Add("boost " + fBoostShare.ToString("0.00", CultureInfo.InvariantCulture));
		parts.Add("bullets " + iBullets);
		Console.WriteLine(string.Join(" | ", parts));
	}
}
