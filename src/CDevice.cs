namespace WelneZa
{
    /// <summary>
    /// The drive controller: its type from the controller table and the status the online poll reads.
    /// </summary>
    public class CDevice
    {
        private CDatabase db;

        public int ID;
        public string Name = string.Empty;
        public bool IsServo;

        public bool ONLINE_StatusIsOK;
        public bool ONLINE_StatusIsRunningProgram;
        public bool ONLINE_StatusIsHoming;

        public CDevice(CDatabase database)
        {
            db = database;
        }

        /// <summary>
        /// Loads the controller's row (name, servo or stepper); an unknown id changes nothing.
        /// </summary>
        public bool DB_RdVixDatafromTable(int id)
        {
            string[] f = db.DB_GetRow("CONTROLLER", id);
            if (f == null)
                return false;

            ID = id;
            Name = f[1];
            IsServo = f.Length > 3 && f[3] == "servo";
            return true;
        }
    }
}
