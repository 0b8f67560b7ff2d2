/*
 * Holds one movement step whose position, velocity, acceleration and deceleration are stored in
 * thousandths of a millimetre unit, exposing whole-unit views, a positivity check, limit checks
 * against master values and a sequence trigger line.
 */
using System;

namespace WelneZa
{
    public class CMovement
    {
        public int id;
        public int Mode;
        public int Position;
        public int Velocity;
        public int Acceleration;
        public int Decceleration;
        public int SequenzMode;
        public int time;
        public string TriggerMask;
        public string Rem;

        public CMovement()
        {
            // Starts every new instance from zero values and empty strings.
            ResetSettings();
        }

        public void ResetSettings()
        {
            id = 0;
            Mode = 0;
            Position = 0;
            Velocity = 0;
            Acceleration = 0;
            Decceleration = 0;
            SequenzMode = 0;
            time = 0;
            TriggerMask = "";
            Rem = "";
        }

        public int PositionMM
        {
            // Integer division truncates, so 1999 reads as 1.
            get { return Position / 1000; }
            set { Position = value * 1000; }
        }

        public int PositionUM
        {
            get { return Position; }
            set { Position = value; }
        }

        public int VelocityMM
        {
            get { return Velocity / 1000; }
            set { Velocity = value * 1000; }
        }

        public int AccelerationMM
        {
            get { return Acceleration / 1000; }
            set { Acceleration = value * 1000; }
        }

        public int DeccelerationMM
        {
            get { return Decceleration / 1000; }
            set { Decceleration = value * 1000; }
        }

        public bool HasValidValues
        {
            get
            {
                return ((Velocity > 0) && (Acceleration > 0) && (Decceleration > 0));
            }
        }

        /// <summary>
        /// With SequenzMode 1 the fixed input trigger is returned whatever time holds; otherwise
        /// time in milliseconds becomes a delay, e.g. 1500 gives "T1.50; Delay [s]".
        /// </summary>
        public string SEQ_GetTriggerStr()
        {
            if (SequenzMode == 1)
                return "TR(IN,=,XXX1X); Trigger IN4";

            // delay
            if (time < 50)
                return "; No valid delay time ! 50 .. 10000";
            // Clamping writes back into time, so the stored value changes too.
            if (time > 10000)
                time = 10000;
            double t = ((double)time / 1000);
            // Replacing a comma keeps a dot separator under cultures that format decimals with
            // commas.
            string ret = "T" + t.ToString("F2").Replace(",", ".") + "; Delay [s]";
            return ret;
        }

        public string PositionMMstr()
        {
            return ((double)Position / 1000).ToString("F1") + " mm";
        }

        /// <summary>
        /// True means the velocity exceeds the master limit; 999 truncates to 0 and returns false.
        /// </summary>
        public bool CheckVelocity(int mastervelocity)
        {

            if (VelocityMM <= 0)
                return false;

            return (VelocityMM > mastervelocity);
        }

        public bool CheckAcceleration(int masteracceleration)
        {

            // A non-positive acceleration returns false without looking at deceleration.
            if (AccelerationMM <= 0)
                return false;

            return ((AccelerationMM > masteracceleration) || (DeccelerationMM > masteracceleration));
        }
    }
}
