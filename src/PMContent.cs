/*
 * Base class for the pause window's pages; Init stores the owning PauseMessage so a page can
 * switch to its sibling pages.
 */
using UnityEngine;

public class PMContent : MonoBehaviour
{
	public UILabel Caption;

	protected PauseMessage _parentWnd;

	public void Init(PauseMessage parentWnd)
	{
		_parentWnd = parentWnd;
	}
}
