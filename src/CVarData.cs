/*
 * Keeps a variable's current, previous, default and bound values as text and parses them to
 * numbers on demand, with any text that fails to parse read as 0. ValidRangeOK stores a candidate
 * value and tests it against the parsed bounds, which apply only when min is below max.
 */
using System;

namespace WelneZa
{
    public class CVarData
    {
        /// <summary>
        /// ID label
        /// </summary>
        public int VarID;
        public int DataType;
        public string Hint1;
        public string Hint2;
        public string Hint3;
        public string OldValue;
        public string Value;
        /// <summary>
        /// text value for min
        /// </summary>
        public string MinValue;
        /// <summary>
        /// text value for max
        /// </summary>
        public string MaxValue;
        public string DefaultValue;

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text, and for decimals: "3.5"
        /// gives 0, so iMinValue can differ from dMinValue.
        /// </summary>
        public int CVT_StringToInt(string s)
        {
            int iOut = 0;
            try
            {
                iOut = int.Parse(s);
            }
            catch { }
            return (iOut);
        }

        /// <summary>
        /// Same fallback to 0 as the integer version; parsing follows the current culture's number
        /// format.
        /// </summary>
        public double CVT_StringToDouble(string s)
        {
            try
            {
                return (double.Parse(s));
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Convert Text string into a integer
        /// </summary>
        public int iMinValue { get { return (CVT_StringToInt(MinValue)); } }
        /// <summary>
        /// Convert Text string into a integer
        /// </summary>
        public int iMaxValue { get { return (CVT_StringToInt(MaxValue)); } }

        public double dMinValue { get { return (CVT_StringToDouble(MinValue)); } }
        public double dMaxValue { get { return (CVT_StringToDouble(MaxValue)); } }

        public bool HasValidRange
        {
            get
            {
                // Equal bounds, including the "0" and "0" set by the constructor, switch range
                // checking off.
                return (dMinValue < dMaxValue);
            }
        }

        public int iValue
        {
            get
            {
                return (CVT_StringToInt(Value));
            }
        }

        public bool DataTypeIsBool
        {
            get
            {
                return (DataType == 10);
            }
        }

        public bool ValidRangeOK(string value)
        {
            // Stored before any test, so Value keeps the text even when false is returned.
            Value = value;
            if (!HasValidRange)
                return true;

            // Text that does not parse is out of range, even where 0 lies inside it.
            double dT;
            if (!double.TryParse(value, out dT))
                return false;

            // Both bounds are inclusive: with min "1" and max "10", 1 and 10 pass while 10.5
            // fails.
            if (dMinValue > dT)
                return false;

            if (dMaxValue < dT)
                return false;

            return true;
        }
        
        public CVarData(int id)
        {
            VarID = id;
            Hint1 = string.Empty;
            Hint2 = string.Empty;
            Hint3 = string.Empty;
            Value = string.Empty;
            OldValue = string.Empty;
            MinValue = "0";
            MaxValue = "0";
            DataType = 0;
        }
    }
}
