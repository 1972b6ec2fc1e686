/*
 * Runs an async body over every item of a sequence with bounded concurrency. The source is split
 * into dop dynamic partitions, each drained in order by one Task.Run worker, and the returned task
 * completes when every worker has finished.
 */
using System.Collections.Concurrent;

namespace Quadavel.Common;

public static class EnumerableExtensions
{
    public static Task ForEachAsync<T>(
        this IEnumerable<T> source,
        Func<T, Task> body,
        int dop = 0
    )
    {
        // Zero means one worker per logical processor; any other value is passed to GetPartitions
        // unchanged.
        if (dop == 0)
        {
            dop = Environment.ProcessorCount;
        }

        return Task.WhenAll(
            Partitioner
                .Create(source)
                .GetPartitions(dop)
                .Select(partition => Task.Run(async () =>
                {
                    using (partition)
                    {
                        while (partition.MoveNext())
                        {
                            await body(partition.Current);
                        }
                    }
                }))
        );
    }
}
