/*
 * Distance, length, normalization and angle helpers for SFML's Vector2f as extension methods; the
 * squared forms skip the square root for cheaper comparisons.
 */
using System;
using SFML.Window;

namespace Swapswatch.Main.Helper
{
    public static class Vector2fExtensions
    {
        public static float DistanceSquared(this Vector2f a, Vector2f b)
        {
            float dX = a.X - b.X;
            float dY = a.Y - b.Y;
            return dX * dX + dY * dY;
        }

        public static float Distance(this Vector2f a, Vector2f b)
        {
            return (float)Math.Sqrt(a.DistanceSquared(b));        
        }

        public static float DistanceSquared(this Vector2f a, float x, float y)
        {
            float dX = a.X - x;
            float dY = a.Y - y;
            return dX * dX + dY * dY;
        }

        public static float Distance(this Vector2f a, float x, float y)
        {
            return (float)Math.Sqrt(a.DistanceSquared(x, y));
        }
        
        public static float LengthSquared(this Vector2f vector)
        {
            return vector.X * vector.X + vector.Y * vector.Y;
        }

        public static float Length(this Vector2f vector)
        {
            return (float)Math.Sqrt(vector.LengthSquared());
        }

        public static Vector2f GetNormalized(this Vector2f vector)
        {
            float length = vector.Length();
            // A zero vector comes back unchanged instead of being divided by zero, and a unit
            // vector is returned as is. For example, (3, 4) has length 5 and becomes (0.6, 0.8).
            if (length == 0 || length == 1)
            {
                return vector;
            }
            else
            {
                return new Vector2f(vector.X / length, vector.Y / length);
            }
        }

        public static float AngleSprite(this Vector2f vector)
        {
            // Atan2 gives (-180°, 180°], so adding 180 yields (0, 360]: (1, 0) gives 180 and (-1,
            // 0) gives 360.
            return (float)Math.Atan2(vector.Y, vector.X) * MathHelper.RAD_TO_DEG + 180;
        }
        
    }
}
