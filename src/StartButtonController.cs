/*
 * Shows the Start button's label and adjusts it to the pending game mode's crystal price. When the
 * price is 0, only "Start" is shown, lower down; otherwise "Start" moves up and an "x", the price
 * and a crystal icon appear.
 */
using UnityEngine;

public class StartButtonController : MonoBehaviour
{
	public UILabel LabelStart;
	public UILabel LabelX;
	public UILabel LabelPrice;
	public GameObject CrystalSprite;

	int? prevPrice;

	private void Start()
	{
		Update();
	}

	private void Update()
	{
		int price = 0;
		if (PMGameContent._internalGameMode == Settings.GameMode.Dynamic)
			price = 1;
		if (PMGameContent._internalGameMode == Settings.GameMode.Thoughtful)
			price = 2;

		// The layout is rebuilt only when the price changes. A null prevPrice makes the first call
		// always apply it.
		if (prevPrice.HasValue && prevPrice.Value == price)
			return;

		prevPrice = price;

		Vector3 pos = LabelStart.transform.localPosition;

		if (price == 0)
		{
			pos.y = 28.7f;
			LabelX.gameObject.SetActive(false);
			LabelPrice.gameObject.SetActive(false);
			CrystalSprite.SetActive(false);
		}
		else
		{
			pos.y = 69.4f;
			LabelX.gameObject.SetActive(true);
			LabelPrice.gameObject.SetActive(true);
			CrystalSprite.SetActive(true);
			LabelPrice.text = price.ToString();
		}

		LabelStart.transform.localPosition = pos;
	}
}
