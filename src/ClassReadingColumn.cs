/*
 * Keeps the limit settings and summary statistics for one value index across a batch's readings,
 * and recomputes them only when flagged as stale. Clear resets the limits and offset and marks the
 * column stale. CalculateStats then skips cancelled readings, renumbers the valid ones, and works
 * out mean, sample deviation, coefficient and extremes. It also counts readings outside the
 * applied limits using CompareBatchReadings, which compares at the resolution stored by the last
 * recalculation.
 */
using System;

namespace JalveNix
{
	public class ClassReadingColumn
	{
		public int	 ValidReadingCount;
		public double Offset;
		public double HighLimit;
		public double LowLimit;
		public bool	 HighLimitApplied;
		public bool	 LowLimitApplied;

		// statistics
		public double StatMean;
		public double StatSdev;
		public double StatCoef;
		public double StatMin;
		public double StatMax;
		public int    ReadingsAboveLimit;
		public int    ReadingsBelowLimit;

		public bool NeedsRecalculate;
		
		private double TestResolution;
		
		public ClassReadingColumn()
		{
			this.Clear();
		}

		public	void Clear()
		{
			LowLimit = 0;
			HighLimit = 0;
			LowLimitApplied = false;
			HighLimitApplied = false;
			Offset = 0;
			ValidReadingCount = 0;
			NeedsRecalculate = true;
		}

		public int CompareBatchReadings(double a, double b)
		{
			// Both values are rounded to whole multiples of the resolution, so with resolution 0.1
			// the values 1.04 and 0.96 both become 10 and compare equal.
			int ia = (int)System.Math.Round(a / TestResolution);
			int ib = (int)System.Math.Round(b / TestResolution);
			if (ia < ib)
				return -1;
			else if (ia > ib)
				return 1;
			return 0;
		}


		public void CalculateStats(ClassBatch b, double testResolution, int index)
		{
			if (NeedsRecalculate)
			{
				ValidReadingCount = 0;
				StatMean = 0;
				StatSdev = 0;
				StatCoef = 0;
				// Min and max start at opposite extremes so the first valid reading replaces both.
				StatMax = double.MinValue;
				StatMin = double.MaxValue;
				ReadingsBelowLimit = 0;
				ReadingsAboveLimit = 0;
				TestResolution = testResolution;

				foreach (ClassReading r in b.Readings)
				{
					if (!r.Cancelled)
					{
						// Valid readings are numbered 0, 1, 2 and so on in batch order, and
						// cancelled ones get -1.
						r.Index = ValidReadingCount;
						StatMean = StatMean + r.Value[index];
						StatMax = System.Math.Max(r.Value[index], StatMax);
						StatMin = System.Math.Min(r.Value[index], StatMin);

						if (LowLimitApplied  && CompareBatchReadings(r.Value[index], LowLimit) < 0)
							ReadingsBelowLimit++;

						if (HighLimitApplied && CompareBatchReadings(r.Value[index], HighLimit) > 0)
							ReadingsAboveLimit++;
						
						ValidReadingCount++;
					}
					else
					{
						r.Index = -1;
					}
				}
			
				if (ValidReadingCount > 0)
					StatMean = StatMean / ValidReadingCount;
			
				if (ValidReadingCount > 1)
				{
					foreach (ClassReading r in b.Readings)
					{
						if (!r.Cancelled)
						{
							StatSdev = StatSdev + (r.Value[index] - StatMean) * (r.Value[index] - StatMean);
						}
					}
					// Sample deviation divides by n-1; for values 2 and 4 the mean is 3, the
					// squared sum is 2, sdev is sqrt(2/1)≈1.414, and the coefficient is
					// 1.414*100/3≈47.1 percent.
					StatSdev = System.Math.Sqrt(StatSdev / (ValidReadingCount - 1));
					if (StatMean != 0)
						StatCoef = StatSdev * 100 / StatMean;
				}

				// With no valid readings, min and max fall back to 0 instead of the starting
				// extremes.
				if (ValidReadingCount == 0)
				{
					StatMax = 0;
					StatMin = 0;
				}
				// Later calls return at once until Clear or a caller sets the flag again.
				NeedsRecalculate = false;
			}
		}
		
		
	}
}
