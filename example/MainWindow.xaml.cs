using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Transformation.Control.Events;

namespace Common.Transformation.Example
{
    /// <summary>
    /// A host window: the shape follows every change of the frame laid over it.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void MovingFrame_OnFrameChanged(object sender, RoutedEventArgs e)
        {
            Shape.RenderTransform = new MatrixTransform(((TransformChangedEventArgs)e).Matrix);
        }

        private void MovingFrame_OnFrameMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Puts frame and shape back where they started.
            MovingFrame.SetMatrixAction(Matrix.Identity);
        }
    }
}
