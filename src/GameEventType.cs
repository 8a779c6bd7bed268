/// <summary>
/// Events of the game. All is only a registration wildcard: its listeners get every event, with
/// the event's type first.
/// </summary>
public enum GameEventType
{
    All,
    MinionKilled, TowerDestroyed, BaseDestroyed, BossKilled,
    LevelUp, HeroSwap, HeroReturn, Teleport, Move, TapToMove,
    SpecialAttack, SpecialAttack0, SpecialAttack1, UnlockSpecialAttack,
    BuildTower, TowerSelection,
    ShowMissions, LoadFirstStage, SettingsChanged,
    LevelSelection, LevelSelected, Score3Stars
}
