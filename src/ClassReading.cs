/*
 * Holds one reading: either up to seven numeric columns with a cancelled flag and a two-byte side
 * code, or a timestamp marker that is always created cancelled. The constructors copy their inputs
 * into fresh arrays, and Clone makes a shallow copy.
 */
using System;

namespace JalveNix
{
    public class ClassReading : System.ICloneable
    {
        /// <summary>
        /// Fixed width of Value; the value constructors allocate exactly this many entries.
        /// </summary>
        public const int MaxColumns = 7;

        public enum ReadingTypes
        {
            Value = 0,
            TimeStamp = 1
        }
        public double[] Value;
        public DateTime Timestamp;
        public ReadingTypes ReadingType;
        public bool Cancelled;
        public int Index;
        public byte[] Side;
        public string TimestampInfo;

        public ClassReading(double value, bool cancelled, byte[] side)
        {
            this.Value = new double[MaxColumns];
            this.Value[0] = value;
            this.Cancelled = cancelled;
            this.ReadingType = ReadingTypes.Value;
            this.Side = new byte[2];
            for (int i = 0; i < 2; i++)
            {
                // Side is always two bytes: shorter input leaves trailing zeros and longer input
                // is cut, so {5} becomes {5,0}.
                if (i < side.Length)
                    this.Side[i] = side[i];
            }
        }

        public ClassReading(double[] value, bool cancelled, byte[] side)
        {
            this.Value = new double[MaxColumns];
            for (int i = 0; i < MaxColumns; i++)
            {
                // The input must hold at least seven entries, or indexing throws; any extra
                // entries are ignored.
                this.Value[i] = value[i];
            }
            this.Cancelled = cancelled;
            this.ReadingType = ReadingTypes.Value;
            this.Side = new byte[2];
            for (int i = 0; i < 2; i++)
            {
                if (i < side.Length)
                    this.Side[i] = side[i];
            }
        }

        /// <summary>
        /// Value and Side stay null here, so callers must check ReadingType before using them.
        /// </summary>
        public ClassReading(DateTime timestamp, string timestampInfo)
        {
            this.Timestamp = timestamp;
            this.ReadingType = ReadingTypes.TimeStamp;
            this.Cancelled = true;
            this.TimestampInfo = timestampInfo;
        }

        #region ICloneable
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
        public virtual ClassReading Clone()
        {
            // The copy shares the Value and Side arrays with the original, so element edits show
            // in both.
            return this.MemberwiseClone() as ClassReading;
        }
    }
}
