/*
 * Returns a new source that is cancelled whenever the given token is.
 */
using System.Threading;

namespace Architecture
{
    public static class LinkWithExtensions
    {
        public static CancellationTokenSource LinkWithEx(this CancellationToken token)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(token);
        }
    }
}
