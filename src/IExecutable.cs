namespace Lannera.Afx.Services
{
    /// <summary>
    /// A job that the service runs on each interval.
    /// </summary>
    public interface IExecutable
    {
        void Run();
    }
}
