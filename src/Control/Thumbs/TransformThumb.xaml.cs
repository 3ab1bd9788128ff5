/*
 * A Thumb that holds the frame's corner outline and a larger rotation zone around it, and turns
 * rotation drags into its own routed events. SetLocation takes the four corners and stores them in
 * Points. It builds RotatePoints by pushing the corners outward with GetPointOnLine, and sets the
 * stroke thickness from Scale. Rotate_Thumb_OnDragStarted and Rotate_Thumb_OnDragDelta mark the
 * incoming drag events handled and raise RotateStarted and RotateDelta from this thumb instead.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Common.Transformation.Control.Thumbs
{
    /// <summary>
    /// Routed event args that carry a DragDeltaEventArgs along with the routed event and its
    /// source.
    /// </summary>
    internal class ThumbChangedEventArgs : RoutedEventArgs
    {
        public ThumbChangedEventArgs(RoutedEvent thumbChangedEvent, object sender, DragDeltaEventArgs dragDeltaEventArgs)
                    : base(thumbChangedEvent, sender)
        {
            DragDeltaEventArgs = dragDeltaEventArgs;
        }

        public DragDeltaEventArgs DragDeltaEventArgs { get; }
    }

    /// <summary>
    /// Логика взаимодействия для TransformThumb.xaml
    /// </summary>
    public partial class TransformThumb : Thumb
    {
        public TransformThumb()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty RotatoryElementProperty =
            DependencyProperty.Register(
                nameof(RotatoryElement), typeof(FrameworkElement), typeof(TransformThumb),
                new PropertyMetadata(default(FrameworkElement)));

        public FrameworkElement RotatoryElement
        {
            get => (FrameworkElement)GetValue(RotatoryElementProperty);
            set => SetValue(RotatoryElementProperty, value);
        }

        public static readonly RoutedEvent RotateStartedEvent =
            EventManager.RegisterRoutedEvent(
                "RotateStarted", RoutingStrategy.Bubble, typeof(DragStartedEventHandler), typeof(TransformThumb));

        public event DragStartedEventHandler RotateStarted
        {
            add => AddHandler(RotateStartedEvent, value);
            remove => RemoveHandler(RotateStartedEvent, value);
        }

        public static readonly RoutedEvent RotateDeltaEvent =
            EventManager.RegisterRoutedEvent(
                "RotateDelta", RoutingStrategy.Bubble, typeof(DragDeltaEventHandler), typeof(TransformThumb));

        public event DragDeltaEventHandler RotateDelta
        {
            add => AddHandler(RotateDeltaEvent, value);
            remove => RemoveHandler(RotateDeltaEvent, value);
        }

        /// <summary>
        /// Defaults to 0, so StrokeThicknessScaled stays 0 unless Scale is set before SetLocation
        /// runs.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(
                nameof(Scale), typeof(double), typeof(TransformThumb),
                new PropertyMetadata(default(double)));

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public static readonly DependencyProperty StrokeThicknessScaledProperty =
            DependencyProperty.Register(
                nameof(StrokeThicknessScaled), typeof(double), typeof(TransformThumb),
                new PropertyMetadata(default(double)));

        public double StrokeThicknessScaled
        {
            get => (double)GetValue(StrokeThicknessScaledProperty);
            set => SetValue(StrokeThicknessScaledProperty, value);
        }

        /// <summary>
        /// SetLocation fills this with the four rotation-zone corners from GetRotateRect, while
        /// Points holds the frame corners themselves.
        /// </summary>
        public static readonly DependencyProperty RotatePointsProperty =
            DependencyProperty.Register(
                nameof(RotatePoints), typeof(PointCollection), typeof(TransformThumb),
                new PropertyMetadata(default(PointCollection)));

        public PointCollection RotatePoints
        {
            get => (PointCollection)GetValue(RotatePointsProperty);
            set => SetValue(RotatePointsProperty, value);
        }

        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(
                nameof(Points), typeof(PointCollection), typeof(TransformThumb),
                new PropertyMetadata(default(PointCollection)));

        public PointCollection Points
        {
            get => (PointCollection)GetValue(PointsProperty);
            set => SetValue(PointsProperty, value);
        }

        /// <summary>
        /// Установить расположение
        /// </summary>
        /// <param name="leftTop">Левая верхняя точка</param>
        /// <param name="rightTop">Правая верхняя точка</param>
        /// <param name="rightBottom">Правая нижняя точка</param>
        /// <param name="leftBottom">Левая нижняя точка</param>
        public void SetLocation(Point leftTop, Point rightTop, Point rightBottom, Point leftBottom)
        {
            // The order top-left, top-right, bottom-right, bottom-left is kept in Points, and
            // GetRotateRect depends on it.
            var points = new[]
                {
                    leftTop,
                    rightTop,
                    rightBottom,
                    leftBottom,
                };

            Points = new PointCollection(points);

            // GetRotateRect is an iterator, so its body runs when the PointCollection constructor
            // enumerates it.
            IEnumerable<Point> rotatePoints = GetRotateRect(leftTop, rightTop, rightBottom, leftBottom);
            RotatePoints = new PointCollection(rotatePoints);

            // The thickness is 2 times Scale. It is recomputed only when SetLocation runs, so a
            // change to Scale alone does not update it.
            StrokeThicknessScaled = StrokeThicknessDefault * Scale;
        }

        /// <summary>
        /// Размер ромба
        /// </summary>
        private const int RotateRectSize = 400;

        private const int StrokeThicknessDefault = 2;

        /// <summary>
        /// Получить ромб вращения
        /// </summary>
        /// <param name="leftTop">Левая верхняя точка</param>
        /// <param name="rightTop">Правая верхняя точка</param>
        /// <param name="rightBottom">Правая нижняя точка</param>
        /// <param name="leftBottom">Левая нижняя точка</param>
        /// <returns>Коллекция точек</returns>
        private IEnumerable<Point> GetRotateRect(Point leftTop, Point rightTop, Point rightBottom, Point leftBottom)
        {
            //Получаем точки на линии
            var leftTopAndRightTop = GetPointOnLine(leftTop, rightTop);
            // Each of these extends one edge 400 past its second point. For a 100x50 frame at
            // (0,0), leftTopAndRightTop is (500,0), leftBottomAndRightBottom is (500,50),
            // rightBottomToLeftBottom is (-400,50) and rightTopToLeftTop is (-400,0).
            var leftBottomAndRightBottom = GetPointOnLine(leftBottom, rightBottom);
            var rightBottomToLeftBottom = GetPointOnLine(rightBottom, leftBottom);
            var rightTopToLeftTop = GetPointOnLine(rightTop, leftTop);

            // Each corner of the zone is pushed 400 out along both of its sides. A 100x50 frame at
            // (0,0) gives (500,450), (-400,450), (-400,-400) and (500,-400), a 900x850 zone. The
            // outline polygon lies above the zone and takes hits inside the frame, so a press there
            // drags this thumb; in MovingFrame, Frame lies above both and its handles take hits.
            yield return GetPointOnLine(leftTopAndRightTop, leftBottomAndRightBottom);
            // Each yield extends one extended point toward the one on the opposite edge. For
            // example, (-400,0) toward (-400,50) has length 50, so path is 9 and the result is
            // (-400,450).
            yield return GetPointOnLine(rightTopToLeftTop, rightBottomToLeftBottom);
            yield return GetPointOnLine(rightBottomToLeftBottom, rightTopToLeftTop);
            yield return GetPointOnLine(leftBottomAndRightBottom, leftTopAndRightTop);
        }

        /// <summary>
        /// Событие на начало вращения
        /// </summary>
        private void Rotate_Thumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // Marking the drag handled stops it from bubbling on as an ordinary Thumb DragStarted
            // to ancestors, such as MovingFrame's move handler. It is raised again as
            // RotateStarted with the same offsets.
            e.Handled = true;
            var routedEventArgs = new DragStartedEventArgs(e.HorizontalOffset, e.VerticalOffset)
            {
                RoutedEvent = RotateStartedEvent
            };

            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// Событие на вращение
        /// </summary>
        private void Rotate_Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Each move step follows the same pattern: the original is marked handled, and a
            // RotateDelta with the same changes is raised from this thumb.
            e.Handled = true;
            var routedEventArgs = new DragDeltaEventArgs(e.HorizontalChange, e.VerticalChange)
            {
                RoutedEvent = RotateDeltaEvent
            };

            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// Вычислить точку на прямой от p1 до p2 на фиксированном расстоянии
        /// </summary>
        /// <param name="p1">Начало вектора</param>
        /// <param name="p2">Конец вектора</param>
        /// <returns>Точка</returns>
        private static Point GetPointOnLine(Point p1, Point p2)
        {
            // Returns the point 400 beyond p2 on the line from p1 through p2. path = (length +
            // 400) / length, and (1 - path) * p1 + path * p2 works out to p2 plus (p2 - p1) * 400
            // / length. For p1 (0,0) and p2 (100,0), path is 5 and the result is (500,0). Equal
            // points give a length of 0 and NaN coordinates.
            var length = (p1 - p2).Length;
            var path = (length + RotateRectSize) / length;

            var x = (1 - path) * p1.X + path * p2.X;
            var y = (1 - path) * p1.Y + path * p2.Y;
            return new Point(x, y);
        }
    }
}
