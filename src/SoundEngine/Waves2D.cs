namespace SoundEngine
{
    /// <summary>
    /// 2D sounds that Sound2D loads; None plays nothing.
    /// </summary>
    public enum Waves2D
    {
        None,
        Button,
        SwitchWindow,
        BadShot,
        GoodShot,
        SimpleTap,
        SpawnCrystal,
        CollectCrystall,
        UseRedCrystal,
        UseYellowCrystal,
        UseBlueCrystal,
        _321,
        _go,
        Swish,
        Lose,
        Win,
        PanelMove,
        Tick,
        DailyTadam,
        Firework
    }
}
