/*
 * Carries the frame's render matrix with a routed event, so MovingFrame.FrameChanged handlers can
 * cast the args and read it.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.Transformation.Control.Events
{
    public class TransformChangedEventArgs : RoutedEventArgs
    {
        public TransformChangedEventArgs(RoutedEvent positionChangedEvent, object sender, Matrix matrix)
            : base(positionChangedEvent, sender)
        {
            Matrix = matrix;
        }

        public Matrix Matrix { get; }
    }
}
