/*
 * Parses a text asset into patterns in Start: patterns are separated by ';', rows by newlines, and
 * each 'X' marks a cube. GetRandomPattern picks one by PRandom position, so Parse must have run
 * first.
 */
using UnityEngine;
using System;

public class PatternLoader : MonoBehaviour
{
	public TextAsset patternsTxt;
	public Pattern[] patterns;

	void Start()
	{
		Parse();
	}

	void Update()
	{
		
	}
	public Pattern GetRandomPattern(int randpos)
	{
		return patterns[PRandom.Range(randpos,0,patterns.Length)];
	}

	void Parse()
	{
		string text = TrimAndClean(patternsTxt.text);
		string[] rawPatterns = text.Split(new char[] { ';' });

		patterns = new Pattern[rawPatterns.Length];

		for (int i = 0; i < rawPatterns.Length; i++)
		{
			string rawPattern = TrimAndClean(rawPatterns[i]);
			Pattern pattern = new Pattern();
			string[] lines = rawPattern.Split(new char[] { '\n' });
			pattern.lines = new PatternLine[lines.Length];

			for (int j = 0; j < lines.Length; j++)
			{
				string lineData = lines[j];
				// Trim also strips a trailing '\r' left by splitting on '\n'.
				lineData = TrimAndClean(lineData);
				PatternLine line = new PatternLine();
				line.LoadColorsFromString(TrimAndClean(lineData));
				
				pattern.lines[j] = line;
			}
			patterns[i] = pattern;
			// Rows are reversed so the last text row becomes lines[0]; for "..X..\nXXXXX",
			// lines[0] has qcubes 5 and lines[1] has 1.
			Array.Reverse(pattern.lines);
		}
	}

	
	string TrimAndClean(string ss)
	{
		return ss.Trim().Trim(new char[] { ';' }).Trim();
	}

	public class PatternLine
	{
		public int qcubes;
		public int[] colors;

		public void LoadColorsFromString(string str)
		{
			colors = new int[str.Length];
			for (int i = 0; i < str.Length; i++)
			{
				char c = str[i];
				int cc = 0;
				// Only 'X' counts as a cube (-1); any other character is an empty cell (0).
				if (c == 'X') cc = -1;
				
				colors[i] = cc;
				if (cc != 0) qcubes++;
			}		
		}


	}

	public class Pattern
	{
		public PatternLine[] lines;

		public bool IsBig()
		{
			if (lines.Length > 1) return true;

			if (lines[0].qcubes >= 3) return true;

			return false;
		}
	}
}
