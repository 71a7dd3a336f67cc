/*
 * EaseOut mirrors EaseIn around the midpoint, and EaseInOut runs EaseIn at double speed on each
 * half, scaled to half height.
 */
using System;

namespace Utils
{
    /// <summary>
    /// Easing curves of a step from 0 to 1; each gives 0 at step 0 and 1 at step 1.
    /// </summary>
    public static class Easing
    {
        public static float EaseIn(float step, EasingType type = EasingType.Sine)
        {
            switch (type)
            {
                case EasingType.Sine:
                    return 1f - (float)Math.Cos(step * Math.PI / 2.0);
                case EasingType.Quadratic:
                    return step * step;
                case EasingType.Cubic:
                    return step * step * step;
                case EasingType.Quintic:
                    return step * step * step * step * step;
                // Linear, and any other value, gives the step unchanged.
                default:
                    return step;
            }
        }

        public static float EaseOut(float step, EasingType type = EasingType.Sine)
        {
            return 1f - EaseIn(1f - step, type);
        }

        public static float EaseInOut(float step, EasingType type = EasingType.Sine)
        {
            if (step < 0.5f)
                return EaseIn(step * 2f, type) / 2f;
            // The second half mirrors the first: step 0.75 gives 1 - EaseIn(0.5)/2 = 0.875 with
            // Quadratic.
            return 1f - EaseIn(2f - step * 2f, type) / 2f;
        }
    }
}
