/// <summary>
/// Exposes an object's tags as an array of strings.
/// </summary>
public interface KGFITaggable {

	/// <summary>
	/// Gets the tags.
	/// </summary>
	/// <returns>The tags.</returns>
	string[] GetTags();
}
