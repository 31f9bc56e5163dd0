/// <summary>
/// Holds shader property names and audio setting names as string constants; values that begin with
/// an underscore or with m_ must keep that prefix exactly.
/// </summary>
public class PropertyConstants
{
	public const string MAIN_COLOR = "_Color";
	public const string BLEND_TEXTURE = "m_BlendTexture";
    public const string NORMAL_MAP = "_BumpMap";
	public const string CUT_OUT_ENABLED = "m_EnableCutOut";
	public const string CUT_OUT_CENTER = "m_CutOutCenter";
	public const string CUT_OUT_CENTER_ACTIVE = "m_CutOutCenterActive";
	public const string MIN_VOLUME = "minVolume";
	public const string MAX_VOLUME = "maxVolume";
	public const string ROLLOFF_FACTOR = "rolloffFactor";
}
