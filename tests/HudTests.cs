/*
 * Plays a level 1 round of 120 s through HUD clicks and waits, and checks the status, the printed
 * screen text and the inventory counts. Crystal counts are set before StartRound when the HUD
 * should show them, or after it when the button must find none. The danger checks read the private
 * _flashingType field through reflection, and a bare Danger component is also built and driven
 * directly to time its fade.
 */
using System.Collections.Generic;
using System.Reflection;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD in a Normal round at level 1 (120 s): its buttons, the time and counts, the danger warning.
/// </summary>
public class HudTests : GameTest
{
	[Fact]
	public void PauseButtonOpensThePauseWindow()
	{
		StartRound();
		string screen = Do("click ButtonPause");
		Assert.Equal(Gameplay.PlayStatus.Pause, Gameplay.CurrentStatus);
		Assert.Contains("window: PauseMessage", screen);
		Assert.Contains("PMPauseContent/Caption: PAUSE", screen);
	}

	[Fact]
	public void HudShowsTheTimeRunningDownAndTheCrystalCounts()
	{
		SetCount(Inventory.InventoryItemType.RedCrystal, 2);
		SetCount(Inventory.InventoryItemType.YellowCrystal, 4);
		SetCount(Inventory.InventoryItemType.BlueCrystal, 6);
		StartRound();
		string screen = Do("wait 30");
		// The HUD prints the remaining fraction as a rounded percent; after 30 of 120 s about 75%
		// is left.
		Assert.Contains("HUD: time " + Mathf.RoundToInt(Gameplay.Instance.GetLeftTime() * 100) + "%", screen);
		Assert.InRange(Gameplay.Instance.GetLeftTime(), 0.7f, 0.8f);
		Assert.Contains("ButtonRedCrystal/Caption: 2", screen);
		Assert.Contains("ButtonYellowCrystal/Caption: 4", screen);
		Assert.Contains("ButtonBlueCrystal/Caption: 6", screen);
	}

	[Fact]
	public void BlueCrystalButtonAddsAThirdOfTheRound()
	{
		SetCount(Inventory.InventoryItemType.BlueCrystal, 1);
		StartRound();
		Wait(60);
		float left = Gameplay.Instance.GetLeftTime();
		Do("click ButtonBlueCrystal");
		// Blue adds about 40 of the 120 s; from 0.5 left after 60 s, this gives about 0.83.
		Assert.InRange(Gameplay.Instance.GetLeftTime() - left, 0.3f, 0.34f);
		Assert.Equal(0, Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal));
	}

	// With none held the button opens the store; closing it uses one if one was bought.
	[Theory]
	[InlineData("ButtonRedCrystal", Inventory.InventoryItemType.RedCrystal, "Buy_red_10", 9)]
	[InlineData("ButtonYellowCrystal", Inventory.InventoryItemType.YellowCrystal, "Buy_yellow_15", 14)]
	[InlineData("ButtonBlueCrystal", Inventory.InventoryItemType.BlueCrystal, "Buy_blue_25", 24)]
	[InlineData("ButtonBlueCrystal", Inventory.InventoryItemType.BlueCrystal, null, 0)]
	public void CrystalButtonWithNoneHeldOpensTheStore(string button, Inventory.InventoryItemType type, string buy, int left)
	{
		StartRound();
		// The count is cleared after StartRound so that the button finds none held.
		SetCount(type, 0);
		string screen = Do("click " + button);
		Assert.Contains("PMStoreContent/Caption: STORE", screen);
		if (buy != null)
		{
			// Makes the next store purchase succeed, after which Button1 closes the thank-you
			// message.
			Billing.ApproveNextPurchase();
			Assert.Contains("Thank you", Do("click " + buy));
			Do("click Button1");
		}
		Do("click ButtonClose", "wait 0.5");
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
		// The bought pack minus the one used on close, for example 10 red - 1 = 9; with no
		// purchase the count stays 0.
		Assert.Equal(left, Inventory.GetHaveItemCount(type));
	}

	[Theory]
	[InlineData(85, Danger.FlashingType.NoFlashing)]
	[InlineData(95, Danger.FlashingType.DangerMedium)]
	[InlineData(110, Danger.FlashingType.DangerHard)]
	public void DangerFlashesNearTheEndOfTheTime(float wait, Danger.FlashingType flashing)
	{
		StartRound();
		string screen = Do("wait " + wait);
		Danger danger = (Danger)Object.FindObjectOfType(typeof(Danger));
		Assert.Equal(flashing, typeof(Danger).GetField("_flashingType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(danger));
		Assert.Equal(flashing != Danger.FlashingType.NoFlashing, screen.Contains("DANGER"));
	}

	[Fact]
	public void DangerSpritesFadeInOverFrames()
	{
		Danger danger = new GameObject("Danger").AddComponent<Danger>();
		danger.OwnLabel = new GameObject("Label").AddComponent<UILabel>();
		danger.OwnSprites = new List<UISprite> { new GameObject("Top").AddComponent<UISprite>() };
		// No sine: the alpha is the fade's amplitude over 8.
		danger.FlashingPeriodMedium = 0f;
		Wait(5);
		Danger.SetFlashing(Danger.FlashingType.DangerMedium);
		Wait(1);
		// The amplitude climbs by 0.2 per waited unit: after 1 the alpha is 0.2/8 = 0.025, and
		// after 5 in all it is 1/8 = 0.125.
		Assert.Equal(0.2f / 8, danger.OwnSprites[0].color.a, 3);
		Wait(4);
		Assert.Equal(1f / 8, danger.OwnSprites[0].color.a, 3);
	}
}
