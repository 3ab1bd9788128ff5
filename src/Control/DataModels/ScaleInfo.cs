namespace Common.Transformation.Control.DataModels
{
    /// <summary>
    /// Данные о масштабе
    /// </summary>
    public readonly struct ScaleInfo
    {
        /// <param name="scaleX">Масштаб по оси X</param>
        /// <param name="scaleY">Масштаб по оси Y</param>
        public ScaleInfo(double scaleX, double scaleY) : this(scaleX, scaleY, default, default)
        {
        }

        /// <param name="scaleX">Масштаб по оси X</param>
        /// <param name="scaleY">Масштаб по оси Y</param>
        /// <param name="centerX">Координаты X</param>
        /// <param name="centerY">Координаты Y</param>
        public ScaleInfo(double scaleX, double scaleY, double centerX, double centerY)
        {
            // The two-argument overload arrives here with centre (0,0), so ApplyScale then scales
            // about the element's own origin. A factor of 1 leaves that axis unchanged.
            ScaleX = scaleX;
            ScaleY = scaleY;
            CenterX = centerX;
            CenterY = centerY;
        }

        /// <summary>
        /// Масштаб по оси X
        /// </summary>
        public double ScaleX { get; }

        /// <summary>
        /// Масштаб по оси ось Y
        /// </summary>
        public double ScaleY { get; }

        /// <summary>
        /// Координаты точки изменчивости масштаба по оси X
        /// </summary>
        public double CenterX { get; }

        /// <summary>
        /// Координаты точки изменчивости масштаба по оси Y
        /// </summary>
        public double CenterY { get; }
    }
}
