/// <summary>
/// Declares the difficulty and level-mode enumerations and a parameterless delegate used as UI
/// callbacks.
/// </summary>
public enum rmIxlaTecDifficultyLevel
{
    Easy,
    Normal,
    Hard,
    MaxDifficulty
};

public enum rmLevelMode
{
    Arcade,
    Story,
    Max,
    TrainingBinary,
    TrainingDecimal,
    TrainingHex,
    TrainingAscii
};

public delegate void rmUiGenericDelegate();
