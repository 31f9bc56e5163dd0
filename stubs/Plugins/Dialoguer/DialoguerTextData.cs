// Stand-in for the Dialoguer plugin: DialoguerTextData, the text node a dialogue shows, handed
// to Dialoguer.events.onTextPhase.
public class DialoguerTextData
{
    // The speaker's name, the line, the node's metadata and its number in the dialogue (from 0).
    public readonly string name;
    public readonly string text;
    public readonly string metadata;
    public readonly int nodeID;

    public DialoguerTextData(string name, string text, string metadata, int nodeID)
    {
        this.name = name ?? "";
        this.text = text ?? "";
        this.metadata = metadata ?? "";
        this.nodeID = nodeID;
    }
}
