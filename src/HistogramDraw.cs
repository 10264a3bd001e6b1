/*
 * Draws a sideways histogram of the active batch column: value bins are stacked from bottom to
 * top, and each bar's horizontal length is that bin's reading count. Draw derives the value range
 * from the column's statistics and any applied high or low limits. It picks a bin step aligned to
 * the column's reading resolution and counts non-cancelled readings per bin. It then sizes margins
 * from measured label text and draws bars, red limit lines, axes and optional labels. Pens,
 * brushes and the font are created once in the constructor and reused on each call.
 */
using System;
using System.Drawing;


namespace JalveNix
{
	public class HistogramDraw
	{
		public HistogramDraw()
		{
			m_axisPen = new Pen(Color.FromArgb(0,0,0));
			m_graphPen = new Pen(Color.FromArgb(0,0,0));
			m_barBrush = new SolidBrush(Color.FromArgb(0,0,255));
			m_gridPen = new Pen(Color.FromArgb(127,127,127));

			m_blackBrush = new SolidBrush(Color.FromArgb(0,0,0));
			m_normalFont = new Font("Tahoma",8,FontStyle.Regular);
			m_limitPen = new Pen(Color.FromArgb(255,0,0));
			m_limitPen.Width = 2;
			m_graphPen.Width = 2;
		}
		private Pen m_axisPen;
		private Brush m_blackBrush;
		private Brush m_barBrush;
		private Font m_normalFont;
		private Pen m_gridPen;
		private Pen m_graphPen;
		private Pen m_limitPen;
		private double m_minYValue;

		/// <summary>
		/// Draw overwrites the backing field with the largest drawn bin count, so after a draw this
		/// reads the count-axis maximum.
		/// </summary>
		public double MaximumX
		{
			get
			{
				return m_maxXValue;
			}
			set
			{
				m_maxXValue = value;
			}
		}

		public double MinimumX
		{
			get
			{
				return m_minXValue;
			}
			set
			{
				m_minXValue = value;
			}
		}

		public Color GraphLineColor
		{
			get
			{
				return m_graphPen.Color;
			}
			set
			{
				// The replacement pen has the default width of 1, not the width of 2 set in the
				// constructor.
				m_graphPen = new Pen(value);
			}
		}



		public bool ShowXScale
		{
			get
			{
				return m_showXScale;
			}
			set
			{
				m_showXScale = value;
			}
		}
		public bool ShowYScale
		{
			get
			{
				return m_showYScale;
			}
			set
			{
				m_showYScale = value;
			}
		}

		public bool ShowGrid
		{
			get
			{
				return m_showGrid;
			}
			set
			{
				m_showGrid = value;
			}
		}

		public void Draw(Graphics gxOff, Rectangle clientRectangle)
		{
			// white background
			using (SolidBrush whiteBrush = new SolidBrush(Color.White))
				gxOff.FillRectangle(whiteBrush, clientRectangle);
			if (ClassBatch.ActiveBatch.ValidReadingCount == 0)
			{
				return;
			}
			ClassReadingColumn activeColumn = ClassBatch.ActiveBatch.GetReadingColumn(ClassBatch.ActiveColumn);

			m_maxYValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.StatMax);
			m_minYValue = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.StatMin);
			// Limits are folded into the range so their lines fall within the drawn value axis.
			double maxLimit = 0, minLimit = 0;
			if (activeColumn.HighLimitApplied == true)
			{
				maxLimit = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.HighLimit);
				m_maxYValue = Math.Max(m_maxYValue,maxLimit);
				m_minYValue = Math.Min(m_minYValue,maxLimit);
			}
			if (activeColumn.LowLimitApplied == true)
			{
				minLimit = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn, activeColumn.LowLimit);
				m_maxYValue = Math.Max(m_maxYValue,minLimit);
				m_minYValue = Math.Min(m_minYValue,minLimit);
			}

			double range = m_maxYValue-m_minYValue;
			// if the data is all at some point (e.g. all 0.1234) then the stat sigma = 0
			// so the histogram would not make sense	
			if (range == 0)
			{
				// Widening by one unit each way gives a range of 2; for example, all readings at
				// 0.1234 give a range from -0.8766 to 1.1234.
				m_maxYValue+=1;
				m_minYValue-=1;
				range = m_maxYValue-m_minYValue;
			}
			int bins = MAX_STEPS;
			// Starts at the power of ten just under range/8. It doubles until at most eight steps
			// cover the range and the step is no finer than the reading resolution. For example,
			// range 37 starts at 1 and doubles to 8, since 37/8 is about 4.6 steps.
			double stepsY = Math.Pow(10,Math.Floor(Math.Log10(range/bins)));

			while ((range/stepsY > bins) || stepsY < ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn))
			{
				stepsY *= 2;
			}
			// Snapping to a whole number of resolution units lets readings be binned with integer
			// arithmetic below.
			stepsY = Math.Round(stepsY / ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn)) * ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn);

			// Two extra bins allow for the lower edge being moved down below; range 37 with step 8
			// gives 4+2 = 6 bins, and there are never fewer than 4.
			bins = Math.Max(4,(int)(range / stepsY) + 2);

			// The lower edge is the minimum rounded to the nearest step, then lowered by one step.
			// For example, minimum 13 with step 8 rounds to 16 and becomes 8, so 6 bins reach 56.
			m_minYValue = Math.Round(m_minYValue / stepsY) * stepsY - stepsY;
			// A minimum rounded down by almost half a step can leave the top edge at or under the
			// maximum, whose reading would then fall in the slot that is not drawn; one more bin
			// covers it.
			if (m_minYValue + bins * stepsY <= m_maxYValue)
				bins++;
			m_maxYValue = m_minYValue + bins * stepsY;
			range = m_maxYValue-m_minYValue;
			int[] binCounts = new int[bins+1];
			int[] readingSteps = new int[ClassBatch.ActiveBatch.ValidReadingCount];

			double readingVal;
			int readingIndex = 0;

			// convert from double to int, 
			// If we didn't do this, we would be getting all the rounding errors which makes the histogram 
			// not look as good as it should
			foreach (ClassReading item in ClassBatch.ActiveBatch.Readings)
			{
				if (!item.Cancelled)
				{
					readingVal = ClassBatch.ActiveBatch.FromBatchVal(ClassBatch.ActiveColumn,item.Value[ClassBatch.ActiveColumn]) - m_minYValue;
					// Each reading becomes a whole count of resolution units above the lower edge;
					// with lower edge 8, resolution 0.01 and value 50, that is 4200.
					readingSteps[readingIndex++] = (int)(readingVal / ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn));
				}
			}
			{
				// The bin index is units divided by stepsPerBin; step 8 at resolution 0.01 gives
				// 800 units per bin, so 4200 falls in bin 5, the top of six.
				int stepsPerBin = Math.Max(1,(int)(stepsY / ClassBatch.ActiveBatch.GetColumnReadingResolution(ClassBatch.ActiveColumn)));
				// count up how many fall in to each of the ranges
				foreach (int i in readingSteps)
				{
					// binCounts has bins+1 slots, so index bins is still counted and anything higher
					// is dropped.
					if ((i / stepsPerBin) <= bins)
					{
						binCounts[(i / stepsPerBin)]++;
					}
				}
				m_maxXValue = 0;
				// find out how high the graph has to be to fit everything
				for (int i=0; i<bins; i++)
				{
					// The top slot binCounts[bins] is left out of the count scale and is never drawn
					// as a bar.
					m_maxXValue = Math.Max(binCounts[i],m_maxXValue);
				}


				int maxValWidth = 0;
				int bottomXLabelHeight = 0;
				int bottomXLabelWidthHalf = 0;
				{
					// The wider of the formatted top and bottom edge labels, padded by an extra
					// "M", sets the left margin for the value labels.
					SizeF size = gxOff.MeasureString((m_maxYValue).ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn))+"M",m_normalFont);
					int maxYValueWidthControlCoordinates = (int)size.Width;

					size = gxOff.MeasureString((m_minYValue).ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn))+"M",m_normalFont);
					int minYValueWidthControlCoordinates = (int)size.Width;

					if (maxYValueWidthControlCoordinates < minYValueWidthControlCoordinates)
						maxValWidth = minYValueWidthControlCoordinates;
					else
						maxValWidth = maxYValueWidthControlCoordinates;
				}
				{
					// Half the width of the largest count, padded to at least three digits,
					// reserves room on the right for the last count label, which is centred on the
					// axis end.
					SizeF maxXWidth = gxOff.MeasureString((m_maxXValue).ToString().PadLeft(3,'0')+"0",m_normalFont);
					bottomXLabelWidthHalf = (int)(maxXWidth.Width / 2f);
				}
				{
					SizeF size = gxOff.MeasureString("0",m_normalFont);
					bottomXLabelHeight = (int)(size.Height*1.5f);
				}
				{
					SizeF size = gxOff.MeasureString("0",m_normalFont);
					int textHeight = (int)size.Height;
					// The plot area sits inside margins for value labels on the left, one text
					// line above, and count labels below; if it is under 20 pixels either way,
					// nothing more is drawn.
					Rectangle scaleRect = new Rectangle(clientRectangle.X+maxValWidth,clientRectangle.Y+textHeight,clientRectangle.Width-maxValWidth-bottomXLabelWidthHalf,clientRectangle.Height-bottomXLabelHeight-textHeight);
					if ((scaleRect.Width < 20) ||(scaleRect.Height < 20))
					{
						return;
					}

					double scaleY = scaleRect.Height/range;
					double heightY = (double)scaleRect.Height/bins;

					int maxX = (int)m_maxXValue;

					double stepX = 1;

					double scaleX = scaleRect.Width / m_maxXValue;
					double widthX = (double)scaleRect.Width/maxX;

					int labelsToSkip;
					{
						SizeF bottomXTextWidth = gxOff.MeasureString("M"+(m_maxXValue).ToString()+"M",m_normalFont);
						// Only every labelsToSkip-th count label is drawn, so neighbouring labels,
						// measured with "M" padding, do not overlap; a value of zero draws every
						// label.
						labelsToSkip = (int)(bottomXTextWidth.Width / widthX);
						double y = scaleRect.Y+scaleRect.Height;

						for (int i=0;i<bins;i++)
						{
							if (binCounts[i] > 0)
							{
								// Each bar fills its bin slot minus 4 pixels at the top, leaving
								// gaps between bars, and is at least 2 pixels long so nonzero
								// counts stay visible.
								gxOff.FillRectangle(m_barBrush,scaleRect.X,(int)(y-heightY+4),Math.Max((int)(binCounts[i]*scaleX),2),(int)(heightY-3));
							}
							y -= heightY;
						}
					}

					if (activeColumn.HighLimitApplied == true)
					{
						int limitPosition = (int)(scaleRect.Y+scaleRect.Height - (maxLimit - m_minYValue) * scaleY);
						gxOff.DrawLine(m_limitPen,scaleRect.X,limitPosition,scaleRect.X+scaleRect.Width,limitPosition);
					}
					if (activeColumn.LowLimitApplied == true)
					{
						int limitPosition = (int)(scaleRect.Y+scaleRect.Height - (minLimit - m_minYValue) * scaleY);
						gxOff.DrawLine(m_limitPen,scaleRect.X,limitPosition,scaleRect.X+scaleRect.Width,limitPosition);
					}
					// draw x and y axis
					gxOff.DrawLine(m_axisPen,scaleRect.X,scaleRect.Y,scaleRect.X,scaleRect.Y+scaleRect.Height);
					gxOff.DrawLine(m_axisPen,scaleRect.X,scaleRect.Y+scaleRect.Height,scaleRect.X+scaleRect.Width,scaleRect.Y+scaleRect.Height);

					// draw the labels, only if space permits
					if (m_showYScale)
					{
						double y = scaleRect.Y+scaleRect.Height;

						double stepVal = m_minYValue;
						// The bins+1 labels mark every bin edge, from the lower edge upward in
						// stepsY increments, right-aligned 2 pixels left of the plot.
						for (int i=0;i<bins+1;i++)
						{
							string val = stepVal.ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn));
							SizeF tsize = gxOff.MeasureString(val,m_normalFont);
							gxOff.DrawString(val,m_normalFont,m_blackBrush,clientRectangle.X+maxValWidth-(gxOff.MeasureString(val,m_normalFont).Width)-2,(int)((y)-(tsize.Height/2)));
							y -= heightY;
							stepVal += stepsY;
						}
					}
					if (m_showXScale)
					{
						double x = scaleRect.X;

						double stepVal = 0;

						// Count labels run from 0 to the largest count, one per widthX pixels,
						// centred on their positions along the bottom.
						for (int i=0;i<maxX+1;i++)
						{
							if (labelsToSkip == 0 || ((i % labelsToSkip)==0))
							{			
								string val = ((int)stepVal).ToString(); 
								SizeF tsize = gxOff.MeasureString(val,m_normalFont);
								gxOff.DrawString(val,m_normalFont,m_blackBrush,(float)x-tsize.Width/2,clientRectangle.Bottom-tsize.Height*1.2f);
							}
							x+=widthX;
							stepVal+=stepX;
						}
					}
				}
			}
		}

		private bool m_showXScale = true;
		private double m_maxYValue = 100;
		private double m_maxXValue = 10;
		private double m_minXValue = 1;
		private bool m_showYScale = true;
		private const int MAX_STEPS = 8;
		private bool m_showGrid = true;
	}
}
