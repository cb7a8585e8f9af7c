/*
 * Draws the board and forwards taps. Init builds one touch object per cell, which reports taps
 * through the delegate it was given, and one combined mesh holding a plate per cell. Gameplay
 * writes cell states into VisStates; each frame, Update compares them with what is drawn and
 * rewrites UVs or visibility only for changed cells, pushing only the changed arrays into the
 * mesh. The other methods turn cell coordinates into board-centred positions for crystal objects
 * and HUD effects. Colliders, the sprite lookup and the mesh are each built once per instance,
 * guarded by flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameplayVisual : MonoBehaviour
{
    public Transform TouchObjectsOffset;
    public GameObject VisibleObjectsOffset;
    public VisualSelector visualSelector;
    public SpawnObject SpawnObjectsOriginal;
    public Camera VisualCamera;
	
	/// <summary>
	/// Grid size from the last Init; every loop and position below uses it.
	/// </summary>
	private Gameplay.GPSettings _settings;
	private bool _touchCollidersCreated = false;

	/// <summary>
	/// CPU-side data for the combined mesh, edited per cell and then copied into mFilter.mesh.
	/// </summary>
	private MeshCreatorsGeometry.MCG_PreMesh finalPreMesh;
	private int[] startIndexes;
	private int onePlateVertCount;
	private MeshFilter mFilter;
	private MeshRenderer mRenderer;
	
	private bool _visibleCellsCreated = false;
	private bool _spritesListCreated = false;

	/// <summary>
	/// Maps a cell state to its atlas sprite in the current skin.
	/// </summary>
	private Dictionary<int, UIAtlas.Sprite> _sprites = new Dictionary<int, UIAtlas.Sprite>();
	
	/// <summary>
	/// The sprite lookup is built before the cells because UpdateVisStates reads it.
	/// CreateVisibleCells resets VisStates on every call, so every cell is redrawn on the next
	/// frame.
	/// </summary>
	public void Init(Gameplay.GPSettings settings, TouchCell.TouchDelegate onTouchDelegate)
	{
		_settings = settings;
		CreateTouchColliders(onTouchDelegate);
		InitSpritesList();
		CreateVisibleCells();
        visualSelector.Init();
        visualSelector.SetDefaultShader();
		Gameplay.Instance.DEBUG_VALUE++;
	}

	/// <summary>
	/// Reloads sprites from the current skin, swaps the material and resets VisStates so the next
	/// Update redraws every cell with the new images. Parts not built yet are skipped.
	/// </summary>
	public void ReinitForNewSkin() 
	{
		if(_spritesListCreated)
		{
			_spritesListCreated = false;
			InitSpritesList();
		}
		if(_visibleCellsCreated)
		{
			mRenderer.material = SkinsController.CurrentSkin.PlatesAtlas.spriteMaterial;
			InitVisStates();
		}
	}

	/// <summary>
	/// Centres the grid on the origin: with width 8, cell 0 maps to -3.5 and cell 7 to 3.5.
	/// Fractional inputs are allowed, which shot lines use for half-cell offsets.
	/// </summary>
	public void GetCellWorldPosition(float cX,float cY, out float cwX, out float cwY)
	{
		float w = _settings.NetWidth;
		float h = _settings.NetHeight;
		cwX = -w * 0.5f + 0.5f + cX;
		cwY = -h * 0.5f + 0.5f + cY;
	}
	
	/// <summary>
	/// Builds the colliders only once, so a later Init with another size or delegate doesn't
	/// rebuild them. Indices below 10 are zero-padded, e.g. TouchObj_03_12, and the cells lie in
	/// the local x–z plane of TouchObjectsOffset.
	/// </summary>
	private void CreateTouchColliders(TouchCell.TouchDelegate onTouchDelegate)
	{
		if(_touchCollidersCreated)
            return;
        float w = _settings.NetWidth;
		float h = _settings.NetHeight;
		
		for(int i = 0;i<_settings.NetWidth;i++)
		{
			for(int j = 0;j<_settings.NetHeight;j++)
			{
				string si = i < 10 ? "0" + i : i.ToString();
				string sj = j < 10 ? "0" + j : j.ToString();
				
                GameObject go = new GameObject("TouchObj_" + si + "_" + sj);
				go.layer = TouchObjectsOffset.gameObject.layer;
				Transform tr = go.transform;
				tr.parent = TouchObjectsOffset;
                tr.localScale = Vector3.one;
                tr.localRotation = Quaternion.identity;
				tr.localPosition = new Vector3(-w * 0.5f + 0.5f + i, 0f, -h * 0.5f + 0.5f + j);
				
				var cell = go.AddComponent<TouchCell>();
				cell.Init(i, j, onTouchDelegate);
			}
		}
		_touchCollidersCreated = true;
	}
	
    /// <summary>
    /// Plates are added with i outer and j inner, so cell (i, j) is plate i * NetHeight + j, the
    /// same order UpdateVisStates walks. Each plate's tangents carry (i, j, 1, 0), and the shader
    /// gets the same centring offset as GetCellWorldPosition.
    /// </summary>
    void CreateVisibleCells()
    {
		if(!_visibleCellsCreated)
		{
			float w = _settings.NetWidth;
			float h = _settings.NetHeight;
			visualSelector.SetPlateOffsetToShader(-w * 0.5f + 0.5f, -h * 0.5f + 0.5f);
			
			var preMeshes = new MeshCreatorsGeometry.MCG_PreMesh[_settings.NetWidth * _settings.NetHeight];
			
			int count = 0;
			
			startIndexes = new int[_settings.NetWidth * _settings.NetHeight];
			int start_count = 0;
			for(int i = 0;i<_settings.NetWidth;i++)
			{
				for(int j = 0;j<_settings.NetHeight;j++)
				{
					string texName = (i+j)%2 == 0 ? "1" : "2";
					var sm = MeshConstructor.GetMesh();
					var v = new Vector4(i, j, 1f, 0);
					sm.SetTangents(v);
					preMeshes[count] = sm;
					count++;

					this.onePlateVertCount = sm.vertices.Length;
					
					startIndexes[start_count] =  onePlateVertCount * (start_count + 1);
					start_count++;
				}
			}
			
			finalPreMesh = MeshCreatorsGeometry.MCG_Base.AccumulateMeshesToPreMesh(preMeshes);
			
			finalPreMesh.SetColors(Color.white);
			
			// An existing renderer and filter are reused, and added only when missing.
			mRenderer = VisibleObjectsOffset.GetComponent<MeshRenderer>();
			if (null == mRenderer)
			{
				mRenderer = VisibleObjectsOffset.AddComponent<MeshRenderer>();
			}
			mRenderer.material = SkinsController.CurrentSkin.PlatesAtlas.spriteMaterial;
			
			mFilter = VisibleObjectsOffset.GetComponent<MeshFilter>();
			if (null == mFilter)
			{
				mFilter = VisibleObjectsOffset.AddComponent<MeshFilter>();
			}
			
			mFilter.mesh = finalPreMesh.ConvertToMesh();
			
			_visibleCellsCreated = true;
		}
		
		// Runs on every call, even when the mesh already exists.
		InitVisStates();
    }
	
	/// <summary>
	/// Numbered sprites "1", "2", ... are read until the first missing number, so the numbering
	/// must have no gaps: with 1, 2, 3 and 5 only 1..3 load. One stone sprite serves both stone
	/// states, and the shadow entry is added even when its sprite is null.
	/// </summary>
	void InitSpritesList()
	{
		if(_spritesListCreated)
			return;
		_sprites = new Dictionary<int, UIAtlas.Sprite>();
		int c = 0;
		while (true)
		{
			c++;
			var sprite = SkinsController.CurrentSkin.PlatesAtlas.GetSprite(c.ToString());
			if(sprite != null)
			{
				_sprites.Add(c, sprite);
			}
			else
				break;
		}
		//special cells
		var hackSprite = SkinsController.CurrentSkin.PlatesAtlas.GetSprite(Plate.STATE_HACK.ToString());
		if (hackSprite != null)
		{
			_sprites.Add(Plate.STATE_HACK, hackSprite);
			_sprites.Add(Plate.STATE_HACK_TEMP, hackSprite);
		}
		var shadowSprite = SkinsController.CurrentSkin.PlatesAtlas.GetSprite(Plate.STATE_SHADOW.ToString());
		_sprites.Add(Plate.STATE_SHADOW, shadowSprite);
		_spritesListCreated = true;
	}
	
	VisState[,] _visStates;
	public VisState[,] VisStates
	{
		get
		{
			return _visStates;
		}
	}
	
	/// <summary>
	/// nativeState is what Gameplay reports for the cell; resultState is what the mesh currently
	/// shows, -1 meaning not drawn yet.
	/// </summary>
	public class VisState
	{
		public int nativeState;
		public int resultState;
	}
	
	/// <summary>
	/// Creates a new array with resultState -1, so each cell differs from its drawn state and is
	/// processed on the next update.
	/// </summary>
	void InitVisStates()
	{
		_visStates = new VisState[_settings.NetWidth, _settings.NetHeight];
		for(int i = 0;i<_settings.NetWidth;i++)
		{
			for(int j =0;j <_settings.NetHeight;j++)
			{
				_visStates[i,j] = new VisState();
				_visStates[i,j].nativeState = Plate.STATE_EMPTY;
				_visStates[i,j].resultState = -1;
			}
		}
	}
	
	void UpdateVisStates()
	{
		UpdateVisStates(false);
    }
	
	/// <summary>
	/// Temporary stones are drawn as empty. States below 1 hide the plate; a positive state shows a
	/// hidden plate and sets its UVs from _sprites, so every positive state needs an entry there.
	/// For example, 2 → 5 keeps the plate and rewrites UVs, and 5 → 0 hides it and marks tangents
	/// changed. forced redraws every cell.
	/// </summary>
	void UpdateVisStates(bool forced)
	{
		bool uvCngd = false,verCngd = false,colCngd = false, tgCngd = false;
		int cellIndex = 0;
		for(int i = 0;i<_settings.NetWidth;i++)
		{
			for(int j = 0;j<_settings.NetHeight;j++)
			{
				var cell =_visStates[i, j];
				int nativeState = cell.nativeState;
				if(nativeState == Plate.STATE_HACK_TEMP)
					nativeState = Plate.STATE_EMPTY;
				if(forced || cell.resultState != nativeState)
				{
					if(1 > nativeState)
					{
						MeshConstructor.SetVisiblePlateSubmesh(finalPreMesh, cellIndex, false);
						tgCngd =true;
					}					
					else
					{
						if(1 > cell.resultState)
						{
							MeshConstructor.SetVisiblePlateSubmesh(finalPreMesh, cellIndex, true);
							tgCngd =true;
						}
						MeshConstructor.CorrectImageForPlateSubmesh(SkinsController.CurrentSkin.PlatesTexture, _sprites[nativeState], finalPreMesh, cellIndex);
						uvCngd = true;
                    }
						cell.resultState = nativeState;
				}
				cellIndex++;
			}
		}
		// Only the arrays flagged above are copied into the Unity mesh.
		if(uvCngd)
		{
			mFilter.mesh.uv = finalPreMesh.texcoords;
			Gameplay.Instance.DEBUG_VALUE+=1;
		}
		if(verCngd)
		{
			mFilter.mesh.vertices = finalPreMesh.vertices;
			Gameplay.Instance.DEBUG_VALUE+=1;
		}
		if(colCngd)
		{
			mFilter.mesh.colors = finalPreMesh.colors;
			Gameplay.Instance.DEBUG_VALUE+=1;
		}
		if(tgCngd)
		{
			mFilter.mesh.tangents = finalPreMesh.tangents;
			Gameplay.Instance.DEBUG_VALUE+=1;
		}
	}

    // Update is called once per frame
    void Update()
	{
		UpdateVisStates();
    }
	
	public void UpOneCell(int x, int y)
	{
        visualSelector.Select(x, y);
	}

	/// <summary>
	/// Looks at active SpawnObjects under the same parent as SpawnObject.OriginalSpawnObject, and a
	/// null x or y selects all of them. andCollect is passed to DestroySelf and also plays a
	/// collect sound for each crystal.
	/// </summary>
	public void CheckCrystallsUnderTap(int? x, int? y, bool andCollect)
	{
		var spawnParent = SpawnObject.OriginalSpawnObject.transform.parent;
		var toDel = spawnParent.GetComponentsInChildren<SpawnObject>(false);
		foreach(var cr in toDel)
		{
			if(x == null || y == null || cr.IsItYou(x.Value, y.Value))
			{
				cr.DestroySelf(andCollect);
				if(andCollect)
					SoundEngine.Sound2D.Play(SoundEngine.Waves2D.CollectCrystall);
			}
		}
	}

    /// <summary>
    /// A null list does nothing. Cells whose hidden crystal is red, yellow or blue get a spawned
    /// object at their board-centred position and a sound; other values are skipped.
    /// </summary>
    public void RefreshCrystals(List<Cell> crystals)
	{
        if (crystals == null)
            return;
		for(int f =0;f<crystals.Count;f++)
		{
            var cell = crystals[f];
			float w = _settings.NetWidth;
			float h = _settings.NetHeight;
            float wx = -w * 0.5f + 0.5f + cell.X;
            float wy = -h * 0.5f + 0.5f + cell.Y;
			switch(cell.HiddenCrystall)
			{
                case Cell.Crystall.Red:
					SpawnObject.Spawn(wx, wy, cell.X, cell.Y, SpawnObject.ObjType.RedCrystal);
					SoundEngine.Sound2D.Play(SoundEngine.Waves2D.SpawnCrystal);
					break;
                case Cell.Crystall.Yellow:
					SpawnObject.Spawn(wx, wy, cell.X, cell.Y, SpawnObject.ObjType.YellowCrystal);
					SoundEngine.Sound2D.Play(SoundEngine.Waves2D.SpawnCrystal);
					break;
                case Cell.Crystall.Blue:
					SpawnObject.Spawn(wx, wy, cell.X, cell.Y, SpawnObject.ObjType.BlueCrystal);
					SoundEngine.Sound2D.Play(SoundEngine.Waves2D.SpawnCrystal);
					break;
			}
		}

	}

	public void CreateGoodShotEffect(float cellx, float celly)
	{
		float wx, wy;
		GetCellWorldPosition(cellx, celly, out wx, out wy);
        HUDManager.Instance.fxController.CreateGoodShotEffect(wx, wy);
	}
	
	public void CreateHint(float cellx, float celly)
	{
		float wx, wy;
		GetCellWorldPosition(cellx, celly, out wx, out wy);
		HUDManager.Instance.fxController.CreateHint(wx, wy);
	}
	
	public void CreateHUDComboEffect(int cellx, int celly, int comboNum)
	{
		float wx, wy;
		GetCellWorldPosition(cellx, celly, out wx, out wy);
        HUDManager.Instance.fxController.CreateComboEffect(wx, wy, comboNum);
	}
	
	/// <summary>
	/// Draws one line per consecutive pair of path cells, blue for paths under 5 cells and red
	/// otherwise. A red path starts half a cell out from its first cell and ends half a cell short
	/// of its last. For (2,3),(3,3),(4,3),(4,4),(4,5), the first segment runs from (2.5,3) and the
	/// last ends at (4,4.5). A one-cell path draws nothing.
	/// </summary>
	public void CreateHUDShuft(List<Cell> path)
	{
		bool isGood = path.Count < 5;
		bool isRedPath = !isGood;
		for (int i = 1; i < path.Count; i++)
		{
			var c = path[i - 1];
			var cp = path[i];

			bool isFirst = (1 == i);
			bool isLast = (path.Count - 1 == i);

			float ox = c.X;
			float oy = c.Y;

			if(isRedPath)
			{
				if(isFirst)
				{
					if (cp.X > c.X)
					{
						ox += 0.5f;
					}
					if (cp.X < c.X)
					{
						ox -= 0.5f;
					}
					if (cp.Y > c.Y)
					{
						oy += 0.5f;
					}
					if (cp.Y < c.Y)
					{
						oy -= 0.5f;
					}
				}
			}

			float wox, woy;
			GetCellWorldPosition(ox, oy, out wox, out woy);

			float dx = cp.X;
			float dy = cp.Y;

			if (isRedPath)
			{
				if (isLast)
				{
					if (cp.X > c.X)
					{
						dx -= 0.5f;
					}
					if (cp.X < c.X)
					{
						dx += 0.5f;
					}
					if (cp.Y > c.Y)
					{
						dy -= 0.5f;
					}
					if (cp.Y < c.Y)
					{
						dy += 0.5f;
					}
				}
			}

			float wdx, wdy;
			GetCellWorldPosition(dx, dy, out wdx, out wdy);

			if(isGood)
			{
				HUDManager.Instance.fxController.CreateBlueShuft(wox, woy, wdx, wdy);
			} 
			else
			{
				HUDManager.Instance.fxController.CreateRedShuft(wox, woy, wdx, wdy);
			}
		}

	}
	
	public void CreateHUDRedRingSplash(float celX, float celY)
	{
		float wX;
		float wY;
		GetCellWorldPosition(celX, celY, out wX, out wY);
		HUDManager.Instance.fxController.CreateRedRingSplash(wX, wY);
	}
	
	public void CreateHUDBlueRingSplash(float celX, float celY)
	{
		float wX;
		float wY;
		GetCellWorldPosition(celX, celY, out wX, out wY);
		HUDManager.Instance.fxController.CreateBlueRingSplash(wX, wY);
	}

    /// <summary>
    /// Shows or hides both the touch objects and the board mesh.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        TouchObjectsOffset.gameObject.SetActive(isVisible);
        VisibleObjectsOffset.SetActive(isVisible);
    }
}
