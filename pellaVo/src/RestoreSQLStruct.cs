namespace pellaVo
{
    /// <summary>
    /// Plain data holder with two public fields and no behavior of its own; both fields start as
    /// null.
    /// </summary>
    public class RestoreSQLStruct
    {
        public string database;
        public string filename;
    }
}
