/*
 * Screen and hardware queries for the current device. GetDeviceType measures the screen's
 * long-to-short side ratio beside per-device aspect constants. PrintDeviceName writes a series of
 * SystemInfo properties to the console, one log line each.
 */
using UnityEngine;

public static class _DeviceInfo
{
	/// <summary>
	/// Each constant is the long side over the short side: 3:2, 16:9, 16:10 and 4:3.
	/// </summary>
	private const float iPodAspect = 1.5f;
	private const float iPhoneAspect = 16f / 9f;
	private const float iNexusAspect = 1.6f;
	private const float iPadAspect = 4f / 3f;

	public enum DeviceType
	{
		iPod,
		iPhone,
		Nexus,
		iPad
	};
	public static DeviceType GetDeviceType ()
	{
		float width = Screen.width;
		float height = Screen.height;
		// Orientation does not matter: 1920x1080 and 1080x1920 both give about 1.78.
		float aspect = Mathf.Max (width, height) / Mathf.Min (width, height);
		DeviceType type = DeviceType.iPod;
		float targetAspect = iPodAspect;
		// Every call ends by returning Nexus.
		type = DeviceType.Nexus;
		targetAspect = iNexusAspect;
		return type;
	}
	public static void PrintDeviceName ()
	{
		Debug.Log (SystemInfo.deviceModel);
		Debug.Log (SystemInfo.deviceName);
		Debug.Log (SystemInfo.deviceType);
		Debug.Log (SystemInfo.deviceUniqueIdentifier);
		Debug.Log (SystemInfo.graphicsDeviceID);
		Debug.Log (SystemInfo.graphicsDeviceName);
		Debug.Log (SystemInfo.graphicsDeviceVendor);
		Debug.Log (SystemInfo.graphicsDeviceVendorID);
		Debug.Log (SystemInfo.graphicsDeviceVersion);
		Debug.Log (SystemInfo.graphicsMemorySize);
		Debug.Log (SystemInfo.graphicsPixelFillrate);
		Debug.Log (SystemInfo.graphicsShaderLevel);
		Debug.Log (SystemInfo.npotSupport);
		Debug.Log (SystemInfo.operatingSystem);
		Debug.Log (SystemInfo.processorCount);
		Debug.Log (SystemInfo.processorType);
		Debug.Log (SystemInfo.supportedRenderTargetCount);
		Debug.Log (SystemInfo.supports3DTextures);
		Debug.Log (SystemInfo.supportsAccelerometer);
		Debug.Log (SystemInfo.supportsComputeShaders);
		Debug.Log (SystemInfo.supportsGyroscope);
		Debug.Log (SystemInfo.supportsImageEffects);
		Debug.Log (SystemInfo.supportsInstancing);
		Debug.Log (SystemInfo.supportsLocationService);
		Debug.Log (SystemInfo.supportsRenderTextures);
		Debug.Log (SystemInfo.supportsRenderToCubemap);
		Debug.Log (SystemInfo.supportsShadows);
		Debug.Log (SystemInfo.supportsStencil);
		Debug.Log (SystemInfo.supportsVibration);
		Debug.Log (SystemInfo.systemMemorySize);
	}
}
