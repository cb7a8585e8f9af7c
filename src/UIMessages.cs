using UnityEngine;
using System;

/// <summary>
/// Opens every window of the game. Sits on the UI anchor, which holds the message boxes; each
/// content prefab is named after its class.
/// </summary>
public class UIMessages : MonoBehaviour
{
	private static UIMessages _instance;

	private void Awake()
	{
		_instance = this;
	}

	public static Transform GetMessageBoxesParent()
	{
		return _instance.transform;
	}

	/// <summary>
	/// Creates a hidden box, adds the content, lets init fill it, then shows the box.
	/// </summary>
	private static MessageBox Open<T>(Action<T, MessageBox> init) where T : Component
	{
		MessageBox box = MessageBox.Create();
		init(box.AddPrefabFromResources("Prefabs/" + typeof(T).Name).GetComponent<T>(), box);
		box.Visible = true;
		return box;
	}

	public static MessageBox CreatePauseWindow(PauseMessage.PausePage page)
	{
		return Open<PauseMessage>((m, box) => m.Init(page, box));
	}

	public static MessageBox CreateSimpleMessage(string caption, string but1Text, Action but1Action,
												 string but2Text = null, Action but2Action = null)
	{
		return Open<SimpleMessage>((m, box) => m.Init(box, caption, but1Text, but1Action, but2Text, but2Action));
	}

	public static MessageBox CreateSelectBoardLevelDialog()
	{
		return Open<SelectBoardLevelDialog>((m, box) => m.Init(box));
	}

	public static void CreateDailyBonusMessage()
	{
		Open<DailyBonusMessage>((m, box) => m.Init(box));
	}

	public static void CreateCollectPrizeMessage(Inventory.InventoryItemType item, int count)
	{
		Open<CollectPrizeMessage>((m, box) => m.Init(box, item, count));
	}

	public static void CreateTutorialMessage1() { Open<TutorialMessage1>((m, box) => m.Init(box)); }
	public static void CreateTutorialMessage2() { Open<TutorialMessage2>((m, box) => m.Init(box)); }
	public static void CreateTutorialMessage3() { Open<TutorialMessage3>((m, box) => m.Init(box)); }
	public static void CreateTutorialMessage4() { Open<TutorialMessage4>((m, box) => m.Init(box)); }

	public static void CreatePostgameplayMessage(PostgameplayMessage.PostgameplayInfo info)
	{
		Open<PostgameplayMessage>((m, box) => m.Init(box, info));
	}
}
