namespace WelneZa
{
    /// <summary>
    /// GUI string ids of the data file that the code names.
    /// </summary>
    public enum DbSection
    {
        DB_GUI_TeachInSpeedField = 50120,
        DB_GUI_PositionStatusMsg1Field = 50121
    }

    /// <summary>
    /// Error string ids of the data file.
    /// </summary>
    public enum vixError
    {
        ERR_ValueOutOfRange = 20,
        ERR_MovementInvalid = 21,
        ERR_Teach = 30,
        ERR_NoDrive = 31,
        ERR_Download = 32
    }

    /// <summary>
    /// Commands for ONLINE_SetCmd.
    /// </summary>
    public enum vixCommand
    {
        stop = 0,
        go_minus = 1,
        go_plus = 2,
        go_homing = 3,
        reset = 4
    }

    public enum PanelID
    {
        ucActuator = 4
    }
}
