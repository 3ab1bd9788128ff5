namespace Common.Transformation.Control.Thumbs.EventArgs
{
    /// <summary>
    /// Аргументы события вращения
    /// </summary>
    public class RotateDragDeltaEventArgs
    {
    }
}
