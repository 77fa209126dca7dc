using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Takes hi-res shots of what the main camera sees during a run, and writes the last one as a .jpg
/// with the run's meters and gems in a JPEG comment. Needs a disabled Camera and a HiResScreenShots
/// beside it.
/// </summary>
public class ScreenshotCamera : MonoBehaviour
{
	public static ScreenshotCamera instance;

	Camera cam;
	HiResScreenShots hiRes;
	byte[] lastShot;

	void Awake ()
	{
		instance = this;
		cam = GetComponent<Camera>();
		hiRes = GetComponent<HiResScreenShots>();
		// It renders only when asked.
		cam.enabled = false;
	}

	public void TakeHiResShot ()
	{
		IntVector2 size = JPEGUtils.GetActualDimension(new IntVector2(hiRes.resWidth, hiRes.resHeight));
		Camera main = Camera.main;
		transform.position = main.transform.position;
		transform.rotation = main.transform.rotation;
		cam.fieldOfView = main.fieldOfView;
		cam.backgroundColor = main.backgroundColor;

		RenderTexture rt = new RenderTexture(size.x, size.y, 24);
		cam.targetTexture = rt;
		cam.Render();
		RenderTexture.active = rt;
		Texture2D shot = new Texture2D(size.x, size.y, TextureFormat.RGB24, false);
		shot.ReadPixels(new Rect(0, 0, size.x, size.y), 0, 0);
		cam.targetTexture = null;
		RenderTexture.active = null;
		lastShot = shot.EncodeToJPG();
	}

	public void SendHiResShot (int meters, int gems)
	{
		if (lastShot == null)
			return;

		string path = Path.Combine(Application.persistentDataPath, "screenshot_" + meters + "m_" + gems + "g.jpg");
		byte[] comment = Encoding.ASCII.GetBytes("meters=" + meters + ";gems=" + gems);
		using (BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.Create)))
		{
			// SOI, then a comment segment (FF FE, length counting its own two bytes), then the rest.
			bw.Write(lastShot[0]);
			bw.Write(lastShot[1]);
			bw.Write((byte)0xFF);
			bw.Write((byte)0xFE);
			JPEGUtils.WriteHex(bw, comment.Length + 2);
			bw.Write(comment);
			JPEGUtils.WriteByteArray(bw, lastShot, 2);
		}
		Debug.Log("Screenshot written to " + path);
	}
}
