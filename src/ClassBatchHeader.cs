using System;

namespace JalveNix
{
    /// <summary>
    /// One stored batch as a gauge lists it: its name, the slot it is fetched by, its reading
    /// count, and whether the user chose to download it.
    /// </summary>
    public class ClassBatchHeader : System.ICloneable
    {
        public string Name = "";
        public int Slot;
        public int Readings;
        public bool Download;

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public ClassBatchHeader Clone()
        {
            return this.MemberwiseClone() as ClassBatchHeader;
        }
    }
}
