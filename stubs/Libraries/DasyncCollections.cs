// Stands in for the Dasync.Collections package (not served): the ParallelForEachAsync extension
// that the chat client's history sync calls, handing on to .NET's Parallel.ForEachAsync.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dasync.Collections
{
    public static class ParallelForEachExtensions
    {
        /// <summary>Runs the action for each item, several at a time, and completes when all have.</summary>
        public static Task ParallelForEachAsync<T>(this IEnumerable<T> collection, Func<T, Task> asyncItemAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Parallel.ForEachAsync(collection, cancellationToken, async (item, token) => await asyncItemAction(item).ConfigureAwait(false));
        }
    }
}
