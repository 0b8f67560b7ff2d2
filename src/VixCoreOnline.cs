using System.Collections.Generic;

namespace WelneZa
{
    public partial class VixCore
    {
        public string ONLINE_Port;
        public string ONLINE_PT = string.Empty;
        public int ONLINE_HomingState;
        public bool ONLINE_TeachInError;

        public void ONLINE_SetCmd(int cmd) { }
        public bool ONLINE_UserWantsToLeaveOnlineWindow() { return true; }
        public bool ONLINE_TeachIn(out double positionMM) { positionMM = 0; return false; }
        public bool ONLINE_SendProgram(IList<string> lines) { return false; }
    }
}
