/*
 * Three gender values; NONE comes first, so it is the default.
 */
namespace Scripts.Data
{
    public enum EGender
    {
        NONE,
        MALE,
        FEMALE
    }
}
