/*
 * Two life stages, Child then Adult, with values 0 and 1.
 */
namespace HomeSurvival2
{
    public enum Age
    {
        Child,
        Adult
    }
}
