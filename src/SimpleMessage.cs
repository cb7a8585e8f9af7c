/*
 * Fills a MessageBox with a caption and up to two buttons. Each button is shown only when it has
 * both text and an action, and clicking it closes the box before running its action.
 */
using UnityEngine;

public class SimpleMessage : MonoBehaviour
{
	public MessageBox OwnMBox { get; private set; }

	public Button Button1;
	public Button Button2;
	public UILabel Text;

	public void Init(MessageBox ownMBox, string caption, string but1Text, System.Action but1Action,
								  string but2Text, System.Action but2Action)
	{
		OwnMBox = ownMBox;

		Text.text = caption;

		// An empty label or a null action hides the button, so callers pass a no-op lambda to keep
		// a button that only closes the box.
		if (string.IsNullOrEmpty(but1Text) || but1Action == null)
		{
			Button1.gameObject.SetActive(false);
		}
		else
		{
			Button1.gameObject.SetActive(true);
			Button1.SetOnClickDelegate(() =>
			{
				// The box is closed before the action runs, so the action can open another message
				// box.
				ownMBox.Close();
				but1Action();
			});
			Button1.Caption = but1Text; 
		}

		if (string.IsNullOrEmpty(but2Text) || but2Action == null)
		{
			Button2.gameObject.SetActive(false);
		}
		else
		{
			Button2.gameObject.SetActive(true);
			Button2.SetOnClickDelegate(() =>
			{
				ownMBox.Close();
				but2Action();
			});
			Button2.Caption = but2Text;
		}
	}
}
