/*
 * Base for buttons that turns the OnPress and OnClick messages into three delegates: tap (press
 * down), release and click. It tracks IsPressed and plays SoundClick on every click. Set replaces
 * a delegate outright, the plural Remove resets it to an empty action, and Add first removes the
 * same handler so it is never registered twice.
 */
using UnityEngine;
using System;

public class ButtonHelper : MonoBehaviour
{
    /// <summary>
    /// True from a press until its release or a click.
    /// </summary>
    public bool IsPressed { get; private set; }

    public SoundEngine.Waves2D SoundClick = SoundEngine.Waves2D.Button;

	#region OnChangeDelegates

	/// <summary>
	/// Starts as an empty action, so it can be invoked without a null check.
	/// </summary>
	private Action _onTapDelegate = () => { };
	
	public void SetOnTapDelegate(Action onTapDelegate)
	{
		_onTapDelegate = onTapDelegate;
	}
	
	public void RemoveOnTapDelegates()
	{
		_onTapDelegate = () => { };
	}
	
	public void RemoveOnTapDelegate(Action onTapDelegate)
	{
		_onTapDelegate -= onTapDelegate;
	}
	
	public void AddOnTapDelegate(Action onTapDelegate)
	{
		// Subtracting first means a repeated Add keeps a single copy of the handler instead of
		// calling it twice.
		_onTapDelegate -= onTapDelegate;
		_onTapDelegate += onTapDelegate;
	}
	
	#endregion
	#region OnRelease
	
	private Action _onReleaseDelegate = () => { };
	
	public void SetOnReleaseDelegate(Action onReleaseDelegate)
	{
		_onReleaseDelegate = onReleaseDelegate;
	}
	
	public void RemoveOnReleaseDelegates()
	{
		_onReleaseDelegate = () => { };
	}
	
	public void RemoveOnReleaseDelegate(Action onReleaseDelegate)
	{
		_onReleaseDelegate -= onReleaseDelegate;
	}
	
	public void AddOnReleaseDelegate(Action onReleaseDelegate)
	{
		_onReleaseDelegate -= onReleaseDelegate;
		_onReleaseDelegate += onReleaseDelegate;
	}

    //формально, OnPress = OnTap, но у нас OnPress имеет параметр
    //Для тех случаев, когда нам не нужен параметр, будет доступен OnTap event 
    protected virtual void OnPress(bool pressed)
    {
        IsPressed = pressed;

        // A press runs the tap delegate and a release runs the release delegate.
        if (pressed) { _onTapDelegate(); }
        else { _onReleaseDelegate(); }
    }
		
	#endregion
	#region OnClick
	
	private Action _onClickDelegate = () => { };


    public void SetOnClickDelegate(Action onClickDelegate)
	{
		_onClickDelegate = onClickDelegate;
	}
	
	public void RemoveOnClickDelegates()
	{
		_onClickDelegate = () => { };
	}
	
	public void RemoveOnClickDelegate(Action onClickDelegate)
	{
		_onClickDelegate -= onClickDelegate;
	}
	
	public void AddOnClickDelegate(Action onClickDelegate)
	{
		_onClickDelegate -= onClickDelegate;
		_onClickDelegate += onClickDelegate;
	}

    /// <summary>
    /// Goes through OnClick, so it also plays the click sound and clears IsPressed, just as a real
    /// click does.
    /// </summary>
    public void EmulateClick()
    {
        OnClick();
    }
	
	#endregion
	#region OnChange

    protected virtual void OnClick()
    {
        SoundEngine.Sound2D.Play(SoundClick);
        // A click ends the press even if no release has arrived.
        IsPressed = false;
        _onClickDelegate();
    }

    #endregion

    protected virtual void Update()
    {

    }
}
