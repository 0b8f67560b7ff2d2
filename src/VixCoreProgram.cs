namespace WelneZa
{
    public partial class VixCore
    {
        public void COM_DownloadProgram(bool showresult) { }
        public bool APP_ImportProgram(string path) { return false; }
    }
}
