// Part of the stand-in for the Unity engine (stubs/UnityEngine): textures, render textures and text assets; pixels are kept, nothing is drawn.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		// RGB bytes, row 0 at the bottom as in Unity; black at creation.
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		// Copies the rectangle from RenderTexture.active (its fill colour; black with none) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color c = RenderTexture.active != null ? RenderTexture.active.fill : Color.black;
			byte r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b);
			int x1 = Math.Min(width, destX + (int)source.width), y1 = Math.Min(height, destY + (int)source.height);
			for (int y = Math.Max(0, destY); y < y1; y++)
				for (int x = Math.Max(0, destX); x < x1; x++)
				{
					int i = (y * width + x) * 3;
					pixels[i] = r; pixels[i + 1] = g; pixels[i + 2] = b;
				}
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public byte[] EncodeToJPG()
		{
			// JPEG rows run top down.
			int row = width * 3;
			byte[] flipped = new byte[pixels.Length];
			for (int y = 0; y < height; y++)
				Buffer.BlockCopy(pixels, y * row, flipped, (height - 1 - y) * row, row);
			using (MemoryStream ms = new MemoryStream())
			{
				// Quality 75, Unity's default.
				new ImageWriter().WriteJpg(flipped, width, height, ColorComponents.RedGreenBlue, ms, 75);
				return ms.ToArray();
			}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		// What Camera.Render leaves in it: the camera's background colour.
		internal Color fill = Color.black;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}
}
