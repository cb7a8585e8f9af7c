/*
 * Accumulates points for one gameplay session, scaled by board level, then folds the session
 * result into a stored running total and pushes that total to the leaderboard.
 */
using UnityEngine;

public static class GCScoringCalculator {
    public static int GetTotalScore() {
        return TotalScore;
    }
    
    public static void OnStartNewGameplay(int boardLevel) {
        _currentGameplayScoring = 0;
        _boardLevel = boardLevel;
    }

    public static void OnCombo(int comboNum) {
        // Each combo adds level x (comboNum + 11); board level 2 with comboNum 3 adds 8 + 20 = 28.
        _currentGameplayScoring += (comboNum + 1) * _boardLevel + _boardLevel * 10;
    }

    public static void OnGameplayFinished(bool isWin, out int currentSessionPoints) {
        // A win keeps the full session score (x5 then /5), while a loss keeps a fifth, truncated
        // by integer division, so 28 becomes 5.
        currentSessionPoints = isWin ? _currentGameplayScoring * 5 : _currentGameplayScoring;
		currentSessionPoints = currentSessionPoints / 5;
        TotalScore += currentSessionPoints;

        GCScoringSender.SendLeaderBoards();
    }

    static private int TotalScore {
        get {return _totalScore.Value;}
        set {_totalScore.Value = value; }
    }

    private static int _boardLevel = 0;
    private static SettingsValue<int> _totalScore = new SettingsValue<int>("TotalScore", 0);
    private static int _currentGameplayScoring = 0;
}
