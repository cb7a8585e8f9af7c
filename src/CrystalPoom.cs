/*
 * Pulses the object's scale whenever the held count of its inventory item changes, which it
 * detects by reading the count every frame.
 */
using UnityEngine;

public class CrystalPoom : MonoBehaviour {
	
	public Inventory.InventoryItemType OwnType;
	
	private Inventory.InventoryItem _item;
	private int _count;
	private float? _poomStep;
	
	private void Start () {
		_item = Inventory.GetInventoryItem( OwnType );
		// Caching the starting count keeps the pulse from firing at startup.
		_count = _item.GetHaveCount();
	}
	
	private void Update () {
		UpdatePoom();

		int now_count = _item.GetHaveCount();
		
		if ( _count != now_count ) {
			_count = now_count;
			// Restarts the pulse, which begins on the next frame because UpdatePoom already ran
			// this frame.
			_poomStep = 0.0f;
		}
	}
	
	private void UpdatePoom() {
		if ( !_poomStep.HasValue ) { return; }
		
		// Advances 2.5 per second, so one pulse lasts 0.4 seconds.
		_poomStep += Time.deltaTime * 2.5f;
		float k = Mathf.Clamp01( _poomStep.Value );
		
		// Scale rises from 1 to 1.55 at the midpoint and returns to 1.
		float s = 1.0f + Mathf.Sin( k * Mathf.PI ) * 0.55f;
		
		transform.localScale = Vector3.one * s;
		
		if ( _poomStep.Value >= 1.0f ) {
			_poomStep = null;
		}
	}
}
