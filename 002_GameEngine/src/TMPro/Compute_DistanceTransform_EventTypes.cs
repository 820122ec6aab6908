/*
 * Two progress states: processing and completed.
 */
namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes
    {
        Processing = 0,
        Completed = 1,
    }
}
