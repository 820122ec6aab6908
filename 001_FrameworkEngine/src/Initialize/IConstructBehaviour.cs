namespace FrameworkEngine.Initialize
{
    /// <summary>
    /// Construct is called once when the scene starts, before the entry's OnEntryStart.
    /// </summary>
    public interface IConstructBehaviour
    {
        void Construct();
    }
}
