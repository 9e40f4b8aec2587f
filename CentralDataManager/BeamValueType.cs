/*
 * Enum with two explicit codes, 0 and 1, for beam values.
 */
namespace CentralDataManager
{
    public enum BeamValueType
    {
        UNTEN_ZUG = 0,
        OBEN_ZUG = 1,
    }
}
