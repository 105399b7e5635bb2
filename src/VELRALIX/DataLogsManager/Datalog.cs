/*
 * One datalog's text fields, filled in by DataLogController from the data file.
 */
namespace VELRALIX
{
    [System.Serializable]
    public class Datalog
    {
        public string ID;
        public string Title;
        public string Body;
        public string Username;
    }
}
