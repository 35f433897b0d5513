using System.Threading;

namespace Architecture
{
    public static class TaskEx
    {
        /// <summary>
        /// Disposes the old source and puts a new one in its place.
        /// </summary>
        public static CancellationTokenSource RefreshAndLinkWith(ref CancellationTokenSource cts)
        {
            cts?.Dispose();
            cts = new CancellationTokenSource();
            return cts;
        }
    }
}
