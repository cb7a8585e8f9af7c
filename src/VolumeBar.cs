using UnityEngine;

/// <summary>
/// The settings page's volume gauge: the bar is stretched along x to the volume, 0..1.
/// </summary>
public class VolumeBar : MonoBehaviour
{
	public Transform Bar;

	public void SetVolume(float volume)
	{
		Vector3 scale = Bar.localScale;
		scale.x = volume;
		Bar.localScale = scale;
	}
}
