// Stand-in for the Dialoguer plugin: DialoguerEvents, the events Dialoguer raises as a dialogue
// runs (Dialoguer.events).
public class DialoguerEvents
{
    public delegate void TextPhaseHandler(DialoguerTextData data);

    // A dialogue began.
    public event DialoguerCallback onStarted;
    // A dialogue ran past its last node.
    public event DialoguerCallback onEnded;
    // A dialogue was cut off by Dialoguer.EndDialogue.
    public event DialoguerCallback onInstantlyEnded;
    // The shown node is done with: raised before the next node and before the end.
    public event DialoguerCallback onWindowClose;
    // A node is to be shown.
    public event TextPhaseHandler onTextPhase;

    internal void RaiseStarted()
    {
        if (onStarted != null)
        {
            onStarted();
        }
    }

    internal void RaiseEnded()
    {
        if (onEnded != null)
        {
            onEnded();
        }
    }

    internal void RaiseInstantlyEnded()
    {
        if (onInstantlyEnded != null)
        {
            onInstantlyEnded();
        }
    }

    internal void RaiseWindowClose()
    {
        if (onWindowClose != null)
        {
            onWindowClose();
        }
    }

    internal void RaiseTextPhase(DialoguerTextData data)
    {
        if (onTextPhase != null)
        {
            onTextPhase(data);
        }
    }
}
