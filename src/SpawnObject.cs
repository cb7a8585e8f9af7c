/*
 * The first SpawnObject to wake becomes a hidden template. Spawn clones it under the same parent,
 * and Init gives each clone a crystal view chosen by type, records its plate cell, places it and
 * activates it. DestroySelf removes a spawned object and can credit one matching crystal to
 * Inventory.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour {

	public GameObject	RedCrystalPrefab;
	public GameObject	YellowCrystalPrefab;
	public GameObject	BlueCrystalPrefab;

	/// <summary>
	/// Spawn clones this template, so a SpawnObject must have awoken before the first Spawn call.
	/// </summary>
	public static SpawnObject OriginalSpawnObject	= null;

	/// <summary>
	/// True when Init recorded plate cell (opX, opY) for this object.
	/// </summary>
	public bool	IsItYou(int opX, int opY) {
		return ( (_onPlateX == opX) && (_onPlateY == opY) );
	}

	/// <summary>
	/// With andCollect false, the object is removed without changing the inventory.
	/// </summary>
	public void DestroySelf( bool andCollect ) {
		this.gameObject.SetActive(false);
		if (andCollect) {
			switch ( _selfObjType ) { 
				case ObjType.RedCrystal:
				Inventory.AddItem( Inventory.InventoryItemType.RedCrystal, 1 );
				break;
				case ObjType.YellowCrystal:
				Inventory.AddItem( Inventory.InventoryItemType.YellowCrystal, 1 );
				break;
				case ObjType.BlueCrystal:
				Inventory.AddItem( Inventory.InventoryItemType.BlueCrystal, 1 );
				break;
				default:
				break;
			}
		}
		Destroy(this.gameObject);
	}

	public enum ObjType {
		RedCrystal,
		YellowCrystal,
		BlueCrystal,
	};

	public static void Spawn(float x, float z, int onPlateX, int onPlateY, ObjType objType ) {
		GameObject newObj = Instantiate(OriginalSpawnObject.gameObject) as GameObject;
		// The clone copies the template's inactive state until Init activates it.
		newObj.transform.parent = OriginalSpawnObject.transform.parent;
		newObj.GetComponent<SpawnObject>().Init(x, z, onPlateX, onPlateY, objType );
	}

	float?	lifeTime;

	void Awake()
	{
		if ( null == OriginalSpawnObject ) {
			OriginalSpawnObject = this;
			OriginalSpawnObject.gameObject.SetActive(false);
		}
		else {
			// Clones get a lifeTime of zero, while the template keeps null.
			lifeTime = 0;
		}
	}


	int		_onPlateX;
	int		_onPlateY;
	ObjType	_selfObjType;

	public void Init(float x, float z, int onPlateX, int onPlateY, ObjType objType ) {
		_onPlateX	= onPlateX;
		_onPlateY	= onPlateY;
		_selfObjType= objType;

		GameObject curViewPrefab = null;
		switch ( objType ) { 
		case ObjType.RedCrystal:
			curViewPrefab	= RedCrystalPrefab;
			break;
		case ObjType.YellowCrystal:
			curViewPrefab	= YellowCrystalPrefab;
			break;
		case ObjType.BlueCrystal:
			curViewPrefab	= BlueCrystalPrefab;
			break;
		default:
			break;
		}
		// The view is parented to this object and reset to its origin with unit scale and no
		// rotation.
		GameObject view = (GameObject)Instantiate( curViewPrefab );
		view.transform.parent = this.transform;
		view.transform.localScale	= Vector3.one;
		view.transform.localRotation= Quaternion.identity;
		view.transform.localPosition = Vector3.zero;

		// The height is fixed at 0, and x and z are local to the shared parent.
		this.transform.localPosition = new Vector3(x, 0, z);
		this.gameObject.SetActive( true );
	}
	
	void Update () {
	}
}
