/// <summary>
/// Enums for the two text phase kinds and a phase's lifecycle states.
/// </summary>
public enum DialoguerTextPhaseType
{
    Text,
    BranchedText
}

public enum PhaseState
{
    Inactive,
    Start,
    Action,
    Complete
}
