/*
 * Checks single jobs and picks a subset from a job list.
 */
using System.Collections.Generic;

namespace Render.Scenes.Jobs
{
    public interface IJobSelector
    {
        bool CheckJob(IJob job);

        IList<IJob> Select(IList<IJob> jobs);
    }
}
