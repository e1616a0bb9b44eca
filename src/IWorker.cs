namespace Lannera.Afx.Services
{
    /// <summary>
    /// A worker that reports what it did through TraceInfo.
    /// </summary>
    public interface IWorker
    {
        string TraceInfo { get; set; }
    }
}
