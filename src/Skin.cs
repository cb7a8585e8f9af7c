using UnityEngine;

/// <summary>
/// A skin's data, kept on its prefab under Resources/Skins: the plates' atlas, the UI tint and the
/// background material.
/// </summary>
public class Skin : MonoBehaviour
{
	public UIAtlas PlatesAtlas;
	public Color UIColor;
	public Material BackgroundMaterial;

	public Texture2D PlatesTexture
	{
		get
		{
			return PlatesAtlas.spriteMaterial.mainTexture as Texture2D;
		}
	}

	// The board renders with the atlas's own material.
	public Material PlatesMaterial
	{
		get
		{
			return PlatesAtlas.spriteMaterial;
		}
	}

	public void SetBackgroundMaterialOffset(Vector4 offset)
	{
		BackgroundMaterial.SetVector("_Offset", offset);
	}
}
