/*
 * Holds one batch of measurement readings (thickness, profile or climate) with its settings,
 * per-column limits and statistics, stores it in a binary file, and exports it as text. Readings
 * are kept in store units (millimetres, Celsius or a plain value). ConvertTo and ConvertToNoOffset
 * turn them into the display units chosen in Settings whenever they are shown, compared or
 * formatted. Every change to the readings marks the ClassReadingColumn objects for recalculation,
 * and GetReadingColumn and ValidReadingCount call CalculateStats before returning results.
 * SaveToFile and LoadFromFile must use the same field order, GetBatchHeader reads only the start
 * of that layout, and a static ActiveBatch and ActiveColumn are shared by the whole program.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Status;
using System.Media;
using System.IO;
using System.Text;
using System.Reflection;
using System.Resources;

namespace JalveNix
{
    public class ClassBatch
    {
        /// <summary>
        /// The numeric values are written to the batch file as an Int32, so they must keep these
        /// numbers for saved files to load back as the same type.
        /// </summary>
        public enum BatchTypes
        {
            Thickness = 0,
            Profile = 1,
            Climate = 2,
        }

        /// <summary>
        /// GetColumnStoreUnits maps each length unit to MM, both temperature units to Celsius and
        /// anything else to Value, so these members name display units and the store units are a
        /// subset of them.
        /// </summary>
        public enum BatchUnits
        {
            MM = 0,
            Microns = 1,
            Inches = 2,
            Mils = 3,
            Thou = 4,
            Celsius = 5,
            Fahrenheit = 6,
            Value = 7,
            // The last temperature unit: FormSettings lists the temperature units from Celsius to
            // Kelvin, and the conversions know Celsius and Fahrenheit.
            Kelvin = Fahrenheit,
        }

        /// <summary>
        /// Written to and read from the batch file as an Int32; GetCalibrationMethods gives the
        /// text that the export writes for each member.
        /// </summary>
        public enum CalibrationMethods
        {
            None = 0,
            Smooth = 1,
            TwoPoint = 2,
            Rough = 3,
            SS = 4,
            ZeroOffset = 5,
            ISO = 6,
            SSPC = 7,
            Swedish = 8,
            Ausie = 9,
        }

        /// <summary>
        /// Filled by GetBatchHeader from the first bytes of a batch file, so a batch's type and
        /// count can be read without loading its readings.
        /// </summary>
        public struct BatchHeaderStruct
        {
            /// <summary>
            /// Count of readings that were valid when the file was saved, or -1 when the file is
            /// missing or its signature does not match.
            /// </summary>
            public int ReadingCount;
            public BatchTypes BatchType;
        }

        /// <summary>
        /// Written right after the signature; LoadFromFile refuses files with a greater version and
        /// reads lower ones with the same layout.
        /// </summary>
        private const short embVersion = 3;

        public const string Extension = ".emb";
        /// <summary>
        /// Stored as an Int32 in the batch file; each member's value also indexes SecondsPerType.
        /// </summary>
        public enum IntervalTypes
        {
            itSeconds = 0,
            itMintues = 1,
            itHours = 2,
            itDays = 3,
        }

        /// <summary>
        /// Seconds in one unit of each IntervalTypes member, indexed by its integer value: an
        /// interval of 5 with itMintues is 5 * 60 = 300 seconds.
        /// </summary>
        public static readonly int[] SecondsPerType = new int[]{ 1, 60, 3600, 24 * 3600 };
        /// <summary>
        /// Stored as an Int32 in the batch file; GetMeasureTypesName gives the text written by the
        /// export.
        /// </summary>
        public enum MeasureTypes
        {
            Normal = 0,
            Average = 1,
            CountedAverage = 2,
        }
        /// <summary>
        /// One batch shared across the program; no code here replaces it, so it is reused through
        /// Clear and LoadFromFile.
        /// </summary>
        static ClassBatch activeBatch = new ClassBatch();
        /// <summary>
        /// Always holds MaxColumns entries created by the constructor; only the first ColumnCount
        /// matter for the batch type, but all of them are saved, loaded and cleared.
        /// </summary>
        List<ClassReadingColumn> readingColumn;
        /// <summary>
        /// Holds value readings and timestamp records together, in the order they were added or
        /// loaded.
        /// </summary>
        List<ClassReading> aList;
        /// <summary>
        /// Two side names; each stays null until Clear, LoadFromFile or SetSideName sets it, and
        /// SaveToFile and ExportToText call string methods on both.
        /// </summary>
        string[] sideName = new string[2];

        string probeType;
        string probeSerial;
        IntervalTypes intervalType;
        int interval;
        MeasureTypes measureType;
        CalibrationMethods calibrationMethod;
        int countedAverageCount;
        /// <summary>
        /// Environment.TickCount at the last change, used as a change stamp; the tick count can
        /// wrap, so compare stamps for equality rather than order.
        /// </summary>
        int lastModified;
        string fileName;
        BatchTypes batchType;
        /// <summary>
        /// One flag per column, set by UpdateWarnings when a reading breaks an applied limit and
        /// reset only by ClearWarnings.
        /// </summary>
        bool[] warnings;
        /// <summary>
        /// Column index shared program-wide; ActiveColumnUnits reads it against the active batch.
        /// </summary>
        static int activeColumn = 0;
        
        #region Static Functions



        /// <summary>
        /// Gives the Yes/No text that ExportToText writes for the limit-applied flags.
        /// </summary>
        public static string ToYesNo(bool b)
        {
            if (b)
                return "Yes";
            else
                return "No";
        }

        public static ClassBatch ActiveBatch
        {
            get
            {
                return activeBatch;
            }
        }
        public static int ActiveColumn
        {
            get
            {
                return activeColumn;
            }
            set
            {
                activeColumn = value;
            }
        }
        /// <summary>
        /// Looked up on each read, so the result follows the current Settings and the active
        /// batch's type.
        /// </summary>
        public static BatchUnits ActiveColumnUnits
        {
            get
            {
                return ActiveBatch.GetColumnUnits(activeColumn);
            }
        }
        /// <summary>
        /// Reads only the start of the layout SaveToFile writes. A missing file or a wrong
        /// signature byte returns a count of -1 with type Thickness.
        /// </summary>
        public static BatchHeaderStruct GetBatchHeader(string fileName)
        {
            BatchHeaderStruct batchHeader = new BatchHeaderStruct();
            batchHeader.ReadingCount = -1;
            batchHeader.BatchType = BatchTypes.Thickness;
            if (File.Exists(fileName))
            {
                // Opened with no sharing, so another open handle on the same file makes the
                // constructor throw IOException.
                using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None, 4))
                {
                    BinaryReader br = new BinaryReader(fs);
                    // Three fixed signature bytes, the same ones SaveToFile writes; the version
                    // that follows is skipped and not checked.
                    if (br.ReadByte() != 69)
                        return batchHeader;
                    if (br.ReadByte() != 77)
                        return batchHeader;
                    if (br.ReadByte() != 51)
                        return batchHeader;
                    // Skips the version and the total record count, so ReadingCount receives the
                    // second count, the valid readings at save time.
                    br.ReadInt16();
                    br.ReadInt32();
                    batchHeader.ReadingCount = br.ReadInt32();
                    batchHeader.BatchType = (BatchTypes)br.ReadInt32();
                    br.Close();
                }
            }
            return batchHeader;
        }
        /// <summary>
        /// Converts through a common unit: lengths go to millimetres, temperatures to Celsius, and
        /// Value passes through. Example: 2 mils is 2 * 0.0254 = 0.0508 mm, which in Microns is
        /// 50.8; 212 °F is (5/9) * 180 = 100 °C. A unit missing from the first switch leaves the
        /// intermediate at 0, and one missing from the second returns 0; mixing a length with a
        /// temperature is not checked.
        /// </summary>
        public static double ConvertTo(BatchUnits fromUnits, BatchUnits toUnits, Double value)
        {
            double intermediate = 0;
            switch (fromUnits)
            {
                case BatchUnits.MM:
                    intermediate = value;
                    break;
                case BatchUnits.Microns:
                    intermediate = value / 1000.0;
                    break;
                case BatchUnits.Mils:
                    intermediate = value * 0.0254;
                    break;
                case BatchUnits.Thou:
                    intermediate = value * 0.0254;
                    break;
                case BatchUnits.Inches:
                    intermediate = value * 25.4;
                    break;
                case BatchUnits.Celsius:
                    intermediate = value;
                    break;
                // Subtracts the 32 degree shift, so this form fits absolute temperatures;
                // temperature differences go through ConvertToNoOffset.
                case BatchUnits.Fahrenheit:
                    intermediate = (5.0 / 9.0) * (value - 32.0);
                    break;
                case BatchUnits.Value:
                    intermediate = value;
                    break;
            }

            switch (toUnits)
            {
                case BatchUnits.MM:
                    return intermediate;
                case BatchUnits.Microns:
                    return intermediate * 1000.0;
                case BatchUnits.Mils:
                    return intermediate / 0.0254;
                case BatchUnits.Thou:
                    return intermediate / 0.0254;
                case BatchUnits.Inches:
                    return intermediate / 25.4;
                case BatchUnits.Celsius:
                    return intermediate;
                case BatchUnits.Fahrenheit:
                    return (intermediate / (5.0 / 9.0)) + 32;
                case BatchUnits.Value:
                    return intermediate;
            }
            return 0.0;
        }
        /// <summary>
        /// Same as ConvertTo but without the 32 degree shift, for differences and spreads such as
        /// Delta T, standard deviation and resolution steps. Example: a difference of 9 °F gives
        /// (5/9) * 9 = 5 °C, and 10 °C to Fahrenheit gives 10 / (5/9) = 18 °F, where ConvertTo
        /// would give 50.
        /// </summary>
        public static double ConvertToNoOffset(BatchUnits fromUnits, BatchUnits toUnits, Double value)
        {
            double intermediate = 0;
            switch (fromUnits)
            {
                case BatchUnits.MM:
                    intermediate = value;
                    break;
                case BatchUnits.Microns:
                    intermediate = value / 1000.0;
                    break;
                case BatchUnits.Mils:
                    intermediate = value * 0.0254;
                    break;
                case BatchUnits.Thou:
                    intermediate = value * 0.0254;
                    break;
                case BatchUnits.Inches:
                    intermediate = value * 25.4;
                    break;
                case BatchUnits.Celsius:
                    intermediate = value;
                    break;
                case BatchUnits.Fahrenheit:
                    intermediate = (5.0 / 9.0) * value;
                    break;
                case BatchUnits.Value:
                    intermediate = value;
                    break;
            }

            switch (toUnits)
            {
                case BatchUnits.MM:
                    return intermediate;
                case BatchUnits.Microns:
                    return intermediate * 1000.0;
                case BatchUnits.Mils:
                    return intermediate / 0.0254;
                case BatchUnits.Thou:
                    return intermediate / 0.0254;
                case BatchUnits.Inches:
                    return intermediate / 25.4;
                case BatchUnits.Celsius:
                    return intermediate;
                case BatchUnits.Fahrenheit:
                    return intermediate / (5.0 / 9.0);
                case BatchUnits.Value:
                    return intermediate;
            }
            return 0.0;
        }
        
        /// <summary>
        /// Short unit label; a unit without a case gets an empty string.
        /// </summary>
        public static string GetBatchUnitsName(BatchUnits theUnits)
        {
            switch (theUnits)
            {
                case BatchUnits.MM:
                    return "mm";
                case BatchUnits.Microns:
                    return "um";
                case BatchUnits.Mils:
                    return "mils";
                case BatchUnits.Thou:
                    return "thou";
                case BatchUnits.Inches:
                    return "inch";
                case BatchUnits.Celsius:
                    return "ºC";
                case BatchUnits.Fahrenheit:
                    return "ºF";
                case BatchUnits.Value:
                    return "%";
            }
            return "";
        }
        public static string GetMeasureTypesName(MeasureTypes theMeasureTypes)
        {
            switch (theMeasureTypes)
            {
                case MeasureTypes.Normal:
                    return "Normal";
                case MeasureTypes.Average:
                    return "Average";
                case MeasureTypes.CountedAverage:
                    return "Counted Average";
            }
            return "";
        }
        public static string GetCalibrationMethods(CalibrationMethods theCalibrationMethods)
        {
            switch (theCalibrationMethods)
            {
                case CalibrationMethods.None:
                    return "None";
                case CalibrationMethods.Smooth:
                    return "Smooth";
                case CalibrationMethods.TwoPoint:
                    return "TwoPoint";
                case CalibrationMethods.Rough:
                    return "Rough";
                case CalibrationMethods.SS :
                    return "SS";
                case CalibrationMethods.ZeroOffset:
                    return "ZeroOffset";
                case CalibrationMethods.ISO:
                    return "ISO";
                case CalibrationMethods.SSPC:
                    return "SSPC";
                case CalibrationMethods.Swedish:
                    return "Swedish";
                case CalibrationMethods.Ausie:
                    return "Ausie";
            }
            return "";
        }

        /// <summary>
        /// Numeric format whose decimals match GetBatchReadingResolution and whose last digit
        /// matches the step from GetColumnReadingResolution: millimetres show three decimals,
        /// inches four. Units without a case fall back to one decimal.
        /// </summary>
        public static string GetBatchReadingFormat(BatchUnits theUnits)
        {
            switch (theUnits)
            {
                case BatchUnits.MM:
                    return "0.000";
                case BatchUnits.Microns:
                    return "0.0";
                case BatchUnits.Mils:
                    return "0.00";
                case BatchUnits.Thou:
                    return "0.00";
                case BatchUnits.Inches:
                    return "0.0000";
                case BatchUnits.Celsius:
                    return "0.0";
                case BatchUnits.Fahrenheit:
                    return "0.0";
                case BatchUnits.Value:
                    return "0.0";
            }
            return "0.0";
        }
        /// <summary>
        /// Smallest display step for the column's current units; readings are rounded to it before
        /// comparison and for the exported range. Units without a case get 1.0.
        /// </summary>
        public double GetColumnReadingResolution(int col)
        {
            switch (GetColumnUnits(col))
            {
                case BatchUnits.MM:
                    return 0.001;
                case BatchUnits.Microns:
                    return 0.1;
                case BatchUnits.Mils:
                    return 0.01;
                case BatchUnits.Thou:
                    return 0.01;
                case BatchUnits.Inches:
                    return 0.0001;
                case BatchUnits.Celsius:
                    return 0.1;
                case BatchUnits.Fahrenheit:
                    return 0.1;
                case BatchUnits.Value:
                    return 0.1;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// The column's step in its stored units, with which the column statistics compare the
        /// stored readings to the limits: 0.1 um is 0.0001 mm.
        /// </summary>
        private double GetColumnStoreResolution(int col)
        {
            return ConvertToNoOffset(GetColumnUnits(col), GetColumnStoreUnits(col), GetColumnReadingResolution(col));
        }

        /// <summary>
        /// Decimal places for each unit, the same counts as the formats from GetBatchReadingFormat;
        /// units without a case get one.
        /// </summary>
        public static int GetBatchReadingResolution(BatchUnits theUnits)
        {
            switch (theUnits)
            {
                case BatchUnits.MM:
                    return 3;
                case BatchUnits.Microns:
                    return 1;
                case BatchUnits.Mils:
                    return 2;
                case BatchUnits.Thou:
                    return 2;
                case BatchUnits.Inches:
                    return 4;
                case BatchUnits.Celsius:
                    return 1;
                case BatchUnits.Fahrenheit:
                    return 1;
                case BatchUnits.Value:
                    return 1;
            }
            return 1;
        }


        #endregion Static Functions


        /// <summary>
        /// Class that containes the readings and the batch settings
        /// </summary>
        public ClassBatch()
        {
            aList = new List<ClassReading>();
            readingColumn = new List<ClassReadingColumn>();
            // Sized to MaxColumns rather than ColumnCount, so flag indexes stay valid whatever the
            // batch type becomes.
            warnings = new bool[ClassReading.MaxColumns];
            // The constructor starts with a one-second interval, while Clear sets five seconds.
            interval = 1;
            intervalType = IntervalTypes.itSeconds;
            // Creates every column up front so indexes 0 to MaxColumns - 1 exist for the batch's
            // lifetime; no code here adds or removes columns later.
            for (int i = 0; i < ClassReading.MaxColumns; i++)
                readingColumn.Add(new ClassReadingColumn());
        }
        /// <summary>
        /// The index must be below MaxColumns, or the array access throws.
        /// </summary>
        public void  SetWarnings(int index, bool value)
        {
            warnings[index] = value;
        }
        public bool  GetWarnings(int index)
        {
            return warnings[index];
        }
        /// <summary>
        /// Checks only the columns in use for the current type, so flags left in higher columns are
        /// ignored; an invalid batch type throws through ColumnCount.
        /// </summary>
        public bool AnyWarnings
        {
            get
            {
                for (int i = 0; i < ColumnCount; i++)
                    if (warnings[i])
                        return true;
                return false ;
            }
        }

        /// <summary>
        /// Only indexes 0 and 1 exist; SaveToFile keeps only the first two characters of each name.
        /// </summary>
        public void SetSideName(int i, string value)
        {
            sideName[i] = value;
        }
        public string GetSideName(int i)
        {
            return sideName[i];
        }
        /// <summary>
        /// Recomputes column 0's statistics on every read, so in a climate batch the count comes
        /// from the RH column.
        /// </summary>
        public int ValidReadingCount 
        {
            get
            {
                readingColumn[0].CalculateStats(this, GetColumnStoreResolution(0), 0);
                return readingColumn[0].ValidReadingCount;
            }
        }
        /// <summary>
        /// Gets or sets the average count of the batch.
        /// </summary>
        public int CountedAverageCount 
        {
            get
            {
                return countedAverageCount;
            }
            set
            {
                countedAverageCount = value;
            }
        }
        /// <summary>
        /// Gets or sets the probe type.
        /// </summary>
        public string ProbeType 
        {
            get
            {
                return probeType;
            }
            set
            {
                probeType = value;
            }
        }
        public string ProbeSerial 
        {
            get
            {
                return probeSerial;
            }
            set
            {
                probeSerial = value;
            }
        }


        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>

        public MeasureTypes MeasureType 
        {
            get
            {
                return measureType;
            }
            set
            {
                measureType = value;
            }
        }
        /// <summary>
        /// Gets or sets the intervaltype (seconds, minutes, hours or days).
        /// </summary>
        public IntervalTypes IntervalType 
        {
            get
            {
                return intervalType;
            }
            set
            {
                intervalType = value;
            }
        }
        /// <summary>
        /// Gets or sets the interval.
        /// see <seealso cref="IntervalType"/>
        /// </summary>
        public int Interval 
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
            }
        }
        /// <summary>
        /// Gets or sets Batch Type.
        /// </summary>
        public BatchTypes BatchType
        {
            get
            {
                return batchType;
            }
            set
            {
                batchType = value;
            }
        }
        /// <summary>
        /// Gets the number of used readingcolumns.
        /// </summary>
        public int ColumnCount
        {
            // Thickness and Profile batches use one column, Climate uses seven, matching the seven
            // names, units and bitmaps of the climate helpers. Any other type throws, and
            // AnyWarnings and ExportToText pass that exception on.
            get
            {
                switch (batchType)
                {
                    case BatchTypes.Climate:
                        return 7;
                    case BatchTypes.Thickness:
                    case BatchTypes.Profile:
                        return 1;
                    default:
                        throw new Exception("Invalid Batch Type");
                }
            }
        }
        /// <summary>
        /// Gets or sets the calibration method.
        /// </summary>
        public CalibrationMethods CalibrationMethod 
        {
            get
            {
                return calibrationMethod;
            }
            set
            {
                calibrationMethod = value;
            }
        }
        /// <summary>
        /// Gets the list of readings.
        /// </summary>
        public List<ClassReading> Readings 
        {
            // Returns the live list, so changes made through it skip the recalculation flags and
            // LastModified updates that Add and SetReadingStatus perform.
            get
            {
                return aList;
            }
        }

        /// <summary>
        /// Gets or sets filename of the batch
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Gets associated jpeg filename of the batch
        /// </summary>
        public string ImageFileName
        {
            get
            {
                // Same path with the extension replaced, so A12.emb gives A12.jpg; a null file
                // name gives null.
                return Path.ChangeExtension(fileName, ".jpg");
            }
        }

        /// <summary>
        /// Returns the ID for the batch
        /// </summary>
        public string BatchID
        {
            get
            {
                // File name without folder or extension, so A12.emb gives A12.
                return Path.GetFileNameWithoutExtension(fileName);
            }

        }
        /// <summary>
        /// Only sets flags; the work happens later in CalculateStats, when GetReadingColumn or
        /// ValidReadingCount is called.
        /// </summary>
        public void ColumnRecalculateStats()
        {
            for (int i = 0; i < ClassReading.MaxColumns; i++)
                readingColumn[i].NeedsRecalculate = true;
        }
        /// <summary>
        /// Convert batch value to displayed value
        /// </summary>
        public double FromBatchVal(int col, double value)
        {
            // Column 4 of a climate batch holds a temperature difference, so it is converted
            // without the 32 degree shift: a stored 5 °C shows as 9 °F, not 41 °F.
            if (BatchType == BatchTypes.Climate && col == 4)
                return ConvertToNoOffset(GetColumnStoreUnits(col), GetColumnUnits(col), value);
            return ConvertTo(GetColumnStoreUnits(col), GetColumnUnits(col), value);
        }
        /// <summary>
        /// For spreads such as the standard deviation, which must not take the temperature shift.
        /// </summary>
        public double FromBatchValNoOffset(int col, double value)
        {
            return ConvertToNoOffset(GetColumnStoreUnits(col), GetColumnUnits(col), value);
        }

        public string FromBatchStr(int col, double value)
        {
            // Formats with the column's display decimals: a stored 1.23456 mm shown in microns is
            // 1234.56, written as 1234.6.
            return FromBatchVal(col, value).ToString(GetBatchReadingFormat(GetColumnUnits(col)));
        }
        public string FromBatchStrNoOffset(int col, double value)
        {
            return FromBatchValNoOffset(col, value).ToString(GetBatchReadingFormat(GetColumnUnits(col)));
        }

        /// <summary>
        /// Gets the display format for the specified column
        /// </summary>
        public string GetColumnReadingFormat(int col)
        {
            return GetBatchReadingFormat(GetColumnUnits(col));
        }
        /// <summary>
        /// Convert displayed value to batch value
        /// </summary>
        public double ToBatchVal(int col, double value)
        {
            // Display value to store units: 50.8 microns becomes 0.0508 mm.
            return ConvertTo(GetColumnUnits(col), GetColumnStoreUnits(col), value);
        }
        public double ToBatchResolution(int col, double value)
        {
            // Rounds a display value to the nearest display step: 1.23456 mm is 1234.56 steps,
            // rounded to 1235, giving 1.235. Math.Round sends exact halves to the even step.
            return Math.Round(value / GetColumnReadingResolution(col))*GetColumnReadingResolution(col);
        }
        public double ToBatchStr(int col, string value)
        {
            return ToBatchVal(col, Convert.ToDouble(value));
        }
        /// <summary>
        /// Lengths are stored in millimetres and temperatures in Celsius whatever the display
        /// setting, so changing Settings only changes how stored readings are shown; anything else,
        /// including the RH column, is stored as Value.
        /// </summary>
        public BatchUnits GetColumnStoreUnits(int i)
        {
            switch (GetColumnUnits(i))
            {
                case BatchUnits.Celsius:
                    return BatchUnits.Celsius;
                case BatchUnits.Fahrenheit:
                    return BatchUnits.Celsius;
                case BatchUnits.MM:
                    return BatchUnits.MM;
                case BatchUnits.Microns:
                    return BatchUnits.MM;
                case BatchUnits.Inches:
                    return BatchUnits.MM;
                case BatchUnits.Mils:
                    return BatchUnits.MM;
                case BatchUnits.Thou:
                    return BatchUnits.MM;
                default:
                    return BatchUnits.Value;
            }
        }
        /// <summary>
        /// Both values must be in display units. Each becomes a whole count of display steps before
        /// comparing, so readings that show the same digits are equal: in millimetres 1.2344 and
        /// 1.2341 both give 1234 and compare as 0, while 1.2346 gives 1235 and is greater.
        /// </summary>
        public int CompareBatchReadings(int col, double a, double b)
        {
            int aRound = (int)(Math.Round(a / GetColumnReadingResolution(col)));
            int bRound = (int)(Math.Round(b / GetColumnReadingResolution(col)));
            if (aRound < bRound)
                return -1;
            else if (aRound > bRound)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Gets units onf the denoted column.
        /// </summary>

        public BatchUnits GetColumnUnits(int i)
        {
            // Thickness and Profile use the thickness setting for any column index; any other type
            // falls back to Value.
            switch (batchType)
            {
                case BatchTypes.Climate:
                    return GetClimateColumnUnits(i);
                case BatchTypes.Thickness:
                case BatchTypes.Profile:
                    return Settings.CurrentThicknessUnits;
                default:
                    return BatchUnits.Value;
            }
        }
        /// <summary>
        /// Column 0 (RH) is a Value shown with a percent label, and columns 1 to 6 use the current
        /// temperature unit; any other index gets Value.
        /// </summary>
        private BatchUnits GetClimateColumnUnits(int i)
        {
            switch (i)
            {
                case 0:
                    return BatchUnits.Value;
                case 1:
                    return Settings.CurrentTemperatureUnits;
                case 2:
                    return Settings.CurrentTemperatureUnits;
                case 3:
                    return Settings.CurrentTemperatureUnits;
                case 4:
                    return Settings.CurrentTemperatureUnits;
                case 5:
                    return Settings.CurrentTemperatureUnits;
                case 6:
                    return Settings.CurrentTemperatureUnits;
                default:
                    return BatchUnits.Value;
            }
        }
        
        /// <summary>
        /// Gets the name of the batch readings column.
        /// </summary>
        /// <param name="i">The index of the batch readings column.</param>
        /// <returns>Name of the batch readings column., e.g. "RH"</returns>
        public string GetColumnName(int i)
        {
            switch (batchType)
            {
                case BatchTypes.Thickness:
                    return "Thickness";
                case BatchTypes.Profile:
                    return "Profile";
                case BatchTypes.Climate:
                    return GetClimateColumnName(i);
                default:
                    return "";
            }
        }
        /// <summary>
        /// Labels for the seven climate columns, in the same order as GetClimateColumnUnits and
        /// GetClimateColumnBitmap; column 4 is the one that FromBatchVal converts without the
        /// temperature shift.
        /// </summary>
        private string GetClimateColumnName(int i)
        {
            switch (i)
            {
                case 0:
                    return "RH";
                case 1:
                    return "Ta";
                case 2:
                    return "Ts";
                case 3:
                    return "Td";
                case 4:
                    return "Delta T";
                case 5:
                    return "Tdb";
                case 6:
                    return "Twb";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Builds a new Bitmap from an embedded resource on each call, so the caller owns it and
        /// disposes it; for Thickness and Profile the index is ignored, and an unknown type gives
        /// null.
        /// </summary>
        public Bitmap GetColumnBitmap(int i){
            switch (batchType)
            {
                case BatchTypes.Thickness:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.th.bmp"));
                    case BatchTypes.Profile:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.pr.bmp"));
                case BatchTypes.Climate:
                    return GetClimateColumnBitmap(i);
                default:
                    return null;
            }
        }
        /// <summary>
        /// One embedded bitmap per climate column, in the same order as the names; indexes outside
        /// 0 to 6 return null.
        /// </summary>
        public Bitmap GetClimateColumnBitmap(int i)
        {
            switch (i)
            {
                case 0:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.rh.bmp"));
                case 1:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.ta.bmp"));
                case 2:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.ts.bmp"));
                case 3:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.td.bmp"));
                case 4:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.tdelta.bmp"));
                case 5:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.tdb.bmp"));
                case 6:
                    return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalveNix.icons.twb.bmp"));
                default:
                    return null;
            }
        }
        /// <summary>
        /// Clears the batch.
        /// </summary>
        public void Clear()
        {
            // Clears every column, not just those in use for the current type.
            for (int i = 0; i < ClassReading.MaxColumns; i++)
                readingColumn[i].Clear();
            calibrationMethod = CalibrationMethods.None;
            measureType = MeasureTypes.Normal;
            // Batch type, file name, counted average count and warnings keep their values; only
            // the settings set here change.
            interval = 5;
            intervalType = IntervalTypes.itSeconds;
            // Gives both side names two-character defaults, so SaveToFile and ExportToText find
            // strings rather than null after a Clear.
            sideName[0] = "M ";
            sideName[1] = "  ";
            probeSerial = "";
            probeType = "";
            aList.Clear();
            // The new stamp shows that the batch changed even though nothing was added.
            this.lastModified = Environment.TickCount;
        }
        public int LastModified
        {
            get
            {
                return lastModified;
            }
            set
            {
                lastModified = value;
            }
        }
        /// <summary>
        /// Sets validity of the denoted reading and marks the column statistics for recalculation.
        /// </summary>
        public void SetReadingStatus(int index, bool cancelled)
        {
            // Throws for an index outside the list; the index counts timestamp records too, since
            // they share the same list.
            ClassReading aReading = aList[index];
            aReading.Cancelled = cancelled;

            // All columns are flagged, because the one reading holds a value for each column.
            ColumnRecalculateStats();
            lastModified = Environment.TickCount;
        }
        /// <summary>
        /// Writes the whole batch, replacing any existing file, in the layout LoadFromFile reads:
        /// three signature bytes and an Int16 version, Int32 record count, valid count, type,
        /// interval type and interval, then 26 bytes per column (two doubles, two one-byte bools,
        /// one double), fixed-width ASCII text, and one record per reading.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Create))
            {
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write((byte)69);
                bw.Write((byte)77);
                bw.Write((byte)51);
                bw.Write(embVersion);

                // The record count includes timestamp records; the valid count comes from column
                // 0's statistics, recomputed here.
                bw.Write(aList.Count);
                bw.Write(ValidReadingCount);
                bw.Write((int)batchType);
                bw.Write((int)intervalType);
                bw.Write(interval);
                for (int i = 0; i < ClassReading.MaxColumns; i++)
                {
                    bw.Write(readingColumn[i].LowLimit);
                    bw.Write(readingColumn[i].HighLimit);
                    bw.Write(readingColumn[i].LowLimitApplied);
                    bw.Write(readingColumn[i].HighLimitApplied);
                    bw.Write(readingColumn[i].Offset);
                }
                // Each text field is padded with spaces and cut to a fixed width, so every field
                // has a fixed offset; Encoding.ASCII writes '?' for characters outside ASCII. A
                // side name of "M" is stored as "M ".
                bw.Write(Encoding.ASCII.GetBytes(sideName[0].PadRight(2, ' ').Substring(0, 2)), 0, 2);
                bw.Write(Encoding.ASCII.GetBytes(sideName[1].PadRight(2, ' ').Substring(0, 2)), 0, 2);
                bw.Write((int)calibrationMethod);
                bw.Write((int)measureType);
                // Null probe fields throw here; Clear and LoadFromFile set both to strings.
                bw.Write(Encoding.ASCII.GetBytes(probeSerial.PadRight(16, ' ').Substring(0, 16)), 0, 16);
                bw.Write(Encoding.ASCII.GetBytes(probeType.PadRight(8, ' ').Substring(0, 8)), 0, 8);
                bw.Write(countedAverageCount);

                foreach (ClassReading aReading in aList)
                {
                    // Written as a uint and read back as an Int32; both are 4 bytes. A value of 0
                    // must mean Value, because LoadFromFile treats 0 as a reading record and
                    // anything else as a timestamp record.
                    bw.Write((uint)aReading.ReadingType);
                    if (aReading.ReadingType == ClassReading.ReadingTypes.Value)
                    {
                        // A value record takes 4 + 8 + 8 * MaxColumns + 1 + 2 bytes, and Side must
                        // hold at least two bytes.
                        bw.Write(aReading.Timestamp.Ticks);
                        for (int i = 0; i < ClassReading.MaxColumns; i++)
                            bw.Write(aReading.Value[i]);
                        bw.Write(aReading.Cancelled);
                        bw.Write(aReading.Side, 0, 2);
                    }
                    else
                    {
                        // A timestamp record always takes 4 + 8 + 20 = 32 bytes, with the info
                        // text cut or padded to 20 characters.
                        bw.Write(aReading.Timestamp.Ticks);
                        bw.Write(Encoding.ASCII.GetBytes(aReading.TimestampInfo.PadRight(20, ' ').Substring(0, 20)), 0, 20);
                    }
                }
                bw.Close();
            }
        }

        /// <summary>
        /// Writes a plain-text report with one section per column in use; each section repeats the
        /// batch and probe details, lists the statistics and all records, and ends with a line
        /// holding a single dot.
        /// </summary>
        public void ExportToText(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine("VelvoroMaster Mobile Batch 3");
                switch (batchType)
                {
                    case BatchTypes.Climate:
                        sw.WriteLine("BatchType: Climate");
                        break;
                    case BatchTypes.Profile:
                        sw.WriteLine("BatchType: Profile");
                        break;
                    case BatchTypes.Thickness:
                        sw.WriteLine("BatchType: Thickness");
                        break;
                }
                for (int i = 0; i < ColumnCount; i++)
                {
                    // GetReadingColumn recalculates this column's statistics before they are
                    // written.
                    ClassReadingColumn aReadingColumn = GetReadingColumn(i);
                    sw.WriteLine("Column Name: " + GetColumnName(i));
                    // This count comes from column 0 in every section, including the climate
                    // temperature columns.
                    sw.WriteLine("Readings #: " + ValidReadingCount.ToString());
                    // Writes the enum name rather than the unit label from GetBatchUnitsName.
                    sw.WriteLine("Units: " + GetColumnUnits(i));
                    sw.WriteLine("High Limit: " + FromBatchStr(i, aReadingColumn.HighLimit));
                    sw.WriteLine("High Limit Applied: " + ToYesNo(aReadingColumn.HighLimitApplied));
                    sw.WriteLine("Low Limit: " + FromBatchStr(i, aReadingColumn.LowLimit));
                    sw.WriteLine("Low Limit Applied: " + ToYesNo(aReadingColumn.LowLimitApplied));
                    sw.WriteLine("Probe Type: " + probeType);
                    // Side names loaded from a file may keep padding spaces or NUL bytes, so both
                    // are trimmed, and the second name is shown only when something remains.
                    if (sideName[1].Trim().Trim(new char[] { '\0' }).Length > 0)
                        sw.WriteLine("Probe Sub Types: " + sideName[0].Trim().Trim(new char[] { '\0' }) + " & " + sideName[1].Trim().Trim(new char[] { '\0' }));
                    else
                        sw.WriteLine("Probe Sub Types: " + sideName[0].Trim().Trim(new char[] { '\0' }));
                    sw.WriteLine("Probe Serial: " + probeSerial);
                    sw.WriteLine("Measure Type: " + GetMeasureTypesName(measureType));
                    sw.WriteLine("Counted Average Count: " + countedAverageCount.ToString());
                    sw.WriteLine("Calibration Method: " + GetCalibrationMethods(calibrationMethod));
                    sw.WriteLine("Offset: " + FromBatchStr(i, aReadingColumn.Offset));
                    // Statistics are written only when column 0 has valid readings; otherwise each
                    // label is still written with an empty value, so every section has the same
                    // lines.
                    if (ValidReadingCount > 0)
                    {
                        sw.WriteLine("Mean: " + FromBatchStr(i, aReadingColumn.StatMean));
                        // The standard deviation is a spread, so it is converted without the
                        // temperature shift.
                        sw.WriteLine("SDev: " + FromBatchStrNoOffset(i, aReadingColumn.StatSdev));
                        // Coef is written as computed, with no unit conversion.
                        sw.WriteLine("Coef: " + aReadingColumn.StatCoef.ToString("0.0"));
                        sw.WriteLine("Max: " + FromBatchStr(i, aReadingColumn.StatMax));
                        sw.WriteLine("Min: " + FromBatchStr(i, aReadingColumn.StatMin));
                        // Max and min are each converted without the shift and rounded to the
                        // display step before subtracting, so the range equals the difference of
                        // the shown digits: 1.2346 and 1.2341 mm give 1.235 - 1.234 = 0.001, not
                        // 0.0005.
                        sw.WriteLine("Range: " + (ToBatchResolution(i, FromBatchValNoOffset(i, aReadingColumn.StatMax)) - ToBatchResolution(i, FromBatchValNoOffset(i, aReadingColumn.StatMin))).ToString(GetColumnReadingFormat(i)));
                    }
                    else
                    {
                        sw.WriteLine("Mean: ");
                        sw.WriteLine("SDev: ");
                        sw.WriteLine("Coef: ");
                        sw.WriteLine("Max: ");
                        sw.WriteLine("Min: ");
                        sw.WriteLine("Range: ");
                    }
                    if (aReadingColumn.HighLimitApplied)
                        sw.WriteLine("Readings above Limit: " + aReadingColumn.ReadingsAboveLimit.ToString());
                    else
                        sw.WriteLine("Readings above Limit: N/A");
                    if (aReadingColumn.LowLimitApplied)
                        sw.WriteLine("Readings below Limit: " + aReadingColumn.ReadingsBelowLimit.ToString());
                    else
                        sw.WriteLine("Readings below Limit: N/A");

                    sw.WriteLine("Cancelled readings indicated with a * symbol");
                    sw.WriteLine();
                    string valString;
                    foreach (ClassReading aReading in aList)
                    {
                        // Only value and timestamp records are written; a record of any other type
                        // is skipped.
                        if (aReading.ReadingType == ClassReading.ReadingTypes.Value)
                        {
                            valString = FromBatchStr(i, aReading.Value[i]);
                            // Thickness and Profile lines carry a one-based number, the side and
                            // the value; a cancelled reading has no number and ends with a *.
                            if (batchType == BatchTypes.Thickness || batchType == BatchTypes.Profile)
                            {
                                if (!aReading.Cancelled)
                                {
                                    
                                    sw.WriteLine((aReading.Index + 1).ToString().PadLeft(20, ' ') + (Encoding.ASCII.GetString(aReading.Side, 0, aReading.Side.Length)).Trim(new char[] { '\0' }).PadLeft(3, ' ') + valString.PadLeft(10, ' '));
                                }
                                else
                                {
                                    sw.WriteLine("".PadLeft(20, ' ') + (Encoding.ASCII.GetString(aReading.Side, 0, aReading.Side.Length)).Trim(new char[] { '\0' }).PadLeft(3, ' ') + valString.PadLeft(10, ' ') + '*');
                                }
                            }
                            else
                            {
                                // Climate lines start with the reading's date and time in
                                // year/month/day hour:minute:second form instead of a number.
                                if (!aReading.Cancelled)
                                {
                                    sw.WriteLine( aReading.Timestamp.Year.ToString("0000") + '/' + aReading.Timestamp.Month.ToString("00") + '/' + aReading.Timestamp.Day.ToString("00") + ' ' + aReading.Timestamp.Hour.ToString("00") + ':' + aReading.Timestamp.Minute.ToString("00") + ':' + aReading.Timestamp.Second.ToString("00") + ' ' + valString.PadLeft(10, ' '));
                                }
                                else
                                {
                                    sw.WriteLine(aReading.Timestamp.Year.ToString("0000") + '/' + aReading.Timestamp.Month.ToString("00") + '/' + aReading.Timestamp.Day.ToString("00") + ' ' + aReading.Timestamp.Hour.ToString("00") + ':' + aReading.Timestamp.Minute.ToString("00") + ':' + aReading.Timestamp.Second.ToString("00") + ' ' + valString.PadLeft(10, ' ') + '*');
                                }
                            }
                        }
                        else if (aReading.ReadingType == ClassReading.ReadingTypes.TimeStamp)
                        {
                            // Timestamp records start with '!' and end with their info text as
                            // stored, padding included.
                            sw.WriteLine('!' + aReading.Timestamp.Year.ToString("0000") + '/' + aReading.Timestamp.Month.ToString("00") + '/' + aReading.Timestamp.Day.ToString("00") + ' ' + aReading.Timestamp.Hour.ToString("00") + ':' + aReading.Timestamp.Minute.ToString("00") + ':' + aReading.Timestamp.Second.ToString("00") + ' ' + aReading.TimestampInfo);
                        }
                    }
                    sw.WriteLine(".");
                }
                sw.Close();
            }
        }
        /// <summary>
        /// Replaces the batch with the contents of a file written by SaveToFile. A missing file, a
        /// wrong signature or a newer version returns with the batch unchanged; a file cut short
        /// throws EndOfStreamException after some fields have already been replaced.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Open))
                {
                    BinaryReader br = new BinaryReader(fs);
                    if (br.ReadByte() != 69)
                        return;
                    if (br.ReadByte() != 77)
                        return;
                    int readingCount;
                    int version;
                    if (br.ReadByte() != 51)
                        return;
                    version = br.ReadInt16();
                    // Versions up to embVersion are read with the current layout.
                    if (version > embVersion)
                        return;
                    readingCount = br.ReadInt32();
                    // The saved valid count is read only to move past it; the statistics are
                    // recomputed instead.
                    int validCount = br.ReadInt32();
                    batchType = (BatchTypes)br.ReadInt32();
                    intervalType = (IntervalTypes)br.ReadInt32();
                    interval = br.ReadInt32();
                    for (int i = 0; i < ClassReading.MaxColumns; i++)
                    {
                        readingColumn[i].LowLimit = br.ReadDouble();
                        readingColumn[i].HighLimit = br.ReadDouble();
                        readingColumn[i].LowLimitApplied = br.ReadBoolean();
                        readingColumn[i].HighLimitApplied = br.ReadBoolean();
                        readingColumn[i].Offset = br.ReadDouble();
                    }
                    // Text fields keep their padding, so a saved "M " comes back with its space;
                    // ExportToText trims side names before writing them.
                    sideName[0] = Encoding.ASCII.GetString(br.ReadBytes(2), 0, 2);
                    sideName[1] = Encoding.ASCII.GetString(br.ReadBytes(2), 0, 2);
                    calibrationMethod = (CalibrationMethods)br.ReadInt32();
                    measureType = (MeasureTypes)br.ReadInt32();
                    probeSerial = Encoding.ASCII.GetString(br.ReadBytes(16), 0, 16);
                    probeType = Encoding.ASCII.GetString(br.ReadBytes(8), 0, 8);
                    countedAverageCount = br.ReadInt32();
                    aList.Clear();
                    for (int i = 0; i < readingCount; i++)
                    {
                        // Zero marks a value record; any other type number is read as a 32-byte
                        // timestamp record, matching what SaveToFile writes.
                        if (br.ReadInt32() == 0)
                        {
                            double[] tmpValue = new double[ClassReading.MaxColumns];
                            long tmpStamp = br.ReadInt64();
                            for (int v = 0; v < ClassReading.MaxColumns; v++)
                                tmpValue[v] = br.ReadDouble();
                            // Arguments are evaluated left to right, so the bool is read before
                            // the two side bytes, in the order they were written.
                            ClassReading tmp = new ClassReading(tmpValue, br.ReadBoolean(), br.ReadBytes(2));
                            tmp.Timestamp = new DateTime(tmpStamp);
                            aList.Add(tmp);
                        }
                        else
                        {
                            ClassReading tmp = new ClassReading(new DateTime(br.ReadInt64()),  Encoding.ASCII.GetString(br.ReadBytes(20), 0, 20));
                            aList.Add(tmp);
                        }
                    }
                    br.Close();
                    // LastModified and the recalculation flags change only after every record has
                    // been read.
                    this.lastModified = Environment.TickCount;
                    ColumnRecalculateStats();
                }
                // Reached only after a full load, so an early return keeps the old file name.
                this.fileName = fileName;
            }
        }
        /// <summary>
        /// Warnings are only ever set here, never cleared; use ClearWarnings to reset them. The
        /// stored reading and limits are compared in display units, as CompareBatchReadings
        /// expects.
        /// </summary>
        public void UpdateWarnings(ClassReading r)
        {
            for (int i = 0; i < this.ColumnCount; i++)
            {
                // GetReadingColumn also recalculates the column statistics on each pass.
                ClassReadingColumn rc = GetReadingColumn(i);
                // Both the reading and the limit go through FromBatchVal, so they are rounded in
                // the same display units: with a high limit of 1.000 mm, 1.0004 rounds to the
                // limit and sets nothing, while 1.0006 rounds to 1.001 and sets the warning.
                if (rc.HighLimitApplied)
                    if (CompareBatchReadings(i, FromBatchVal(i, r.Value[i]), FromBatchVal(i, rc.HighLimit)) > 0)
                        warnings[i] = true;

                if (rc.LowLimitApplied)
                    if (CompareBatchReadings(i, FromBatchVal(i, r.Value[i]), FromBatchVal(i, rc.LowLimit)) < 0)
                        warnings[i] = true;
            }

        }
        public void ClearWarnings()
        {
            // Clears all MaxColumns flags, including columns the current type does not use.
            for (int i = 0; i < ClassReading.MaxColumns; i++)
                warnings[i] = false;

        }
        /// <summary>
        /// Adds a new reading to the end of the batch.
        /// </summary>
        public void Add(double[] value, bool cancelled, byte [] side)
        {
            // The reading goes after any timestamp records already in the list, and the flags are
            // set so the next GetReadingColumn includes it.
            ClassReading aReading = new ClassReading(value, cancelled,side);
            aList.Add(aReading);
            this.lastModified = Environment.TickCount;
            ColumnRecalculateStats();
        }


        /// <summary>
        /// Gets the number of readings.
        /// </summary>
        public int Count 
        {
            get
            {
                // Counts timestamp records as well as value readings.
                return aList.Count;
            }
        }
        /// <summary>
        /// Gets the denoted reading.
        /// </summary>

        public ClassReading this[int i]
        {
            get
            {
                // Throws for an index outside 0 to Count - 1; timestamp records are included in
                // the indexing.
                return aList[i];
            }

        }

        public ClassReadingColumn GetReadingColumn(int i)
        {
            // Recalculates the statistics before returning, passing the column's step in store
            // units; any column below MaxColumns is accepted, even one unused by the batch type.
            readingColumn[i].CalculateStats(this, GetColumnStoreResolution(i), i);
            return readingColumn[i];
        } 

    }
}
