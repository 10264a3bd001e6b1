/*
 * Renders the active column of the active batch as a graph onto a supplied Graphics. Draw fits a Y
 * range and step that is a multiple of the column's reading resolution, sizes a plot area from the
 * widths of the labels, then draws the grid, data, limit lines, axes and labels in that order. All
 * data comes from the static ClassBatch state on each call, and the bounds fields are recomputed
 * every time. Pens, brush and font are built once in the constructor and reused by each Draw.
 */
using System;
using System.Drawing;

namespace JalveNix
{
    public class GraphDraw
    {
        private Pen m_axisPen;
        private Brush m_blackBrush;
        private Font m_normalFont;
        private Pen m_gridPen;
        private Pen m_graphPen;
        private Pen m_limitPen;

        private double m_minYValue;

        private bool m_showXScale = true;
        public bool ShowXScale
        {
            get { return m_showXScale; }
            set { m_showXScale = value; }
        }

        private bool m_showYScale = true;
        public bool ShowYScale
        {
            get { return m_showYScale; }
            set { m_showYScale = value; }
        }

        private bool m_showGrid = true;
        public bool ShowGrid
        {
            get { return m_showGrid; }
            set { m_showGrid = value; }
        }

        /// <summary>
        /// Draw overwrites the Y and X maxima from the active batch on every call, so a value set
        /// through MaximumX does not survive a draw.
        /// </summary>
        private double m_maxYValue = 100;
        private double m_maxXValue = 10;
        public double MaximumX
        {
            get { return m_maxXValue; }
            set { m_maxXValue = value; }
        }

        private double m_minXValue = 1;
        public double MinimumX
        {
            get { return m_minXValue; }
            set { m_minXValue = value; }
        }
        
        /// <summary>
        /// Setting a color replaces the pen with a new one of default width, so the line no longer
        /// uses the 2-pixel width set in the constructor.
        /// </summary>
        public Color GraphLineColor
        {
            get { return m_graphPen.Color; }
            set { m_graphPen = new Pen(value); }
        }

        public GraphDraw()
        {
            m_axisPen = new Pen(Color.FromArgb(0, 0, 0));
            m_graphPen = new Pen(Color.FromArgb(0, 0, 0));
            m_graphPen.Width = 2;
            m_gridPen = new Pen(Color.FromArgb(220, 220, 220));
            m_blackBrush = new SolidBrush(Color.FromArgb(0, 0, 0));
            m_normalFont = new Font("Tahoma", 8, FontStyle.Regular);
            m_limitPen = new Pen(Color.FromArgb(255, 0, 0));
            m_limitPen.Width = 2;
        }

        /// <summary>
        /// Returns early with only the white fill when the batch has no valid readings or the plot
        /// area would be under 20 pixels in either direction.
        /// </summary>
        public void Draw(Graphics gxOff, Rectangle clientRectangle)
        {
            double stepY;
            int stepCount;
            double pixelsPerUnitY;
            double yScale = 0;
            double xScale = 0;
            double pixelsPerUnitX = 0;
            int xLabelStep;
            int readingsPerPixel;
            int xScaleReadingSkip;
            double highLimitValue = 0;
            double lowLimitValue = 0;

            using (Brush whiteBrush = new SolidBrush(Color.FromArgb(255,255,255)))
                gxOff.FillRectangle(whiteBrush, clientRectangle);

            if (ClassBatch.ActiveBatch.ValidReadingCount == 0) { return; }
            ClassReadingColumn activeColumn = ClassBatch.ActiveBatch.GetReadingColumn(ClassBatch.ActiveColumn);

            // Readings are indexed from 0, so the last valid reading sits at this maximum and
            // reaches the right edge of the plot.
            m_maxXValue = ClassBatch.ActiveBatch.ValidReadingCount - 1;

            m_maxYValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.StatMax);
            m_minYValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.StatMin);

            // Applied limits widen the Y range so their lines stay inside the plot even when no
            // reading reaches them.
            if (activeColumn.HighLimitApplied)
            {
                highLimitValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.HighLimit);
                m_maxYValue = Math.Max(m_maxYValue, highLimitValue);
                m_minYValue = Math.Min(m_minYValue, highLimitValue);
            }

            if (activeColumn.LowLimitApplied)
            {
                lowLimitValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.LowLimit);
                m_maxYValue = Math.Max(m_maxYValue, lowLimitValue);
                m_minYValue = Math.Min(m_minYValue, lowLimitValue);
            }

            double gaugeRange = m_maxYValue - m_minYValue;
            // A flat series, e.g. every reading 5, gets the range 4 to 6 so the scaling below does
            // not work on a zero range.
            if (gaugeRange == 0)
            {
                m_maxYValue ++;
                m_minYValue --;
                gaugeRange = m_maxYValue - m_minYValue;
            }

            stepCount = 8; // Set number of y scale steps desired
            double dScaleResolution = ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn);
            // Starts from the power of ten at or below range/8 and doubles until at most 8 steps
            // cover the range and the step is no finer than the resolution. E.g. range 32 with
            // resolution 5: 32/8 is 4, so it starts at 1 and doubles to 2, 4 and 8, stopping
            // because 8 is at least 5 and 32/8 is not above 8.
            stepY = Math.Pow(10, Math.Floor(Math.Log10(gaugeRange / stepCount)));
            while (((gaugeRange / stepY) > stepCount) || (stepY < dScaleResolution))
            {
                stepY *= 2;
            }
            // Snaps the step to a whole multiple of the resolution so every label is a value the
            // column can show; in the example 8/5 rounds to 2, giving a step of 10.
            stepY = Math.Round(stepY / dScaleResolution) * dScaleResolution;
            // stepCount becomes the grid step count, at least 4. E.g. max(4, 4+2) = 6, the minimum
            // 10 becomes round(1.25)*8-8 = 0, and the maximum is 0+6*8 = 48.
            stepCount = Math.Max(4,(int)(gaugeRange / stepY) + 2);
            // Rounds the minimum to the nearest step and then moves one step lower, leaving a
            // margin below the lowest value.
            m_minYValue = Math.Round(m_minYValue / stepY) * stepY - stepY;
            // A minimum rounded down by almost half a step can leave the top under the maximum;
            // one more step covers it.
            if (m_minYValue + stepCount * stepY < m_maxYValue)
                stepCount++;
            // The top is rebuilt from the minimum, so the range is exactly stepCount steps, which
            // the grid and label loops depend on.
            m_maxYValue = m_minYValue + stepCount * stepY;
            gaugeRange = m_maxYValue - m_minYValue;

            int xAxisStart = 0; // Pixels from left of control where x-axis (bottom) starts.
            int xAxisEnd = 0; // Pixels from left of control where x-axis (bottom) ends.
            int yAxisStart = 0; // Pixels from the bottom of the control where the y-axis ends.
            int yAxisEnd = 0; // Pixels from the bottom of the control where the y-axis starts.

            // The left margin is the width of the wider of the top and bottom Y labels plus an M
            // as spacing, measured after the range is final.
            xAxisStart = (int)gxOff.MeasureString(m_maxYValue.ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn)) + "M", m_normalFont).Width;
            xAxisStart = (int)Math.Max(xAxisStart, gxOff.MeasureString(m_minYValue.ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn)) + "M", m_normalFont).Width);

            // The right margin is half the width of the largest index padded to three digits plus
            // one more digit, room for the last X label, which is centred on the right edge.
            xAxisEnd = (int)(gxOff.MeasureString(m_maxXValue.ToString().PadLeft(3, '0') + "0", m_normalFont).Width / 2);

            // The bottom margin of 1.5 text heights holds the X labels; the top margin of one text
            // height keeps the top Y label, centred on the top grid line, from being clipped.
            yAxisStart = (int)(gxOff.MeasureString("0", m_normalFont).Height * 1.5);
            yAxisEnd = (int)gxOff.MeasureString("0", m_normalFont).Height;

            Rectangle plotArea = new Rectangle(clientRectangle.X + xAxisStart,
                                                clientRectangle.Y + yAxisEnd,
                                                clientRectangle.Width - xAxisStart - xAxisEnd,
                                                clientRectangle.Height - yAxisStart - yAxisEnd);

            if (plotArea.Width < 20 || plotArea.Height < 20) { return; }

            // Because gaugeRange equals stepCount * stepY, yScale and pixelsPerUnitY agree:
            // value-to-pixel and pixels per grid step.
            yScale = plotArea.Height / gaugeRange;
            pixelsPerUnitY = (double)plotArea.Height / stepCount;

            // X-Axis scaling
            long xSteps;
            {
                // One slot per reading index; since m_maxXValue is a whole number here,
                // pixelsPerUnitX equals xScale.
                xSteps = (long)m_maxXValue;
                xLabelStep = 1;

                if (m_maxXValue > 0)
                {
                    xScale = plotArea.Width / m_maxXValue;
                    pixelsPerUnitX = (double)plotArea.Width / xSteps;
                    // When readings outnumber pixels this counts how many share one; e.g. 1000
                    // readings over 200 pixels give xScale of about 0.2 and readingsPerPixel 4
                    // after truncation.
                    readingsPerPixel = (int)(1 / xScale);
                    // determine how wide the text is of the largest number so we can skip printing on this interval
                    xScaleReadingSkip = (int)(gxOff.MeasureString("M" + m_maxXValue.ToString() + "M", m_normalFont).Width / pixelsPerUnitX);
                }
                else
                {
                    // With a single reading there is no X span, so every scale is zero and the
                    // reading is drawn by the per-pixel branch below as a short horizontal mark.
                    xScale = 0;
                    pixelsPerUnitX = 0;
                    readingsPerPixel = 0;
                    xScaleReadingSkip = 0;
                }
            }


            // Do we need to draw the bacground grid?
            if (m_showGrid)
            {
                // Starts one step above the bottom, where the X axis lies, and draws stepCount
                // lines, the last at the plot's top edge.
                double yPos = plotArea.Y + plotArea.Height - pixelsPerUnitY;
                double yScalePos = stepY;
                for (int i = 0; i < stepCount; i++)
                {
                    gxOff.DrawLine(m_gridPen, plotArea.X, (int)yPos, plotArea.X + plotArea.Width, (int)yPos);
                    yScalePos += stepY;
                    yPos -= pixelsPerUnitY;
                }
            }


            // Loop through all points in the dataset to be drawn
            Point lastPoint = new Point(0, 0);
            Point thisPoint = new Point(0, 0);
            double dataValue;
            int readingCount = 0;
            int plottedReadingsInPixelCount = 0;
            double rollingLargestValue = double.MinValue;
            double rollingSmallestValue = double.MaxValue;

            foreach (ClassReading aReading in ClassBatch.ActiveBatch.Readings)
            {
                if (!aReading.Cancelled)
                {
                    // Subtracting the adjusted minimum makes 0 the bottom of the plot, so a
                    // point's Y is the bottom edge minus the value times yScale.
                    dataValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, aReading.Value[ClassBatch.ActiveColumn]) - m_minYValue;

                    // Above half a pixel per reading, consecutive readings are joined by segments;
                    // otherwise each group of readings gets a vertical bar from its lowest to its
                    // highest value.
                    if (xScale > .5)
                    {
                        thisPoint.X = (int)(plotArea.X +  (readingCount * xScale));
                        thisPoint.Y = (int)(plotArea.Y + plotArea.Height - (dataValue * yScale));

                        // An X of 0 means no point has been drawn yet, so the first reading draws
                        // a segment from itself to itself.
                        if (lastPoint.X == 0)
                        {
                            lastPoint.X = thisPoint.X;
                            lastPoint.Y = thisPoint.Y;
                        }

                        if (ClassBatch.ActiveBatch.ValidReadingCount > 1)
                        {
                            gxOff.DrawLine(m_graphPen, lastPoint.X, lastPoint.Y, thisPoint.X, thisPoint.Y);
                        }
                        else
                        {
                            gxOff.DrawEllipse(m_graphPen, lastPoint.X, lastPoint.Y, 2, 2);
                        }

                        lastPoint.X = thisPoint.X;
                        lastPoint.Y = thisPoint.Y;
                    }
                    else
                    {
                        // One pixel has more than 1 reading.. draw vertical line with highest
                        // and lowest readings for the pixel

                        rollingLargestValue = Math.Max(dataValue,rollingLargestValue);
                        rollingSmallestValue = Math.Min(dataValue, rollingSmallestValue);
                        // A group closes when its counter reaches readingsPerPixel or at the last
                        // valid reading; the current reading then seeds the next group, so groups
                        // share a boundary reading. With readingsPerPixel 4, readings 0 to 4 form
                        // a bar at index 0 and readings 4 to 8 the next bar at index 4.
                        if (plottedReadingsInPixelCount == readingsPerPixel || readingCount == ClassBatch.ActiveBatch.ValidReadingCount - 1)
                        {
                            lastPoint.X = (int)(plotArea.X + ((readingCount - plottedReadingsInPixelCount) * xScale));
                            lastPoint.Y = (int)(plotArea.Y + plotArea.Height - (rollingLargestValue * yScale));

                            thisPoint.X = lastPoint.X;
                            thisPoint.Y = (int)(plotArea.Y + plotArea.Height - (rollingSmallestValue * yScale));

                            // When a group's highest and lowest values map to the same row, the
                            // end moves one pixel right so a 2-pixel horizontal segment is drawn.
                            if (thisPoint.Y == lastPoint.Y)
                            {
                                thisPoint.X += 1;
                            }
                            gxOff.DrawLine(m_graphPen, lastPoint.X, lastPoint.Y, thisPoint.X, thisPoint.Y);

                            rollingLargestValue = dataValue;
                            rollingSmallestValue = dataValue;
                            plottedReadingsInPixelCount = 0;
                        }
                    }
                    plottedReadingsInPixelCount ++;
                    
                    // Counts only non-cancelled readings, so cancelled ones leave no gap on the X
                    // axis.
                    readingCount ++;
                }
            }

            // Must draw limits over graph or line gets drawn over
            if (activeColumn.HighLimitApplied)
            {
                // Uses the same value-to-pixel mapping as the data, so the line sits at the
                // limit's value on the Y scale.
                int highLimitPosition = (int)(plotArea.Y + plotArea.Height - ((highLimitValue - m_minYValue) * yScale));

                gxOff.DrawLine(m_limitPen, 
                    plotArea.X, 
                    highLimitPosition, 
                    plotArea.X + plotArea.Width,
                    highLimitPosition);
            }
            if (activeColumn.LowLimitApplied)
            {
                int lowLimitPosition = (int)(plotArea.Y + plotArea.Height - ((lowLimitValue - m_minYValue) * yScale));

                gxOff.DrawLine(m_limitPen,
                    plotArea.X,
                    lowLimitPosition,
                    plotArea.X + plotArea.Width,
                    lowLimitPosition);
            }

            // Axes are drawn after the data and limits, so they stay visible along the plot's left
            // and bottom edges.
            gxOff.DrawLine(m_axisPen, plotArea.X, plotArea.Y, plotArea.X, plotArea.Y + plotArea.Height);

            // Draw X Axis.
            gxOff.DrawLine(m_axisPen, plotArea.X, plotArea.Y + plotArea.Height, plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);

            // Printing y Scale labels
            if (m_showYScale)
            {
                double yPos, yValue;
                yPos = plotArea.Y + plotArea.Height;
                yValue = m_minYValue;

                // Draws stepCount+1 labels from the bottom up, starting at the adjusted minimum and
                // stepping by stepY.
                for (int i = 0; i <= stepCount; i++)
                {
                    string sNum = yValue.ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn));
                    SizeF size = gxOff.MeasureString(sNum, m_normalFont);
                    // Each label is right-aligned 2 pixels left of the Y axis and vertically
                    // centred on its grid line.
                    gxOff.DrawString(sNum, m_normalFont, m_blackBrush, clientRectangle.X + (xAxisStart) - size.Width - 2, (int)(yPos - size.Height / 2));
                    yValue += stepY;
                    yPos -= pixelsPerUnitY;
                }
            }
            if (m_showXScale)
            {
                // Printing x Scale labels
                double xPos = plotArea.X;
                double dX = xLabelStep;
                // One slot per reading index. Labels start at xLabelStep, so index 0 is shown as 1.
                for (int i = 0; i < xSteps + 1; i++)
                {
                    // With a skip of 0 every slot is labelled; otherwise only every skip-th slot
                    // is, e.g. 30-pixel labels at 0.2 pixels per reading give a skip of 150.
                    if (xScaleReadingSkip == 0 || i % xScaleReadingSkip == 0)
                    {
                        string sNum = dX.ToString("0");
                        SizeF size = gxOff.MeasureString(sNum, m_normalFont);
                        // Each label is centred on its slot, with its top 1.2 text heights above
                        // the bottom of the client area.
                        gxOff.DrawString(sNum, m_normalFont, m_blackBrush, (float)xPos - (size.Width / 2), (clientRectangle.Bottom - (size.Height*1.2f)));
                    }
                    dX += xLabelStep;
                    xPos += pixelsPerUnitX;
                }
            }
        }
    }
}
