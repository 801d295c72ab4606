/*
 * Lays out children at equal angular steps around an ellipse, starting at the top and going
 * clockwise. Measure and arrange size every slot alike: its size is the chord between neighbouring
 * positions, and radius and chord are shrunk together so the slots exactly fill the panel.
 */
using System;
using JaltaVan.Mix2WinNext.Common;
using System.Windows;
using System.Windows.Controls;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    public class UniformRadialPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            // Count the elements in the panel.
            var children = Children.Count;
            if (children == 0)
            {
                // An unbounded dimension reports 0, because a layout size can't be infinite.
                return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
            }

            var angle = 360.0 / children;

            var width = availableSize.Width / 2;
            var height = availableSize.Height / 2;

            var longerSideCircumferenceLength = CosineRule(width, angle);
            var shorterSideCircumferenceLength = CosineRule(height, angle);

            // Scaling by w/(w+c/2) makes twice the radius plus one chord equal the full width.
            // With 4 children and width 200, w=100, chord≈141.4, factor≈0.586, radius≈58.6,
            // slot≈82.8, and 2·58.6+82.8=200.
            var xFactor = width / (width + longerSideCircumferenceLength / 2);
            var yFactor = height / (height + shorterSideCircumferenceLength / 2);

            var scaledLongerSide = longerSideCircumferenceLength * xFactor;
            var scaledShorterSide = shorterSideCircumferenceLength * yFactor;

            // In an unbounded direction children are measured with infinite room.
            var size = new Size(double.IsInfinity(availableSize.Width) ? double.PositiveInfinity : scaledLongerSide, double.IsInfinity(availableSize.Height) ? double.PositiveInfinity : scaledShorterSide);

            // Measure each of the Children
            foreach (UIElement element in Children)
            {
                element.Measure(size);
            }

            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Count the elements in the panel.
            int children = Children.Count;

            if (children == 0)
            {
                return finalSize;
            }

            // At 270° the sine is −1, which puts the first child at the top, because WPF's y axis
            // grows downward.
            double currentAngle = 270;
            var angle = 360.0 / children;

            var width = finalSize.Width / 2;
            var height = finalSize.Height / 2;

            var longerSideCircumferenceLength = CosineRule(width, angle);
            var shorterSideCircumferenceLength = CosineRule(height, angle);

            var xFactor = width / (width + longerSideCircumferenceLength / 2);
            var yFactor = height / (height + shorterSideCircumferenceLength / 2);

            var actualWidth = width * xFactor;
            var actualHeight = height * yFactor;

            var scaledLongerSide = longerSideCircumferenceLength * xFactor;
            var scaledShorterSide = shorterSideCircumferenceLength * yFactor;

            // Position each of the Children
            foreach (UIElement element in Children)
            {
                var cosine = currentAngle * (Math.PI / 180);

                // These are slot corners on an ellipse of radius actualWidth by actualHeight.
                // Since the offset equals half the panel minus half a slot, each slot's centre
                // lies on an ellipse around the panel centre.
                var left = actualWidth + actualWidth * Math.Cos(cosine);
                var top = actualHeight + actualHeight * Math.Sin(cosine);

                var pos = new Rect(left, top, scaledLongerSide, scaledShorterSide);

                element.Arrange(pos);
                currentAngle += angle;
            }

            return finalSize;
        }

        /// <summary>
        /// This is the law of cosines with two equal sides: the chord between two points on a
        /// circle, angle degrees apart. A single child gives 360°, where the formula yields 0, so
        /// the diameter is used instead.
        /// </summary>
        private static double CosineRule(double radius, double angle)
        {
            if (angle.ApproximatelyEquals(360.0))
            {
                return radius * 2;
            }

            var angleInRadians = angle * (Math.PI / 180);
            return Math.Sqrt(Math.Pow(radius, 2) + Math.Pow(radius, 2) - 2 * radius * radius * Math.Cos(angleInRadians));
        }
    }
}
