/*
 * Lays children out left to right in lines that wrap at the available width, then places each line
 * at the left, centre or right according to HorizontalContentAlignment. MeasureOverride and
 * ArrangeOverride walk the children with the same wrapping rule, so the lines found while
 * measuring are the lines that get arranged. ArrangeOverride hands each finished line to
 * ArrangeLine as a start and end index. A child wider than the available width always gets a line
 * of its own.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalneNex.Connect.Common.TalleLor.Controls
{
    public class AlignableWrapPanel : Panel
    {
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }
        /// <summary>
        /// Defaults to Left. AffectsArrange means a change re-runs only the arrange pass, because
        /// alignment shifts lines without changing their sizes.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.Register("HorizontalContentAlignment",
                typeof(HorizontalAlignment), typeof(AlignableWrapPanel),
                   new FrameworkPropertyMetadata(HorizontalAlignment.Left,
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        protected override Size MeasureOverride(Size constraint)
        {
            Size lineSize = new Size();
            Size resultSize = new Size();

            UIElementCollection children = this.InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];
                // Each child is measured against the whole constraint, not against the space left
                // on the current line.
                child.Measure(constraint);


                Size sz = child.DesiredSize;
                if (lineSize.Width + sz.Width > constraint.Width)
                {
                    // The finished line is folded into the result before this child starts a new
                    // one. If that line was empty, its zero width and height add nothing.
                    resultSize.Width = Math.Max(lineSize.Width, resultSize.Width);
                    resultSize.Height += lineSize.Height;
                    lineSize = sz;

                    if (sz.Width > constraint.Width) // Can no longer fit on the same line.
                    {
                        resultSize.Width = Math.Max(sz.Width, resultSize.Width);
                        resultSize.Height += sz.Height;
                        lineSize = new Size();
                    }
                }
                else
                {
                    lineSize.Width += sz.Width;
                    lineSize.Height = Math.Max(sz.Height, lineSize.Height);
                }
            }
            // The last line is never closed inside the loop, so it is added here.
            resultSize.Width = Math.Max(lineSize.Width, resultSize.Width);
            resultSize.Height += lineSize.Height;

            return resultSize;
        }

        /// <summary>
        /// Works from the DesiredSize values left by MeasureOverride, so a measure pass must come
        /// first. It returns the full bounds, not the space actually used.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            int firstInLine = 0;
            Size currentLineSize = new Size();
            double accumulatedHeight = 0;

            UIElementCollection children = this.InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                Size sz = children[i].DesiredSize;

                if (currentLineSize.Width + sz.Width > arrangeBounds.Width) //need to wrap this line
                {
                    ArrangeLine(accumulatedHeight, currentLineSize, arrangeBounds.Width, firstInLine, i);

                    accumulatedHeight += currentLineSize.Height;
                    currentLineSize = sz;
                    // The current line now starts at this child, so firstInLine and i give
                    // ArrangeLine a half-open range.
                    firstInLine = i;

                    if (sz.Width > arrangeBounds.Width) //the element is wider then the constraint - give it a separate line                    
                    {
                        //we just do it right there, instead of passing it as debt to next row handling
                        ArrangeLine(accumulatedHeight, sz, arrangeBounds.Width, i, i + 1);
                        accumulatedHeight += sz.Height;
                        currentLineSize = new Size();
                        firstInLine = i + 1;
                    }
                }
                else //continue to accumulate a line
                {
                    currentLineSize.Width += sz.Width;
                    currentLineSize.Height = Math.Max(sz.Height, currentLineSize.Height);
                }
            }

            if (firstInLine < children.Count) //we had debt - either standing or oversize element
                ArrangeLine(accumulatedHeight, currentLineSize, arrangeBounds.Width, firstInLine, children.Count);

            return arrangeBounds;
        }

        private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
        {
            double x = 0;
            if (HorizontalContentAlignment == HorizontalAlignment.Center)
            {
                x = (boundsWidth - lineSize.Width) / 2;
            }
            else if (HorizontalContentAlignment == HorizontalAlignment.Right)
            {
                x = boundsWidth - lineSize.Width;
            }

            UIElementCollection children = this.InternalChildren;
            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                child.Arrange(new Rect(x, y, child.DesiredSize.Width, lineSize.Height));
                x += child.DesiredSize.Width;
            }
        }
    }
}
