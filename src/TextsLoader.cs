using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a text file of story texts, one a line, and hands out one of them at random.
/// </summary>
public class TextsLoader : MonoBehaviour
{
	public TextAsset texts;

	public string GetRandom ()
	{
		List<string> lines = new List<string>();
		foreach (string line in texts.text.Split('\n'))
		{
			if (line.Trim().Length > 0)
				lines.Add(line.Trim());
		}
		return lines[Random.Range(0, lines.Count)];
	}
}
