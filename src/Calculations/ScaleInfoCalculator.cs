/*
 * Turns a drag delta on a transform frame into a ScaleInfo holding X and Y scale factors and two
 * more values. GetScaleInfo picks a handler from the horizontal and vertical alignment pair. Edge
 * handlers divide the new edge length by the current one, and corner handlers combine two edge
 * handlers, keeping only their scale factors. Handlers that move the left or top edge pass the
 * opposite edge coordinate (width or height) as the last two arguments, and the others pass 0 or
 * omit them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.Transformation.Control.DataModels;

namespace Common.Transformation.Calculations
{
    static class ScaleInfoCalculator
    {
        public static ScaleInfo GetScaleInfo(
            DragDeltaEventArgs e,
            ContentControl transformFrame,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment)
        {
            var width = transformFrame.ActualWidth;
            var height = transformFrame.ActualHeight;

            // Only eight pairs are matched; any other pair, such as Center or Stretch on both
            // axes, yields a default ScaleInfo.
            return
                //左上
                (horizontalAlignment == HorizontalAlignment.Left && verticalAlignment == VerticalAlignment.Top) ? GetLeftTopScaleInfo(width, height, e.HorizontalChange) :

                //左
                (horizontalAlignment == HorizontalAlignment.Left && verticalAlignment == VerticalAlignment.Stretch) ? GetLeftScaleInfo(width, e.HorizontalChange) :

                //右上
                (horizontalAlignment == HorizontalAlignment.Right && verticalAlignment == VerticalAlignment.Top) ? GetRightTopScaleInfo(width, height, e.HorizontalChange) :

                //右
                (horizontalAlignment == HorizontalAlignment.Right && verticalAlignment == VerticalAlignment.Stretch) ? GetRightScaleInfo(width, e.HorizontalChange) :

                //上
                (horizontalAlignment == HorizontalAlignment.Stretch && verticalAlignment == VerticalAlignment.Top) ? GetTopScaleInfo(height, e.VerticalChange) :

                //右下
                (horizontalAlignment == HorizontalAlignment.Right && verticalAlignment == VerticalAlignment.Bottom) ? GetRightBotScaleInfo(width, height, e.HorizontalChange) :

                //下
                (horizontalAlignment == HorizontalAlignment.Stretch && verticalAlignment == VerticalAlignment.Bottom) ? GetBotScaleInfo(height, e.VerticalChange) :

                //左下
                (horizontalAlignment == HorizontalAlignment.Left && verticalAlignment == VerticalAlignment.Bottom) ? GetLeftBotScaleInfo(width, height, e.HorizontalChange) :
                new ScaleInfo();
        }

        /// <summary>
        /// Corner handles use only HorizontalChange. It moves the X edge, and multiplied by
        /// height/width it gives the Y amount that keeps the frame's proportions.
        /// </summary>
        static ScaleInfo GetLeftBotScaleInfo(double width, double height, double horizontalChange)
        {
            //横向が引っ張られると
            double ratio = GetRatio(width, height);
            var resizeAmount = ratio *horizontalChange;
            var scaleX = GetLeftScaleInfo(width, horizontalChange).ScaleX;
            // The sign is flipped because dragging left (a negative change) grows the width. Width
            // 200, height 100 and change -20 give scaleX 220/200 = 1.1 and resizeAmount -10, so
            // the bottom edge gets +10 and scaleY = 110/100 = 1.1.
            var scaleY = GetBotScaleInfo(height, -resizeAmount).ScaleY;

            return new ScaleInfo(scaleX, scaleY, width, 0);
        }

        static ScaleInfo GetRightBotScaleInfo(double width, double height, double horizontalChange)
        {
            //横向が引っ張られると
            double ratio = GetRatio(width, height);
            var resizeAmount = ratio * horizontalChange;
            // For width 200, height 100 and a change of 20, resizeAmount is 10, giving 1.1 on both
            // axes.
            var scaleX = GetRightScaleInfo(width, horizontalChange).ScaleX;
            var scaleY = GetBotScaleInfo(height, resizeAmount).ScaleY;

            return new ScaleInfo(scaleX, scaleY);
        }

        static ScaleInfo GetRightTopScaleInfo(double width, double height, double horizontalChange)
        {
            //横向が引っ張られると
            double ratio = GetRatio(width, height);
            var resizeAmount = ratio * horizontalChange;
            var scaleX = GetRightScaleInfo(width, horizontalChange).ScaleX;
            // With width 200, height 100 and change 20, scaleX is 1.1 and resizeAmount is 10,
            // negated to -10 so the top edge computes (100 + 10) / 100 = 1.1.
            var scaleY = GetTopScaleInfo(height, -resizeAmount).ScaleY;

            return new ScaleInfo(scaleX, scaleY, 0, height);
        }

        static ScaleInfo GetLeftTopScaleInfo(double width, double height, double horizontalChange)
        {
            //横向が引っ張られると
            double ratio = GetRatio(width, height);
            var resizeAmount = ratio * horizontalChange;
            var scaleY = GetTopScaleInfo(height, resizeAmount).ScaleY;
            // Both factors come from height and resizeAmount. Since (height - ratio * change) /
            // height equals (width - change) / width, the X factor matches what width and the raw
            // change would give; for example, width 200, height 100 and change -20 yield 1.1 on
            // both axes.
            var scaleX = GetLeftScaleInfo(height, resizeAmount).ScaleX;

            return new ScaleInfo(scaleX, scaleY, width, height); //操作可能になっている分、右下を原点にする。
        }

        static ScaleInfo GetTopScaleInfo(double height, double verticalChange)
        {
            // Dragging the top edge up makes verticalChange negative and enlarges the frame:
            // height 100 and change -20 give 1.2.
            var scaleY = (height - verticalChange) / height;
            return new ScaleInfo(1, scaleY, 0, height);
        }

        static ScaleInfo GetBotScaleInfo(double height,double verticalChange)
        {
            // Height 100 and change 20 give 1.2; a change of -100 gives 0.
            var scaleY = (height + verticalChange) / height;
            return new ScaleInfo(1, scaleY);
        }

        static ScaleInfo GetLeftScaleInfo(double width, double horizontalChange)
        {
            // Width 200 and change -20 give 1.1.
            var scaleX = (width - horizontalChange) / width;
            return new ScaleInfo(scaleX, 1, width, 0);//width長ならその時点で０倍に(つぶれる)
        }

        static ScaleInfo GetRightScaleInfo(double width, double horizontalChange)
        {
            // Width 200 and change 20 give 1.1.
            var scaleX = (width + horizontalChange) / width;
            return new ScaleInfo(scaleX, 1);
        }

        static double GetRatio(double width, double height) => height / width;
    }
}
