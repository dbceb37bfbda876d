using UnityEngine;

/// <summary>
/// Designates a scaling override at a specific resolution
/// </summary>
[System.Serializable]
public class tk2dCameraResolutionOverride
{
	/// <summary>
	/// Pixel width of the resolution
	/// </summary>
	public int width;
	
	/// <summary>
	/// Pixel height of the resolution
	/// </summary>
	public int height;
	
	/// <summary>
	/// Scale of the display
	/// </summary>
	public float scale;
	
	/// <summary>
	/// Checks wheter a resolution matches the override
	/// </summary>
	public bool Match(int pixelWidth, int pixelHeight) {
		// Both sizes must match exactly; a 960x640 override does not match 640x960.
		return pixelWidth == width && pixelHeight == height;
	}
}
