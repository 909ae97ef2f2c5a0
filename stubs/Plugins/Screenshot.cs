// Stand-in for the screen-capture helper component (screenShot) and the "Screenshot Manager" asset
// (ScreenshotManager, saves a texture to the phone's gallery). Nothing is captured or saved: the
// capture is a blank placeholder sprite and a save is only logged.
using UnityEngine;

public class screenShot : MonoBehaviour
{
	public Sprite takeScreenShot (int width, int height, int x, int y)
	{
		Debug.Log ("[ScreenShot] capture " + width + "x" + height + " at " + x + "," + y);
		Sprite sprite = new Sprite ();
		sprite.name = "ScreenShot_" + width + "x" + height;
		return sprite;
	}
}

public static class ScreenshotManager
{
	public static void SaveImage (Texture2D texture, string fileName, string fileType)
	{
		Debug.Log ("[ScreenshotManager] save requested: " + fileName + "." + fileType
			+ " (texture: " + (texture == null ? "none" : texture.name) + ")");
	}
}
