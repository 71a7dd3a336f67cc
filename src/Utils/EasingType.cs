/*
 * Curve choices for Easing; Linear returns the step as it is.
 */
namespace Utils
{
    public enum EasingType
    {
        Linear,
        Sine,
        Quadratic,
        Cubic,
        Quintic
    }
}
