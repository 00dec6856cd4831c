namespace EVTEREL
{
    /// <summary>
    /// Type of cCore.gsTAlive. Nothing in the program creates or reads that field, so the class
    /// holds no members.
    /// </summary>
    public class gsTestAlive
    {
    }
}
