/*
 * Static angle conversions and circle helpers; the circle functions let a radius grow by a given
 * amount of area rather than by length.
 */
using System;
using System.Linq;

namespace Swapswatch.Main.Helper
{
    public class MathHelper
    {
        public const float RAD_TO_DEG = 180 / (float)Math.PI;
        public const float DEG_TO_RAD = (float)Math.PI / 180;
        public const float FULL_ANGLE_RAD = (float)(2 * Math.PI);
        public const float HALF_ANGLE_RAD = (float)(Math.PI);
        public const float QUARTER_ANGLE_RAD = (float)(Math.PI / 2);

        public static int Clamp(int value, int min, int max)
        {
            // When min exceeds max, min wins; Clamp(15, 0, 10) gives 10.
            return Math.Max(min, Math.Min(max, value));
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static float GetCircleArea(float radius)
        {
            return HALF_ANGLE_RAD * radius * radius;
        }

        public static float GetCircleRadius(float area)
        {
            return (float)Math.Sqrt(area / Math.PI);
        }

        /// <summary>
        /// Converts the radius to an area, adds, and converts back: radius 1 plus area π gives area
        /// 2π and radius √2 ≈ 1.41.
        /// </summary>
        public static float GetCircleRadiusAfterAddingArea(float radius, float addArea)
        {
            return GetCircleRadius(GetCircleArea(radius) + addArea);
        }
    }
}
