using System;
using System.Windows;
using System.Windows.Media;
using Common.Transformation.Control.DataModels;

namespace Common.Transformation.Extensions
{
    /// <summary>
    /// Операции с углами
    /// </summary>
    internal static class TransformExtensions
    {
        /// <summary>
        /// Получить угол из матрицы
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <returns>Угол</returns>
        public static double GetAngleInDegrees(this Matrix matrix)
        {
            // Atan2 returns radians in (-π, π], so the result is in (-180, 180]. A pure
            // RotateTransform(30) has M11 = cos 30° and M12 = sin 30°, so this returns 30, the
            // same sign as MovingFrame.RotationAngle.
            double radians = Math.Atan2(matrix.M12, matrix.M11);

            return RadiansToDegrees(radians);
        }

        /// <summary>
        /// Конвертер
        /// </summary>
        /// <param name="radians">Угол в радианах</param>
        /// <returns>Угол в градусах</returns>
        public static double RadiansToDegrees(double radians)
        {
            // For example, π/2 gives 90.
            return radians * 180.0 / Math.PI;
        }

        /// <param name="element">Элемент управления</param>
        /// <param name="scale">Информация о масштабе</param>
        public static void ApplyScale(this FrameworkElement element, ScaleInfo scale)
        {
            // Value is a Matrix struct, so this is a copy, and the element is unchanged until a
            // new transform is assigned back.
            Matrix matrix = element.RenderTransform.Value;

            // Prepending applies the scale before the existing transform. The centre is therefore
            // in the element's own untransformed coordinates, and the scale follows its rotation.
            matrix.ScaleAtPrepend(scale.ScaleX, scale.ScaleY, scale.CenterX, scale.CenterY);

            element.RenderTransform = new MatrixTransform(matrix);
        }

        /// <summary>
        /// Применить перемещение на элемент управления
        /// </summary>
        /// <param name="element">Элемент управления</param>
        /// <param name="offset">Смещение</param>
        public static void ApplyTranslate(this FrameworkElement element, Vector offset)
        {
            ApplyTranslate(element, offset.X, offset.Y);
        }

        /// <summary>
        /// Применить перемещение на элемент управления
        /// </summary>
        /// <param name="element">Элемент управления</param>
        /// <param name="x">Смещение X</param>
        /// <param name="y">Смещение Y</param>
        public static void ApplyTranslate(this FrameworkElement element, double x, double y)
        {
            Matrix matrix = element.RenderTransform.Value;
            // Appending applies the offset after the existing transform, so it is in parent
            // coordinates whatever the rotation or scale.
            matrix.Append(new TranslateTransform(x, y).Value);

            element.RenderTransform = new MatrixTransform(matrix);
        }

        /// <summary>
        /// Добавить вращение
        /// </summary>
        /// <param name="element">Элемент управления</param>
        /// <param name="angle">Угол</param>
        /// <param name="point">Координаты точки вращения</param>
        public static void AppendRotate(this FrameworkElement element, double angle, Point point)
        {
            Matrix matrix = element.RenderTransform.Value;
            // Appended, so the pivot is in parent coordinates. The angle is in degrees, as
            // RotateTransform expects.
            matrix.Append(new RotateTransform(angle, point.X, point.Y).Value);

            element.RenderTransform = new MatrixTransform(matrix);
        }
    }
}
