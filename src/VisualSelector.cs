using UnityEngine;


// Controls glowing cells of plate.
// Can operate with two shaders: default and rotating
public class VisualSelector : MonoBehaviour
{
	private const float PERIOD = .5f;

	public Shader DefaultShader;
	public Shader RotatingShader;

	private Vector4 _PlateOffset;

	private bool _inited = false;
	private float _imgLight = 0;
	private float _imgLightTo = 0;
	private float _wave1Power = 0f;
	private float _wave2Power = 0f;

	// Current coordinates of lightning source
	private Vector3 _curLightPoint = new Vector3(0, 4, 0);
	// Target coordinates of lighning source (it means it not the real target, but very close to real target)
	private Vector3 _moveLightTo = new Vector3(0, 4, 0);

	// Current coordinates of lightning source behind plate
	private Vector3 _curBackPoint = new Vector3(0, 0, 0);
	// Target coordinates of lighning source behind plate(it means it not the real target, but very close to real target)
	private Vector3 _moveBackTo = new Vector3(0, 0, 0);

	private bool _useWave1 = true;
	private Vector4 _wave1 = new Vector4(0, 0, 0 ,0);
	private Vector4 _wave2 = new Vector4(0, 0, 0 ,0);

	public void SetPlateOffsetToShader(float offsetX, float offsetY)
	{
		_PlateOffset = new Vector4(offsetX, offsetY, 0, 0);

		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_PlateOffset", _PlateOffset);
	}
	
	void Awake() 
	{
	}

	public void Init()
	{
		_inited = true;
		Unselect();
	}

	public void Unselect()
	{
		// -100 fills any slot that holds no cell.
		SetSelection(-100, -100, -100, -100);
	}

	public void Select(int x, int y)
	{
		SetSelection(x, y, -100, -100);
	}

	public void Select(int x1, int y1, int x2, int y2)
	{
		SetSelection(x1, y1, x2, y2);
	}
	
	// Passes to shader coordinates of selected cells
	void SetSelection(float x1, float y1, float x2, float y2)
	{
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_SelectionIndex", new Vector4(x1, y1, x2, y2));
	}

	void Update () 
	{ 
		// Nothing is written to the materials until Init.
		if(!_inited) 
		{
			return;
		}

		UpdateLightning();
		UpdateWaves(); 
	}

	public void SetRotatingShader()
	{
		// Updates plate material's shader and passes plate offset again.
		SkinsController.CurrentSkin.PlatesMaterial.shader = RotatingShader;
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_PlateOffset", _PlateOffset);
		// Pushes the light values to the new shader at once; this also advances the smoothing one
		// extra step.
		UpdateLightning();
	}

	public void SetRotating(float rotatingLine)
	{
		SkinsController.CurrentSkin.PlatesMaterial.SetFloat("_RefreshLine", rotatingLine);
	}

	public void SetDefaultShader()
	{
		// Updates plate material's shader and passes plate offset again.
		SkinsController.CurrentSkin.PlatesMaterial.shader = DefaultShader;
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_PlateOffset", _PlateOffset);
		UpdateLightning();

		Unselect();
	}

	public void StartPreGameLightning()
	{
		_imgLightTo = 1;
		// Restarting at 0 makes the dimming always begin from full ambient.
		_imgLight = 0;
		LightTo(.5f * Plate.GetWidth(), .5f * Plate.GetHeight(), -1);
		UpdateLightning();
	}

	public void StopPreGameLightning()
	{
		_imgLightTo = 0;
		LightAll();
	}

	// turns light on for all cells
	public void LightAll()
	{
		_moveLightTo = new Vector3(0, 4, 0);
		_moveBackTo = new Vector3(0, 0);
	}
	
	// turns light to cur target's coords
	public void LightTo(float x, float y)
	{
		LightTo(x, y, 1);
	}

	// turns light to cur target's coords while setting bright changes
	public void LightTo(float x, float y, float bright)
	{
		// Centres the cell coordinates on the board and maps board y to z, with brightness in y.
		// Width 8, x 4 gives 0.
		_moveLightTo = new Vector3(x - Plate.GetWidth() / 2, bright, y - Plate.GetHeight() / 2);
		_moveBackTo = _moveLightTo;
	}
	
	// calculates new positions of lightning sources, updates ambient light depending on lightning changes
	void UpdateLightning()
	{
		// this is to make 'floating' moves from cell to cell
		_curLightPoint = (_curLightPoint * 4 + _moveLightTo) * .2f;
		// Weights 29 and 1 over 30 (.033333 ≈ 1/30), so the background closes 1/30 of the gap each
		// frame, lagging the light, which closes 1/5.
		_curBackPoint = (_curBackPoint * 29 + _moveBackTo) * .033333f;
		// Closes 1/20 of the gap per frame; from 0 toward 1 it reaches .05, then about .0975.
		_imgLight = (_imgLight * 19 + _imgLightTo) * .05f;

		// Ambient fades from .2 grey at _imgLight 0 to black at 1.
		RenderSettings.ambientLight = (1 - _imgLight) * new Color(.2f, .2f, .2f, 1) + _imgLight * Color.black;
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_LightPos", new Vector4(_curLightPoint.x, _curLightPoint.y, _curLightPoint.z, 0));
		SkinsController.CurrentSkin.PlatesMaterial.SetFloat("_imgLight", _imgLight);

		// shift background according to lightning sources
		SkinsController.CurrentSkin.SetBackgroundMaterialOffset(new Vector4(_curBackPoint.x * .01f, _curBackPoint.z * .01f, 0, 0));
	}

	// passes wave coordinates to shader
	public void AddWave(int x, int y)
	{
		Vector4 waveIdx = new Vector4(x, y, 0, 0);
		if(_useWave1)
		{
			_wave1 = waveIdx;
			_wave1Power = .2f;
		}
		else
		{
			_wave2 = waveIdx;
			_wave2Power = .2f;
		}
		// The two slots alternate, so at most two waves run and each new one replaces the older.
		_useWave1 = !_useWave1;
	}

	void UpdateWaves()
	{
		_wave1Power *= .95f;
		// z moves halfway toward the decaying power each frame, so it rises then fades. After
		// AddWave: power .19, z .095; next frame power .1805, z about .138.
		_wave1.z = (_wave1.z + _wave1Power) * .5f;
		_wave2Power *= .95f;
		_wave2.z = (_wave2.z + _wave2Power) * .5f;
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_Wave1", _wave1);
		SkinsController.CurrentSkin.PlatesMaterial.SetVector("_Wave2", _wave2);
	}
}
