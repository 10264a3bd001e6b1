/*
 * Orders strings in natural order, comparing runs of digits by numeric value and letters
 * case-insensitively, so "file2" sorts before "file10". Compare walks both strings in step and
 * hands digit runs to CompareNum. CompareNum uses ScanNumEnd to find each run's end and its
 * leading zeros, then advances both indexes past the runs.
 */
using System;
using System.Collections;

namespace JalveNix
{
	public sealed class StringLogicalComparer : IComparer
	{
		public static IComparer Default
		{
			get
			{
				return _default;
			}
		}
		static readonly IComparer _default = new StringLogicalComparer();

		public static int Compare(string s1, string s2)
		{
			// Null sorts before any string, and empty sorts before any non-empty string.
			if (s1 == null && s2 == null)
				return 0;

			if (s1 == null)
				return -1;

			if (s2 == null)
				return 1;

			if (s1.Length <= 0 && s2.Length <= 0)
				return 0;

			if (s1.Length <= 0)
				return -1;

			if (s2.Length <= 0)
				return 1;

			int i1 = 0;
			int i2 = 0;

			bool bLetterOrDigit1 = Char.IsLetterOrDigit(s1[0]);
			bool bLetterOrDigit2 = Char.IsLetterOrDigit(s2[0]);

			// A string that starts with a letter or digit sorts after one that starts with any
			// other character.
			if ((bLetterOrDigit1 == true) && (bLetterOrDigit2 == false))
				return 1;

			if ((bLetterOrDigit1 == false) && (bLetterOrDigit2 == true))
				return -1;

			int cmp;

			do
			{
				char c1 = s1[i1];
				char c2 = s2[i2];

				bool bDigit1 = Char.IsDigit(c1);
				bool bDigit2 = Char.IsDigit(c2);

				if ((bDigit1 == false) && (bDigit2 == false))
				{
					bool bLetter1 = Char.IsLetter(c1);
					bool bLetter2 = Char.IsLetter(c2);

					if ((bLetter1 == true) && (bLetter2 == true))
					{
						cmp = Char.ToUpper(c1).CompareTo(Char.ToUpper(c2));
						if (cmp != 0)
							return cmp;
					}
					else if ((bLetter1 == false) && (bLetter2 == false))
					{
						// Two non-letters compare by char code; a letter sorts after a non-letter.
						cmp = c1.CompareTo(c2);

						if (cmp != 0)
							return cmp;
					}
					else if ((bLetter1 == true) && (bLetter2 == false))
					{
						return 1;
					}
					else if ((bLetter1 == false) && (bLetter2 == true))
					{
						return -1;
					}
				}
				else if ((bDigit1 == true) && (bDigit2 == true))
				{
					cmp = CompareNum(s1, ref i1, s2, ref i2);

					if (cmp != 0)
						return cmp;
				}
				else if (bDigit1 == true)
				{
					return -1;
				}
				else
				{
					return 1;
				}

				i1++;
				i2++;

				// When all compared positions match, the shorter string sorts first.
				if (i1 >= s1.Length && i2 >= s2.Length)
					return 0;
				else if (i1 >= s1.Length)
					return -1;
				else if (i2 >= s2.Length)
					return 1;
			}
			while (true);
		}

		private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
		{
			int nzStart1 = i1, nzStart2 = i2; // nz = non zero
			int end1 = i1, end2 = i2;

			ScanNumEnd(s1, i1, ref end1, ref nzStart1);
			ScanNumEnd(s2, i2, ref end2, ref nzStart2);

			// Leaves each index on its run's last digit, so the caller's increment moves past the
			// whole run.
			int start1 = i1; i1 = end1 - 1;
			int start2 = i2; i2 = end2 - 1;

			int nz1 = end1 - nzStart1;
			int nz2 = end2 - nzStart2;

			// A run with more significant digits is the larger number, so 10 beats 9 whatever the
			// leading zeros.
			if (nz1 < nz2)
				return -1;

			if (nz1 > nz2)
				return 1;

			for (int ii1 = nzStart1, ii2 = nzStart2; ii1 <= i1; ii1++, ii2++)
			{
				int cmp = s1[ii1].CompareTo(s2[ii2]);

				if (cmp != 0)
					return cmp;
			}

			// Everything is same, return length

			int cmpl1 = end1 - start1;
			int cmpl2 = end2 - start2;

			// Equal values with more leading zeros sort first, so "007" comes before "7" and "00"
			// before "0".
			if (cmpl1 == cmpl2)
				return 0;
			else if (cmpl1 > cmpl2)
				return -1;
			else
				return 1;
		}

		private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
		{
			nzStart = start;
			end = start;

			bool countZeros = true;

			while (Char.IsDigit(s, end))
			{
				// Leading zeros move nzStart forward; an all-zero run leaves it equal to end,
				// which gives zero significant digits.
				if (countZeros && s[end].Equals('0'))
					nzStart++;
				else
					countZeros = false;

				end++;

				if (end >= s.Length)
					break;
			}
		}

		public int Compare(Object x, Object y)
		{
			if (x == null && y == null) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			if ((x is string) && (y is string))
				return Compare((string)x, (string)y);
			else
				return Comparer.Default.Compare(x, y);
		}

		private StringLogicalComparer()
		{
		}

	}
}
