/*
 * Reports its grid coordinates to a callback given in Init, after adding a flat trigger collider.
 */
using UnityEngine;

public class TouchCell : MonoBehaviour {

	int		_selfX, _selfY;
	/// <summary>
	/// This no-op default makes OnClick harmless before Init.
	/// </summary>
	TouchDelegate	_touchDelegate	= delegate(int x, int y) { return; };

	public void Init(int selfx, int selfy, TouchDelegate onTouchDelegate)
	{
		_selfX		= selfx;
		_selfY		= selfy;
		_touchDelegate = onTouchDelegate;
		var boxColl = this.gameObject.AddComponent<BoxCollider>(); 
		boxColl.size		= new Vector3(1, 0.1f, 1);
		boxColl.isTrigger	= true;
	}

	public void OnClick () {
		_touchDelegate(_selfX, _selfY);
	}

	public delegate void TouchDelegate( int x, int y );
}
