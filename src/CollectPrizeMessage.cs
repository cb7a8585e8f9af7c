/*
 * Fills a daily-prize message box: Init plays a fanfare, shows only the crystal matching the prize
 * type, writes the count and wires the collect button. Collecting closes the owning box and opens
 * a follow-up message. Meanwhile Update plays firework sounds at random intervals.
 */
using UnityEngine;

public class CollectPrizeMessage : MonoBehaviour {
    public Button ButtonCollect;
    public GameObject BlueCrystal;
    public GameObject YellowCrystal;
    public GameObject RedCrystal;
    public UILabel LabelCount;

    public MessageBox OwnMBox { get; private set; }

    public void Init(MessageBox ownMBox, Inventory.InventoryItemType prizeItem, int prizeCount)
    {
        SoundEngine.Sound2D.Play(SoundEngine.Waves2D.DailyTadam);

        OwnMBox = ownMBox;

        ButtonCollect.SetOnClickDelegate(OnButtonCollectClick);
        // Each crystal is active only for its own type, so any other item type shows no crystal.
        BlueCrystal.SetActive(prizeItem == Inventory.InventoryItemType.BlueCrystal);
        YellowCrystal.SetActive(prizeItem == Inventory.InventoryItemType.YellowCrystal);
        RedCrystal.SetActive(prizeItem == Inventory.InventoryItemType.RedCrystal);

        LabelCount.text = prizeCount.ToString();
    }

    private void OnButtonCollectClick()
    {
        // The owning box is closed before the follow-up message is created.
        OwnMBox.Close();
        UIMessages.CreateSimpleMessage(
            "Come back tomorrow\nand get\na daily prize again!",
            "Ok",
            () => { },
            string.Empty,
            null
            );
    }

    private float _time;
    private int _counter;

    /// <summary>
    /// _time starts at zero, so the first firework plays at once; after the seventh the component
    /// disables itself.
    /// </summary>
    private void Update()
    {
        _time -= Time.deltaTime;
        if (_time < 0.0f)
        {
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.Firework);

            // The next firework comes after a random gap of 0.2 to 0.8 seconds.
            _time = Random.Range(0.2f, 0.8f);
            _counter++;

            if (_counter >= 7)
            {
                enabled = false;
            }
        }
    }
}
