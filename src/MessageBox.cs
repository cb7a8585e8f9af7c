/*
 * Manages a message box made from a resource prefab. Create instantiates it under the shared
 * message-box parent, resets its transform and hides it through Init, so callers must set Visible
 * to show it. Content goes under ContentParent, and Close runs the close delegate before
 * destroying the object.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MessageBox : MonoBehaviour {

    public bool NeedGrayBackground = true;
    public Transform ContentParent;
    private bool _visible;

    private Action _onCloseDelegate = () => { };


    private const string MSGBOX_PREFAB_PATH = "Prefabs/MessageBox";

    public static MessageBox Create()
    {
        GameObject msgBoxPrefab = Resources.Load(MSGBOX_PREFAB_PATH) as GameObject;
        GameObject go = Instantiate(msgBoxPrefab) as GameObject;

        go.transform.parent = UIMessages.GetMessageBoxesParent();
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        MessageBox box = go.GetComponent<MessageBox>();
        box.Init();

        return box;
    }

    public void Init()
    {
        // Setting _visible to true first makes the setter see a change and deactivate the object;
        // otherwise the equality check would skip it.
        _visible = true;
        Visible = false;
    }

	#region Helper functions

	public GameObject AddPrefabFromResources(string prefabPath)
	{
		return Utils.LoadPrefabFromResources (prefabPath, ContentParent);
	}

	public GameObject InstantiatePrefab( GameObject prefab )
	{
		return Utils.InstantiatePrefab( prefab, ContentParent );
	}

    public bool Visible
    {
        get { return _visible; }
        set {
            // Only a real change touches the object's active state.
            if (_visible.Equals(value)) { return; }

            _visible = value;

            gameObject.SetActive(_visible);
        }
    }

    #endregion
	#region OnCloseDelegates
	
	public void SetOnCloseDelegate( Action onCloseDelegate )
	{
		_onCloseDelegate = onCloseDelegate;
	}
	
	public void RemoveOnCloseDelegates()
	{
		_onCloseDelegate = () => { };
	}

	public void AddOnCloseDelegate( Action onCloseDelegate )
	{
		// Removing first keeps a handler that is added twice from running twice.
		_onCloseDelegate -= onCloseDelegate;
		_onCloseDelegate += onCloseDelegate;
	}
	
	#endregion

	public void Close()
	{

		_onCloseDelegate();

		// The delegate runs before destruction, and Destroy completes after the current frame.
		Destroy(this.gameObject);
	}
}
