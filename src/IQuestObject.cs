/// <summary>
/// Marks what a Quest can wait for: an item collected or an object interacted with.
/// </summary>
public interface IQuestObject
{
}
