namespace FrameworkEngine.Locate
{
    /// <summary>
    /// Marks a behaviour that locates its parts through a LocateContainer.
    /// </summary>
    public interface ILocateBehaviour
    {
    }
}
