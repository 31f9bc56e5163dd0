/*
 * Dialogue editor enums for phase kinds, wait units, and the comparisons, assignments, scopes and
 * value types of variables.
 */
namespace DialoguerEditor
{
    public enum DialogueEditorPhaseTypes
    {
        TextPhase,
        BranchedTextPhase,
        WaitPhase,
        SetVariablePhase,
        ConditionalPhase,
        SendMessagePhase,
        EndPhase,
        EmptyPhase
    }

    public enum DialogueEditorWaitTypes
    {
        Seconds,
        Frames,
        Continue
    }

    /// <summary>
    /// Comparison operators for reading a variable; the assignment enum below also has a member
    /// named Equals, so qualify it with its enum type.
    /// </summary>
    public enum VariableEditorGetEquation
    {
        Equals,
        NotEquals,
        GreaterThan,
        LessThan,
        EqualOrGreaterThan,
        EqualOrLessThan
    }

    public enum VariableEditorScopes
    {
        Global,
        Local
    }

    public enum VariableEditorSetEquation
    {
        Equals,
        Add,
        Subtract,
        Multiply,
        Divide,
        Toggle
    }

    public enum VariableEditorTypes
    {
        Boolean,
        Float,
        String
    }
}
