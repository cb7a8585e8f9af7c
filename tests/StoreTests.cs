/*
 * Each test launches the game, drives its menus with screen commands and checks the printed
 * screen, the saved settings and the inventory; product ids that billing reports as consumed are
 * collected through a handler added in the constructor and removed in Dispose.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Stubs;
using UnityEngine;
using Xunit;
using Item = Inventory.InventoryItemType;

/// <summary>
/// The settings page's volume and language, the store page and every purchase through the
/// billing stand-in.
/// </summary>
public class StoreTests : GameTest, System.IDisposable
{
	/// <summary>
	/// Product ids in the order their consume events arrive; the list starts empty for each test,
	/// since xUnit builds a new instance per test.
	/// </summary>
	readonly List<string> _consumed = new List<string>();

	public StoreTests()
	{
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumed;
	}

	void OnConsumed(GooglePurchase purchase)
	{
		_consumed.Add(purchase.productId);
	}

	/// <summary>
	/// Listing System.IDisposable on this class maps the interface call to this method instead of
	/// the base one, so the static event drops the handler before base cleanup runs.
	/// </summary>
	public new void Dispose()
	{
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumed;
		base.Dispose();
	}

	[Fact]
	public void VolumeSliderSetsSnappedVolumeAndMutes()
	{
		Settings.SoundVolume = 1f;
		Launch();
		Assert.Contains("scroll VolumeScrollBar 1.00", Do("click ButtonSettings"));
		// 0.37 is expected to land on 0.35 in the setting, the bar's x scale and the listener
		// volume, with the first mute mark still hidden.
		Do("scroll VolumeScrollBar 0.37", "wait 0.5");
		Assert.Equal(0.35f, Settings.SoundVolume, 4);
		Assert.Equal(0.35f, WindowTests.Part("Bar").localScale.x, 4);
		Assert.Equal(0.35f, AudioListener.volume, 4);
		Assert.False(WindowTests.Part("No1").gameObject.activeSelf);

		// 0.02 drops to 0, which mutes and shows both marks.
		Do("scroll VolumeScrollBar 0.02", "wait 0.5");
		Assert.Equal(0f, Settings.SoundVolume);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(WindowTests.Part("No1").gameObject.activeSelf && WindowTests.Part("No2").gameObject.activeSelf);
	}

	[Fact]
	public void LanguagePopupSwitchesTheLanguage()
	{
		Launch();
		Assert.Contains("select LanguageSelection English of English, Russian", Do("click ButtonSettings"));
		Assert.Contains("ButtonSettingsBack/Caption: Назад", Do("select LanguageSelection Russian"));
		Assert.Contains("ButtonNewGame/Caption: Новая игра", Do("click ButtonSettingsBack"));
		Do("quit");

		// A fresh engine on the same prefs file shows the Russian choice was saved.
		Engine.Reset();
		Engine.SetPrefsFile(PrefsFile);
		Launch();
		Assert.Contains("ButtonNewGame/Caption: Новая игра", Do("wait 0.1"));
		Assert.Contains("select LanguageSelection Russian of English, Russian", Do("click ButtonSettings"));
		Assert.Contains("ButtonSettingsBack/Caption: Back", Do("select LanguageSelection English"));
	}

	[Fact]
	public void StorePageShowsEveryItemWithItsPrice()
	{
		Launch();
		string screen = Do("click ButtonStore");
		Assert.DoesNotContain("Please wait", screen);
		Assert.Equal(11, Regex.Matches(screen, @"Buy_\w+/Price: 0\.00").Count);
		Assert.Contains("ButtonStoreBack", screen);
	}

	[Fact]
	public void RefusedPurchaseAddsNothing()
	{
		Launch();
		int[] before = Counts();
		string screen = Do("click ButtonStore", "click Buy_kit");
		Assert.Contains("content/Caption: Purchase failed", screen);
		Assert.Equal(before, Counts());
		Assert.Contains("Buy_kit/Price", screen);
	}

	[Fact]
	public void ApprovedPackAddsItsItemsAndIsConsumed()
	{
		Launch();
		int[] before = Counts();
		// Without this call the purchase is refused, as the test above shows.
		Stubs.Billing.ApproveNextPurchase();
		string screen = Do("click ButtonStore", "click Buy_kit");
		Assert.Contains("Thank you / for purchase!", screen);
		// The kit adds 25 red, 35 yellow and 60 blue crystals, in Counts order, and is consumed
		// once.
		Assert.Equal(new[] { before[0] + 25, before[1] + 35, before[2] + 60 }, Counts());
		Assert.Equal(new[] { "kit" }, _consumed);
	}

	[Fact]
	public void FullVersionIsSoldOnce()
	{
		Launch();
		Stubs.Billing.ApproveNextPurchase();
		string screen = Do("click ButtonStore", "click Buy_full_version");
		Assert.Contains("Thank you", screen);
		Assert.True(Inventory.isHaveItem(Item.FullGameVersion));
		Assert.Contains("Buy_full_version/Sold: SOLD", screen);
		Assert.DoesNotContain("Buy_full_version/Price", screen);
		// The full version is kept, not consumed.
		Assert.Empty(_consumed);

		screen = Do("click Button1", "click Buy_full_version");
		Assert.DoesNotContain("window: SimpleMessage", screen);
		Assert.Equal(1, Inventory.GetHaveItemCount(Item.FullGameVersion));
	}

	static int[] Counts()
	{
		return new[] { Inventory.GetHaveItemCount(Item.RedCrystal), Inventory.GetHaveItemCount(Item.YellowCrystal), Inventory.GetHaveItemCount(Item.BlueCrystal) };
	}
}
