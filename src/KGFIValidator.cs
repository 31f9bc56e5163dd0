/// <summary>
/// Validation results are returned as a KGFMessageList.
/// </summary>
public interface KGFIValidator {

	/// <summary>
	/// Validates this instance.
	/// </summary>
	KGFMessageList Validate();
}
