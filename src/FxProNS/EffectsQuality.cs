/*
 * Quality levels from High (0) to Fastest (3); Count is 4, the number of levels.
 */
namespace FxProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest,
        Count
    }
}
