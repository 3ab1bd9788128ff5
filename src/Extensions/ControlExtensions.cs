using System.Windows;
using System.Windows.Controls;

namespace Common.Transformation.Extensions
{
    /// <summary>
    /// Расширение для FrameworkElement
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Установить координаты на канве
        /// </summary>
        /// <param name="element">Элемент управления</param>
        /// <param name="point">Координаты</param>
        public static void SetCanvasLocation(this FrameworkElement element, Point point)
        {
            // Canvas.Left and Canvas.Top only take effect when the parent is a Canvas, so the
            // point is in that canvas's coordinates.
            Canvas.SetLeft(element, point.X);
            Canvas.SetTop(element, point.Y);
        }
    }
}
