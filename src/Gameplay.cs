/*
 * Runs one round of the board game. A static status (select, countdown, running, pause, win, lose)
 * decides what Update and the input handlers may do, and _currentTime counts down toward a loss.
 * StartGame sets up Plate and GameplayVisual and starts a three-second countdown. After that, taps
 * arrive in OnCellTouch in pairs and go to Plate.TryShot; accepted shots refill time, pay out
 * crystals and may end the round through CheckWin, while Update drains the timer and calls
 * CheckLose. The TryUse methods spend crystals or open a store page, and Postgameplay settles
 * score and level once a round ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gameplay : MonoBehaviour
{
	public enum PlayStatus
	{
        SelectGame = 0,
        Countdown = 1,
        Running = 2,
        Pause = 3,
        PostgameplayWin = 4,
        PostgameplayLose = 5,
	}

	/// <summary>
	/// Upper bound for the level difficulty passed to Plate.Init; StartGame clamps the lower end to
	/// 1.
	/// </summary>
	private const float MAX_DIFFICULTY = 34;
	public UILabel LabelDifficulty;
    private Combo combo = new Combo();
    public struct GPSettings
    {
        public int NetWidth;
        public int NetHeight;
        public float Difficulty;
    }
    public int DEBUG_VALUE = 0;
    public static Gameplay Instance;
    public Transform CamerasTransform;
    public GameplayVisual Visual;
    /// <summary>
    /// Static, so the status outlives a destroyed Gameplay; Awake reads it to choose between the
    /// main pause window and starting a game directly.
    /// </summary>
    static PlayStatus _currentStatus = PlayStatus.SelectGame;
    /// <summary>
    /// Seconds left in the round. Every bonus is clamped into 0..FullGameplayTime, and StartGame
    /// resets it to the full time.
    /// </summary>
    float _currentTime = 1;
    /// <summary>
    /// When false, Update stops after the plate animations, and neither the combo timer nor the
    /// round timer advances.
    /// </summary>
    public static bool AvailTimer = true;
    /// <summary>
    /// Cleared in Awake and at the end of a round, and set when "GO" shows. It gates taps on
    /// non-empty cells, crystal use and pausing.
    /// </summary>
    public static bool AvailInput = true;
    public static GPSettings GameplaySettings;
    /// <summary>
    /// Set after the first tap of a pair; selX/selY then hold that cell until a second tap tries a
    /// shot from it.
    /// </summary>
    bool selected;
    int selX;
    int selY;
    /// <summary>
    /// Null until the first running frame checks Settings; after the tutorial is shown once it
    /// stays false for this instance.
    /// </summary>
    bool? _needTutorial;
    /// <summary>
    /// Crystals used this round, zeroed in StartGame and reported in the postgame message.
    /// </summary>
    private int _spentBlue;
    private int _spentYellow;
    private int _spentRed;
    public static PlayStatus CurrentStatus
    {
        get
        {
            return _currentStatus;
        }

        set
        {
            _currentStatus = value;
        }
    }

    /// <summary>
    /// Registers the singleton and blocks input until a countdown finishes;
    /// Loading.IsGameplayLoaded is set on both branches.
    /// </summary>
    void Awake()
    {
        Instance = this;
        AvailInput = false;

        if(CurrentStatus == PlayStatus.SelectGame)
        {
            UIMessages.CreatePauseWindow(PauseMessage.PausePage.Main);
            Visual.SetVisible(false);
        }
        else
        {
            StartGame();
        }
        Loading.IsGameplayLoaded = true;
        HUDManager.Instance.HidePanel(true);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Copies each cell's state from Plate into GameplayVisual.VisStates. GameplayVisual's own
    /// Update then redraws only the cells whose copied state changed, so this must follow any Plate
    /// change that should become visible.
    /// </summary>
    void UpdateVisual()
    {
        LabelDifficulty.text = Settings.BoardLevel.ToString();
        for(int x = 0; x<GameplaySettings.NetWidth; x++)
        {
            for(int y = 0;y<GameplaySettings.NetHeight;y++)
            {
                int cellState = Plate.GetCellState(x, y);
                Visual.VisStates[x, y].nativeState = cellState;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Handles one tap. A tap on an empty cell only collects crystals lying there, even while input
    /// is blocked. Otherwise the first tap selects a cell and the second tries a shot from it. If
    /// the shot is rejected (no path, an empty path or more than four cells), the selection moves
    /// to the second cell.
    /// </summary>
    void OnCellTouch(int x, int y)
    {
        if (CurrentStatus == PlayStatus.Pause || CurrentStatus == PlayStatus.Countdown || CurrentStatus == PlayStatus.PostgameplayWin || CurrentStatus == PlayStatus.PostgameplayLose)
            return;
        if(Plate.GetCellState(x,y) == Plate.STATE_EMPTY)
        {
            Visual.CheckCrystallsUnderTap(x, y, true);
            return;
        }
        if (!AvailInput)
            return;
        // Stone cells, permanent or temporary, can neither be selected nor targeted.
        if (Plate.GetCellState(x, y) == Plate.STATE_HACK)
            return;
        if (Plate.GetCellState(x, y) == Plate.STATE_HACK_TEMP)
            return;
        Visual.UpOneCell(x, y);
        if (!selected)
        {
            selX = x;
            selY = y;
            selected = true;
            Visual.visualSelector.LightTo(x, y);
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.SimpleTap);
            return;
        }
        // Tapping the selected cell again leaves the selection as it is.
        if (selX == x && selY == y)
            return;
        List<Cell> crystalls;
        var path = Plate.TryShot(selX, selY, x, y, out crystalls);
        if(path == null || path.Count == 0 || path.Count > 4)
        {
            selX = x;
            selY = y;
            selected = true;
            Visual.visualSelector.LightTo(x, y);
        }
        else
        {
            // Shot accepted: the selection is cleared, the board is re-read from Plate, and
            // crystals uncovered by the shot are spawned.
            selected = false;
            UpdateVisual();
            Visual.RefreshCrystals(crystalls);
            Visual.visualSelector.Select(-10, -10);
            Visual.visualSelector.LightAll();
            Visual.visualSelector.AddWave(x, y);

            if (Settings.CurrentGameMode == Settings.GameMode.Normal)
            {
                Combo.ComboStep step = combo.OnShot();
                // Normal mode: the combo step sets the time refill and crystal payout. For
                // example, with 40 s left of a 60 s round and a 30 s bonus, time becomes min(70,
                // 60) = 60.
                _currentTime = Mathf.Clamp(_currentTime + step.BonusTime, 0, FullGameplayTime);
                AddTimeLabels.Show("+" + Mathf.RoundToInt(step.BonusTime).ToString());
                Inventory.GetInventoryItem(Inventory.InventoryItemType.RedCrystal).Add(step.BonusRedCrystals);
                Inventory.GetInventoryItem(Inventory.InventoryItemType.YellowCrystal).Add(step.BonusYellowCrystals);
                Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal).Add(step.BonusBlueCrystals);
                GCScoringCalculator.OnCombo(step.Order);
                if (step.Order > 0)
                {
                    Visual.CreateHUDComboEffect(x, y, step.Order + 1);
                }
            }
            if(Settings.CurrentGameMode == Settings.GameMode.Dynamic)
            {
                GCScoringCalculator.OnCombo(1);
                // Dynamic mode adds half of the full round whatever the combo; with a 12 s round
                // and 3 s left, time rises to 9 s.
                _currentTime = Mathf.Clamp(_currentTime + FullGameplayTime * 0.5f, 0, FullGameplayTime);
                AddTimeLabels.Show("+" + "50%");
            }
        }
        // Any path found gets feedback, including a rejected long one: more than four cells is a
        // bad shot shown in red, otherwise a good shot in blue.
        if (path != null)
        {
            if(path.Count > 4)
            {
                GorillaEmotions.SetEmotion(GorillaEmotions.EmotionType.Negative);
                Visual.CreateHUDRedRingSplash(x, y);
                SoundEngine.Sound2D.Play(SoundEngine.Waves2D.BadShot);
            }
            else
            {
                GorillaEmotions.SetEmotion(GorillaEmotions.EmotionType.Positive);
                Visual.CreateHUDBlueRingSplash(x, y);
                Visual.CreateGoodShotEffect(x, y);
                SoundEngine.Sound2D.Play(SoundEngine.Waves2D.GoodShot);
            }
            Visual.CreateHUDShuft(path);
        } 
        else
        {
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.SimpleTap);
        }
          
        // Runs after every second tap that gets this far, whether or not the shot was accepted.
        CheckWin();
    }

    /// <summary>
    /// Uses a red crystal only while running with input on. With none owned, it pauses on the red
    /// store page; when that window closes, it uses one if the player now owns any. The yellow and
    /// blue methods follow the same pattern.
    /// </summary>
    public void TryUseRedCrystal()
    {
        if (CurrentStatus != PlayStatus.Running)
            return;
        if (!AvailInput)
            return;
        if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.RedCrystal) < 1)
        {
            var mb = SetPause(PauseMessage.PausePage.StoreRed);
            mb.AddOnCloseDelegate(() =>
            {
                if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.RedCrystal) > 0)
                {
                    UseRedCrystal();
                }
            });
            return;
        }
        UseRedCrystal();
    }

    /// <summary>
    /// Counts and consumes one red crystal, clears the selection highlight, then has Plate
    /// reshuffle the board.
    /// </summary>
    void UseRedCrystal()
    {
        _spentRed++;
        SoundEngine.Sound2D.Play(SoundEngine.Waves2D.UseRedCrystal);
        Inventory.OnUseItem(Inventory.InventoryItemType.RedCrystal, 1);
        Visual.visualSelector.Unselect();
        Plate.RandomizeByRedCrystal();
    }

    public void TryUseYellowCrystal()
    {
        if (CurrentStatus != PlayStatus.Running)
            return;
        if (!AvailInput)
            return;
        if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.YellowCrystal) < 1)
        {
            var mb = SetPause(PauseMessage.PausePage.StoreYellow);
            mb.AddOnCloseDelegate(() =>
            {
                if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.YellowCrystal) > 0)
                {
                    UseYellowCrystal();
                }
            });
            return;
        }
        UseYellowCrystal();
    }

    /// <summary>
    /// Counts and consumes one yellow crystal, asks Plate for a pair of cells, and highlights and
    /// marks both with hints.
    /// </summary>
    void UseYellowCrystal()
    {
        _spentYellow++;
        SoundEngine.Sound2D.Play(SoundEngine.Waves2D.UseYellowCrystal);
        Inventory.OnUseItem(Inventory.InventoryItemType.YellowCrystal, 1);
        Cell c0;
        Cell c1;
        Plate.GetRandomVariant(out c0, out c1);
        Visual.visualSelector.Select(c0.X, c0.Y, c1.X, c1.Y);
        Visual.CreateHint(c0.X, c0.Y);
        Visual.CreateHint(c1.X, c1.Y);
    }

    public void TryUseBlueCrystal()
    {
        // Blue crystals are accepted only in Normal mode.
        if (Settings.CurrentGameMode != Settings.GameMode.Normal)
            return;
        if (CurrentStatus != PlayStatus.Running)
            return;
        if (!AvailInput)
            return;
        if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal) < 1)
        {
            var mb = SetPause(PauseMessage.PausePage.StoreBlue);
            mb.AddOnCloseDelegate(() =>
            {
                if (Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal) > 0)
                {
                    UseBlueCrystal();
                }
            });
            return;
        }
        UseBlueCrystal();
    }

    void UseBlueCrystal()
    {
        _spentBlue++;
        SoundEngine.Sound2D.Play(SoundEngine.Waves2D.UseBlueCrystal);
        Inventory.OnUseItem(Inventory.InventoryItemType.BlueCrystal, 1);
        // The time bonus is a third of the round, so with FullGameplayTime 60 about 20 s is added,
        // capped at 60.
        _currentTime = Mathf.Clamp(_currentTime + BlueCrystallTimeBonus, 0, FullGameplayTime);
    }

    /// <summary>
    /// Round length in seconds for the current level and mode, set in StartGame.
    /// </summary>
    public float FullGameplayTime
    {
        get;
        private set;
    }

    public float BlueCrystallTimeBonus
    {
        get;
        private set;
    }

    /// <summary>
    /// Fraction of time left; for example, 15 s of 60 s gives 0.25, and negative time clamps to 0.
    /// </summary>
    public float GetLeftTime()
    {
        return Mathf.Clamp01(_currentTime / FullGameplayTime);
    }

    // Update is called once per frame
    void Update()
    {
        // After a round ends, only the plate rotation keeps animating.
        if (CurrentStatus == PlayStatus.PostgameplayLose || CurrentStatus == PlayStatus.PostgameplayWin)
        {
            Plate.UpdateRotating();
            return;
        }
        // Resume sets this to 3. It reaches 0 on the third frame, and only then do the status and
        // the round timer return to running.
        if(_needSwitchToRunning > 0)
        {
            _needSwitchToRunning--;
            if(_needSwitchToRunning == 0)
            {
                CurrentStatus = PlayStatus.Running;
            }
        }
        if (CurrentStatus == PlayStatus.Countdown)
        {
            UpdateCountdown();
            return;
        }
        Plate.UpdateRotating();
        Plate.UpdateSwaping();
        if (CurrentStatus != PlayStatus.Running)
            return;
        if (!AvailTimer)
            return;
        combo.UpdateTimer();
        // Thoughtful mode has no time limit: the timer never drains, and CheckLose returns early.
        if (Settings.CurrentGameMode != Settings.GameMode.Thoughtful)
            _currentTime -= Time.deltaTime;
        CheckLose();
        CheckTutorial();
    }

    /// <summary>
    /// Runs on the first running frame; if the tutorial hasn't been passed, it pauses the game and
    /// shows the first tutorial message once.
    /// </summary>
    void CheckTutorial()
    {
        if(!_needTutorial.HasValue)
        {
            _needTutorial = !Settings.TutorialPassed;
        }
        if (!_needTutorial.Value)
            return;
        _needTutorial = false;
        CurrentStatus = PlayStatus.Pause;
        UIMessages.CreateTutorialMessage1();
    }

    /// <summary>
    /// Only a running game with input on can be paused.
    /// </summary>
    public void Pause()
    {
        if (!AvailInput)
            return;
        if (CurrentStatus != PlayStatus.Running)
            return;
        SetPause(PauseMessage.PausePage.Main);
    }

    /// <summary>
    /// Shared by Pause and the crystal store pages. It returns the message box so callers can
    /// attach close handlers. AvailInput is left alone, since the Pause status alone stops taps and
    /// the timer.
    /// </summary>
    MessageBox SetPause(PauseMessage.PausePage page)
    {
        Plate.RotateOnHalf(true);
        HUDManager.Instance.HidePanel(false);
        CurrentStatus = PlayStatus.Pause;
        return UIMessages.CreatePauseWindow(page);
    }

    /// <summary>
    /// Frames left before Resume's switch back to Running; 0 means no switch is pending.
    /// </summary>
    int _needSwitchToRunning = 0;

    /// <summary>
    /// Running isn't restored here: Update does it three frames later, while the plate, HUD and
    /// board visuals are restored now.
    /// </summary>
    public void Resume()
    {
        _needSwitchToRunning = 3;
        Plate.RotateOnFull();
        HUDManager.Instance.ShowPanel(false);
        UpdateVisual();
    }
  
    /// <summary>
    /// Sets up a new round. GameplaySettings is filled first because Plate.Init and Visual.Init
    /// both read the grid size from it.
    /// </summary>
    public void StartGame()
    {
        HUDManager.Instance.HidePanel(true);
        GameplaySettings.Difficulty = Mathf.Clamp(ByLevelSetups.GetDifferentsByLevel(Settings.BoardLevel), 1, MAX_DIFFICULTY);
        GameplaySettings.NetWidth = ByDeviceSettings.NetWidth;
        GameplaySettings.NetHeight = ByDeviceSettings.NetHeight;
        CamerasTransform.localPosition = ByDeviceSettings.CameraPosition;
        FullGameplayTime = ByLevelSetups.GetRoundTime(Settings.BoardLevel);
        // Dynamic rounds get a fifth of the time, e.g. 60 s becomes 12 s, and each accepted shot
        // refills half of that.
        if (Settings.CurrentGameMode == Settings.GameMode.Dynamic)
            FullGameplayTime *= 0.2f;
        // A blue crystal adds a third of the round, e.g. 12 s of a 36 s round.
        BlueCrystallTimeBonus = 0.3333f * FullGameplayTime;
        _currentTime = FullGameplayTime;
        GCScoringCalculator.OnStartNewGameplay(Settings.BoardLevel);
        var hacks = ByLevelSetups.GetStonesByLevel(Settings.BoardLevel,GameplaySettings.NetWidth, GameplaySettings.NetHeight);
        var tempHacks = new List<Vector2>();
        // Plate gets a new random seed in 100000000..999999999 each round, plus the level's stones
        // and an empty list of temporary ones.
        Plate.Init(GameplaySettings.NetWidth, GameplaySettings.NetHeight, GameplaySettings.Difficulty,
            UnityEngine.Random.Range(100000000, 999999999),
            hacks,
            tempHacks);
        Plate.ClearCrystals();
        // Hidden crystals are placed only in Normal mode; mult 0 asks for none of any colour in
        // the other modes.
        int mult = 1;
        if (Settings.CurrentGameMode != Settings.GameMode.Normal)
        {
            mult = 0;
        }
        Plate.FillCrystals(
  mult * ByLevelSetups.GetRedCrystalsNeededToGameplay(GameplaySettings.NetWidth * GameplaySettings.NetHeight, Settings.PlayerLevel),
  mult * ByLevelSetups.GetYellowCrystalsNeededToGameplay(GameplaySettings.NetWidth * GameplaySettings.NetHeight, Settings.PlayerLevel),
  mult * ByLevelSetups.GetBlueCrystalsNeededToGameplay(GameplaySettings.NetWidth * GameplaySettings.NetHeight, Settings.PlayerLevel));
        _spentBlue = 0;
        _spentYellow = 0;
        _spentRed = 0;
        bool showInventory = Settings.CurrentGameMode == Settings.GameMode.Normal;
        bool showTimer = Settings.CurrentGameMode == Settings.GameMode.Normal || Settings.CurrentGameMode == Settings.GameMode.Dynamic;
        HUDManager.Instance.InventoryPanel.SetActive(showInventory);
        HUDManager.Instance.TimerPanel.SetActive(showTimer);
        // Crystal objects left from an earlier round are removed and collected before the visuals
        // are rebuilt.
        Visual.CheckCrystallsUnderTap(null, null, true);
        Visual.Init(GameplaySettings, OnCellTouch);
        Visual.SetVisible(true);
        UpdateVisual();
        // _countdown measures the 3 s until "GO". _counter starts above 1 so the first frame
        // already shows "3", and _countNum starts at 4 because it is decremented before display.
        _countdown = 3;
        _counter = 1.01f;
        _countNum = 4;
        CurrentStatus = PlayStatus.Countdown;
        combo.Reset();
        Plate.RandomizeByRedCrystal();
        Plate.ForceHalfRotate();
    }

    private float _countdown;
    private float _counter;
    private int _countNum;

    /// <summary>
    /// At 60 fps, frame one pushes _counter past 1 and shows a red "3"; about a second later a
    /// yellow "2", then a green "1". When _countdown drops below 0 at about 3 s, the status becomes
    /// Running, input opens and "GO" shows. Update stops calling this once the status is Running.
    /// </summary>
    void UpdateCountdown()
    {
        float dt = Time.deltaTime;
        _countdown -= dt;
        _counter += dt;
        if(_counter > 1)
        {
            _counter -= 1;
            _countNum--;
            if(_countNum > 0)
            {
                Color c = Color.white;
                if (_countNum == 3)
                    c = Color.red;
                if (_countNum == 2)
                    c = Color.yellow;
                if (_countNum == 1)
                    c = Color.green;
                HUDManager.Instance.fxController.CreateFlyText(c, _countNum.ToString(), 1f);
                SoundEngine.Sound2D.Play(SoundEngine.Waves2D._321);
            }
        }
        if(_countdown < 0)
        {
            CurrentStatus = PlayStatus.Running;
            AvailInput = true;

            HUDManager.Instance.fxController.CreateFlyText(Color.white, "GO", 1.5f);
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D._go);
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.Swish);
            HUDManager.Instance.ShowPanel(false);
        }
    }

    void CheckWin()
    {
        // Fewer than 2 filled cells means no pair can remain, so the board counts as cleared. The
        // status stops input and the timer, and Postgameplay(true) reports the win after 2 s.
        if(Plate.GetFilledCellsCount() < 2)
        {
            Plate.RotateOnHalf(false);
            AvailInput = false;
            HUDManager.Instance.HidePanel(false);
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.Win);
            CurrentStatus = PlayStatus.PostgameplayWin;
            DefferedActionTimer.Create(()=> 
            {
                Postgameplay(true); 
            }, 2f);
        }
    }

    /// <summary>
    /// The loss needs time strictly below zero. Once the status is PostgameplayLose, Update returns
    /// before reaching this again, so the loss is reported once.
    /// </summary>
    void CheckLose()
    {
        if (Settings.CurrentGameMode == Settings.GameMode.Thoughtful)
            return;
        if (_currentTime < 0)
        {
            Plate.RotateOnHalf(false);
            HUDManager.Instance.HidePanel(false);
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.Lose);
            AvailInput = false;
            CurrentStatus = PlayStatus.PostgameplayLose;
            DefferedActionTimer.Create(() =>
            {
                Postgameplay(false);
            }, 2f);
        }
    }

    /// <summary>
    /// Leftover crystals are collected on a win and discarded on a loss. The score gain is the
    /// total after OnGameplayFinished minus the total it reported from before.
    /// </summary>
    void Postgameplay(bool isWin)
    {
        Visual.CheckCrystallsUnderTap(null, null, isWin);
        int oldTotalScore;
        GCScoringCalculator.OnGameplayFinished(isWin, out oldTotalScore);
        int newTotalScore = GCScoringCalculator.GetTotalScore();
        int scoreToAdd = newTotalScore - oldTotalScore;
        // The player level advances only on a Normal-mode win of the highest unlocked board, so
        // replaying an earlier board doesn't raise it; settings are saved either way.
        if(isWin && Settings.CurrentGameMode == Settings.GameMode.Normal && Settings.PlayerLevel == Settings.BoardLevel)
        {
            Settings.PlayerLevel += 1;
        }
        Settings.Save();
        UIMessages.CreatePostgameplayMessage(new PostgameplayMessage.PostgameplayInfo
        {
            IsWin = isWin,
            NewTotalScore = newTotalScore,
            OldTotalScore = scoreToAdd,
            SpentBlue = _spentBlue,
            SpentYellow = _spentYellow,
            SpentRed = _spentRed
        });
    }
}
