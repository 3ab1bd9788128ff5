/*
 * A Canvas that draws an editable frame around an element named Frame and changes
 * Frame.RenderTransform by moving, resizing and rotating it. Frame_OnLayoutUpdated runs
 * UpdateFrameLayout, which reads the marker elements' positions in canvas coordinates and places
 * the outline thumb, corner ellipses, center rectangle and resize handle sizes to match. Drags on
 * TransformThumb append a translation, resize thumbs prepend a scale, and rotation drags append a
 * rotation about CenterRect's center. Each step raises FrameChanged with the new matrix. The start
 * handlers must run before the delta handlers, because they reset the _previousDrag and
 * _previousAngle values that the delta handlers subtract from.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Common.Transformation.Calculations;
using Common.Transformation.Control.DataModels;
using Common.Transformation.Extensions;
using Common.Transformation.Control.Events;

namespace Common.Transformation.Control
{
    /// <summary>
    /// Рамка перемещения
    /// </summary>
    public partial class MovingFrame : Canvas
    {
        #region Public Properties

        /// <summary>
        /// Only UpdateFrameLayout writes this value, from the direction of the frame's top edge,
        /// because the CLR setter is private.
        /// </summary>
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register(nameof(RotationAngle), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(default(double)));

        /// <summary>
        /// Угол вращения
        /// </summary>
        public double RotationAngle
        {
            get => (double)GetValue(RotationAngleProperty);
            private set => SetValue(RotationAngleProperty, value);
        }

        /// <summary>
        /// Функция для передачи матрицы в элемент
        /// </summary>
        public Action<Matrix> SetMatrixAction
        {
            // Returns the Action that OnLoaded stores, so it is null until the Loaded event has
            // run. Invoking it replaces Frame's transform through SetMatrix.
            get => (Action<Matrix>)GetValue(SetMatrixActionProperty);
            set => throw new Exception("An attempt ot modify Read-Only property");
        }

        public static readonly DependencyProperty OffsetXProperty =
            DependencyProperty.Register(nameof(OffsetX), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(default(double)));

        /// <summary>
        /// Смещение по оси X
        /// </summary>
        public double OffsetX
        {
            get => (double)GetValue(OffsetXProperty);
            set => SetValue(OffsetXProperty, value);
        }

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register(nameof(OffsetY), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(default(double)));

        /// <summary>
        /// Смещение по оси Y
        /// </summary>
        public double OffsetY
        {
            get => (double)GetValue(OffsetYProperty);
            set => SetValue(OffsetYProperty, value);
        }

        /// <summary>
        /// Changes run ScalePropertyChangedCallback, which keeps InvertedScale at 1 / Scale. The
        /// default of 1 matches InvertedScale's default of 1. UpdateFrameLayout also divides the
        /// resize handle sizes by this value.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(nameof(Scale), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(1d, ScalePropertyChangedCallback));

        /// <summary>
        /// Масштаб рамки
        /// </summary>
        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        /// <summary>
        /// ScalePropertyChangedCallback keeps this value in step. The public setter lets other code
        /// write a value, which the next Scale change replaces.
        /// </summary>
        public static readonly DependencyProperty InvertedScaleProperty =
            DependencyProperty.Register(nameof(InvertedScale), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(1d));

        /// <summary>
        /// Обратный масштаб
        /// </summary>
        public double InvertedScale
        {
            get => (double)GetValue(InvertedScaleProperty);
            set => SetValue(InvertedScaleProperty, value);
        }

        /// <summary>
        /// UpdateFrameLayout writes this from the frame's left edge length, but only when the
        /// corners have moved.
        /// </summary>
        public static readonly DependencyProperty ResizeThumbHeightProperty =
            DependencyProperty.Register(nameof(ResizeThumbHeight), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(default(double)));

        /// <summary>
        /// Высота манипулятора
        /// </summary>
        public double ResizeThumbHeight
        {
            get => (double)GetValue(ResizeThumbHeightProperty);
            set => SetValue(ResizeThumbHeightProperty, value);
        }

        /// <summary>
        /// UpdateFrameLayout writes this from the frame's bottom edge length, but only when the
        /// corners have moved.
        /// </summary>
        public static readonly DependencyProperty ResizeThumbWidthProperty =
            DependencyProperty.Register(nameof(ResizeThumbWidth), typeof(double), typeof(MovingFrame),
                new PropertyMetadata(default(double)));

        /// <summary>
        /// Ширина манипулятора
        /// </summary>
        public double ResizeThumbWidth
        {
            get => (double)GetValue(ResizeThumbWidthProperty);
            set => SetValue(ResizeThumbWidthProperty, value);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Размеры одного манипулятора
        /// </summary>
        private const int ResizeThumbSize = 16;

        /// <summary>
        /// Прошлое значение угола вращения
        /// </summary>
        private double _previousAngle;

        /// <summary>
        /// Прошлое значение смещения
        /// </summary>
        private Point _previousDrag;

        /// <summary>
        /// Левая верхняя точка рамки
        /// </summary>
        private Point _currentLeftTop;

        /// <summary>
        /// Правая нижняя точка рамки
        /// </summary>
        private Point _currentRightBottom;
        #endregion

        #region Public Methods

        /// <summary>
        /// .ctor
        /// </summary>
        public MovingFrame()
        {
            Loaded += OnLoaded;
            InitializeComponent();
        }

        /// <summary>
        /// Установить функцию вызова для метода SetMatrix
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры события</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The delegate is stored through SetValue because this is the only path that sets it;
            // the CLR setter always throws.
            SetValue(SetMatrixActionProperty, new Action<Matrix>(SetMatrix));
        }

        #endregion

        #region Public Events

        public static readonly DependencyProperty SetMatrixActionProperty =
            DependencyProperty.Register(nameof(SetMatrixAction), typeof(Action<Matrix>), typeof(MovingFrame),
                new PropertyMetadata(null));

        /// <summary>
        /// Событие на нажатие кнокпки мыши
        /// </summary>
        public event MouseButtonEventHandler FrameMouseDoubleClick
        {
            add => AddHandler(FrameMouseDoubleClickEvent, value);
            remove => RemoveHandler(FrameMouseDoubleClickEvent, value);
        }

        /// <summary>
        /// A bubbling event that only Frame_OnMouseDoubleClick raises.
        /// </summary>
        public static readonly RoutedEvent FrameMouseDoubleClickEvent =
            EventManager.RegisterRoutedEvent(
                "FrameMouseDoubleClick", RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(MovingFrame));
    
        /// <summary>
        /// Событие на смену матрицы
        /// </summary>
        public event RoutedEventHandler FrameChanged
        {
            add => AddHandler(FrameChangedEvent, value);
            remove => RemoveHandler(FrameChangedEvent, value);
        }

        /// <summary>
        /// A bubbling event. Its args are TransformChangedEventArgs, which handlers cast to in
        /// order to read Matrix.
        /// </summary>
        public static readonly RoutedEvent FrameChangedEvent =
            EventManager.RegisterRoutedEvent(
                "FrameChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MovingFrame));

        #endregion

        #region Event Handlers

        /// <summary>
        /// Событие на нажатие кнопки мыши по рамке
        /// </summary>
        private void Frame_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Copies the mouse device, timestamp and button into new args tagged as
            // FrameMouseDoubleClickEvent, with the original sender as Source. They are raised from
            // this canvas, so they bubble on to its ancestors.
            var routedEventArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                {
                    RoutedEvent = FrameMouseDoubleClickEvent,
                    Source = sender
                };

            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// Обновить расположение и размеры рамки
        /// </summary>
        private void UpdateFrameLayout()
        {
            // Translating the origin of each marker element into this canvas gives the marker's
            // position after any render transforms between them, including Frame's.
            var point = new Point(0, 0);

            Point leftTop = LeftTop.TranslatePoint(point, this);
            Point rightBottom = RightBottom.TranslatePoint(point, this);

            // Only the top-left and bottom-right corners are compared with the cached ones. When
            // both match, nothing below runs and FrameChanged is not raised, so a change that
            // leaves those two corners in place is not picked up.
            if (leftTop == _currentLeftTop && _currentRightBottom == rightBottom)
            {
                return;
            }
            else
            {
                _currentLeftTop = leftTop;
                _currentRightBottom = rightBottom;
            }

            Point center = Center.TranslatePoint(point, this);
            Point rightTop = RightTop.TranslatePoint(point, this);
            Point leftBottom = LeftBottom.TranslatePoint(point, this);

            // Centers CenterRect on the center marker by subtracting half its actual size. For
            // example, a 10x10 rect with its center at (50,25) gets Left 45 and Top 20.
            SetLeft(CenterRect, center.X - CenterRect.ActualWidth / 2);
            SetTop(CenterRect, center.Y - CenterRect.ActualHeight / 2);

            // The corners are passed top-left, top-right, bottom-right, bottom-left, the order
            // TransformThumb relies on for its outline and rotation zone.
            TransformThumb.SetLocation(_currentLeftTop, rightTop, _currentRightBottom, leftBottom);

            Ellipse1.SetCanvasLocation(_currentLeftTop);
            Ellipse2.SetCanvasLocation(rightTop);
            Ellipse3.SetCanvasLocation(_currentRightBottom);
            Ellipse4.SetCanvasLocation(leftBottom);

            // The edge lengths are measured after transformation: width is the bottom edge and
            // height is the left edge. Scaling changes them and rotation does not.
            var width = (leftBottom - _currentRightBottom).Length;
            var height = (leftBottom - _currentLeftTop).Length;

            // The handle size is 16, multiplied by the ratio of canvas size to edge length capped
            // at 100, then divided by Scale. A 200-wide canvas, a 100-long edge and Scale 1 give
            // 16 * 2 = 32, and Scale 2 gives 16. A zero-length edge on a non-empty canvas makes
            // the ratio infinite, and the cap turns that into 1600.
            ResizeThumbWidth = ResizeThumbSize * Math.Min(ActualWidth / width, 100) / Scale;
            ResizeThumbHeight = ResizeThumbSize * Math.Min(ActualHeight / height, 100) / Scale;

            // The vector from top-right to top-left goes to AngleCalculator.GetRotationAngle to
            // produce RotationAngle.
            Vector vector = leftTop - rightTop;
            RotationAngle = AngleCalculator.GetRotationAngle(vector);

            // FrameChanged is raised here as well as in the drag handlers. Subscribers therefore
            // also hear of any corner movement this method detects, including movement no drag
            // caused.
            RaiseMatrixChanged();
        }

        /// <summary>
        /// Событие перемещения фрейма
        /// </summary>
        private void TransformThumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // Resets the running total, so the first DragDelta of a new drag is applied in full.
            _previousDrag = new Point(0, 0);
        }

        /// <summary>
        /// Событие перемещения фрейма
        /// </summary>
        private void TransformThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // HorizontalChange and VerticalChange are treated as totals since DragStarted, and
            // only the difference from the last total is applied. Totals of (5,0) then (12,3)
            // translate Frame by (5,0) then (7,3).
            var current = new Point(e.HorizontalChange, e.VerticalChange);
            Vector delta = current - _previousDrag;

            // ApplyTranslate appends the offset after Frame's current rotation and scale, so the
            // move is not rotated or scaled along with the frame.
            Frame.ApplyTranslate(delta);
            _previousDrag = current;

            RaiseMatrixChanged();
        }

        /// <summary>
        /// Событие изменения размера
        /// </summary>
        private void Resize_Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only Thumb senders are handled. Their alignments are passed to ScaleInfoCalculator
            // together with the drag args and Frame to build the ScaleInfo.
            if (sender is Thumb thumb)
            {
                ScaleInfo scale = ScaleInfoCalculator.GetScaleInfo(e, Frame, thumb.HorizontalAlignment, thumb.VerticalAlignment);

                // ApplyScale prepends the scale about the ScaleInfo center, so it acts in Frame's
                // untransformed coordinates before the current rotation and translation.
                Frame.ApplyScale(scale);

                RaiseMatrixChanged();
            }
        }

        /// <summary>
        /// Изменить матрицу
        /// </summary>
        private void RaiseMatrixChanged()
        {
            // Matrix is a struct, so the event carries the transform as it is at the moment the
            // event is raised.
            var eventArgs = new TransformChangedEventArgs(FrameChangedEvent, this, Frame.RenderTransform.Value);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Событие вращения
        /// </summary>
        private void TransformThumb_OnRotateDelta(object sender, DragDeltaEventArgs e)
        {
            // Each step rotates by the change in AngleCalculator's angle since the previous step,
            // so the rotations add up. A start angle of 10 followed by angles 25 and 20 applies
            // 15, then -5. The drag offsets in e are not used.
            var angle = AngleCalculator.GetAngle(CenterRect);
            var deltaAngle = angle - _previousAngle;
            // The pivot is CenterRect's center translated into this canvas. AppendRotate applies
            // the rotation after Frame's existing transform.
            Point point = CenterRect.TranslatePoint(AngleCalculator.GetCenter(CenterRect), this);
            _previousAngle = angle;

            Frame.AppendRotate(deltaAngle, point);

            RaiseMatrixChanged();
        }

        /// <summary>
        /// Начало вращения
        /// </summary>
        private void TransformThumb_OnRotateStarted(object sender, DragStartedEventArgs e)
        {
            _previousAngle = AngleCalculator.GetInitialAngle(CenterRect);
        }

        /// <summary>
        /// Установить матрицу
        /// </summary>
        private void SetMatrix(Matrix matrix)
        {
            // Does not raise FrameChanged itself. UpdateFrameLayout raises it if it later sees the
            // corners move.
            Frame.RenderTransform = new MatrixTransform(matrix);
        }

        #endregion

        #region Callback

        /// <summary>
        /// Callback на свойство Scale, обновляет обратный масштаб
        /// </summary>
        private static void ScalePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes InvertedScale = 1 / Scale on every Scale change. Scale 2 gives 0.5, and Scale
            // 0 gives positive infinity by double division.
            if (d is MovingFrame control)
            {
                if (e.NewValue is double scale)
                {
                    control.InvertedScale = 1 / scale;
                }
            }
        }


        private void Frame_OnLayoutUpdated(object sender, EventArgs e)
        {
            UpdateFrameLayout();
        }

        #endregion
    }
}
