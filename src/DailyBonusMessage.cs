/*
 * Runs a daily-bonus wheel inside a MessageBox: Init binds the Go button and reads the wheel's
 * starting angle, and a click starts the spin. Update then turns the Rotator, plays a tick on each
 * 45-degree sector change, and picks a prize from the final sector once the spin ends. ShowPrize
 * closes the box, adds the prize to the inventory and shows the collect-prize message.
 */
using UnityEngine;

public class DailyBonusMessage : MonoBehaviour
{
	public MessageBox OwnMBox { get; private set; }

	public Button ButtonGo;
	public Transform Rotator;

	/// <summary>
	/// Null while the wheel is idle; a click sets it to 0, and Update advances it toward 1 as the
	/// spin's progress.
	/// </summary>
	private float? _step = null;
	private float _stepScaler = 0.15f;

	private float _angle;

	private Inventory.InventoryItemType prizeItem;
	private int prizeCount;

	private int prevSector = -1;

	public void Init(MessageBox ownMBox)
	{
		OwnMBox = ownMBox;
		ButtonGo.SetOnClickDelegate(OnButtonGoClick);
		// The current angle is read here so the spin continues from wherever the wheel was placed,
		// not from zero.
		_angle = Rotator.localRotation.eulerAngles.z;
	}

	private void OnButtonGoClick()
	{
		_step = 0.0f;
		ButtonGo.gameObject.SetActive(false);
		_stepScaler = Random.Range(0.1f, 0.2f);
	}

	/// <summary>
	/// Maps an angle to one of eight sectors, 0 to 7. For example, -400 rounds to -400, becomes 320
	/// after adding 360, and 320 / 45 gives sector 7. An angle of 359.6 rounds to 360, wraps to 0
	/// and gives sector 0.
	/// </summary>
	private int getSectorByAngle(float angle)
	{
		int ret = Mathf.RoundToInt(angle);
		while (ret < -720)
			ret += 720;
		while (ret < 0)
			ret += 360;
		ret %= 360;
		ret /= 45;
		return ret;
	}

	private void Update()
	{
		if (!_step.HasValue)
			return;

		// A scaler between 0.1 and 0.2 makes the spin last about 10 to 5 seconds.
		_step += Time.deltaTime * _stepScaler;

		// The sine of progress times pi rises from 0 to 1 and falls back to 0, so the wheel speeds
		// up and then eases to a stop. At its peak it turns 3 × 360 = 1080 degrees per second.
		float rotSpeed = Mathf.Sin(Mathf.Clamp01(_step.Value) * Mathf.PI);
		_angle -= rotSpeed * 3.0f * 360.0f * Time.deltaTime;

		Rotator.transform.localRotation = Quaternion.Euler(0, 0, _angle);

		int curSector = getSectorByAngle(_angle);
		if (prevSector != curSector)
		{
			prevSector = curSector;
			SoundEngine.Sound2D.Play(SoundEngine.Waves2D.Tick);
		}

		// Clearing _step stops further Update work, so the prize is chosen only once per spin.
		if (_step.Value >= 1.0f)
		{
			_step = null;
			switch (curSector)
			{
				case 0:
					prizeItem = Inventory.InventoryItemType.YellowCrystal;
					prizeCount = 1;
					break;
				case 1:
					prizeItem = Inventory.InventoryItemType.BlueCrystal;
					prizeCount = 5;
					break;
				case 2:
					prizeItem = Inventory.InventoryItemType.RedCrystal;
					prizeCount = 2;
					break;
				case 3:
					prizeItem = Inventory.InventoryItemType.BlueCrystal;
					prizeCount = 3;
					break;
				case 4:
					prizeItem = Inventory.InventoryItemType.RedCrystal;
					prizeCount = 1;
					break;
				case 5:
					prizeItem = Inventory.InventoryItemType.BlueCrystal;
					prizeCount = 1;
					break;
				case 6:
					prizeItem = Inventory.InventoryItemType.YellowCrystal;
					prizeCount = 3;
					break;
				case 7:
					prizeItem = Inventory.InventoryItemType.BlueCrystal;
					prizeCount = 3;
					break;
			}

			// ShowPrize is scheduled through DefferedActionTimer rather than called now, so the
			// wheel stays visible on the winning sector first.
			DefferedActionTimer.Create(ShowPrize, 1.0f);
		}
	}

	private void ShowPrize()
	{
		OwnMBox.Close();
		Inventory.GetInventoryItem(prizeItem).Add(prizeCount);
		UIMessages.CreateCollectPrizeMessage(prizeItem, prizeCount);
	}

}
