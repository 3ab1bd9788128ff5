/*
 * Converts the pointer position, read with Mouse.GetPosition in the element's own coordinates,
 * into angles in degrees around the element's center. It also measures a vector's angle against
 * the left-pointing InitialVector. GetAngle calls GetDragDelta, which subtracts GetCenter from the
 * pointer position, and then GetAngle(double, double) turns that offset into a signed angle.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Common.Transformation.Calculations
{
    static class AngleCalculator
    {
        const int InitialAngle = 135;

        /// <summary>
        /// Equals (-1, 0), so GetRotationAngle returns 0 for a vector that points left.
        /// </summary>
        static Vector InitialVector { get; } = new Point(0, 0) - new Point(1, 0);

        public static double GetInitialAngle(FrameworkElement element)
        {
            var mousePosition = Mouse.GetPosition(element);
            var center = GetCenter(element);
            Vector v1 = new Vector(center.X, center.Y);
            Vector v2 = new Vector(mousePosition.X, mousePosition.Y);
            return InitialAngle + Vector.AngleBetween(v1, v2);
        }

        public static double GetAngle(FrameworkElement element)
        {
            var delta = GetDragDelta(element);
            return GetAngle(delta.X, delta.Y);
        }

        public static Point GetCenter(FrameworkElement element)
        {
            return new Point(element.ActualWidth / 2, element.ActualHeight / 2);
        }

        /// <summary>
        /// Gives degrees measured from straight up (negative Y), positive on the right and negative
        /// on the left. For example, (10, -10) gives atan(-1) = -45, which becomes 45, while (10,
        /// 10) gives 45, which the deltaY &gt; 0 branch turns into 135.
        /// </summary>
        private static double GetAngle(double deltaX, double deltaY)
        {
            double angle = Math.Atan(deltaX / deltaY);
            angle = angle * 180 / Math.PI;
            if (deltaY > 0)
            {
                angle = 180 - Math.Abs(angle);
            }

            //左側
            if (deltaX < 0)
            {
                angle = -Math.Abs(angle);
            }
            else
            {
                angle = Math.Abs(angle);
            }

            return angle;
        }

        static Vector GetDragDelta(FrameworkElement element)
        {
            var center = GetCenter(element);
            var mousePosition = Mouse.GetPosition(element);
            var disX = mousePosition.X - center.X;
            var disY = mousePosition.Y - center.Y;
            return new Vector(disX, disY);
        }

        public static double GetRotationAngle(Vector horizonVector)
        {
            return Vector.AngleBetween(InitialVector, horizonVector);
        }
    }
}
