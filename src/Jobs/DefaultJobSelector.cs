/*
 * Filters a job list down to the non-null, active jobs and keeps their order. Subclasses can
 * override CheckJob to change the test while Select keeps the loop.
 */
using System.Collections.Generic;

namespace Render.Scenes.Jobs
{
    public class DefaultJobSelector : IJobSelector
    {
        public virtual bool CheckJob(IJob job)
        {
            return job != null && job.IsActive;
        }

        public virtual IList<IJob> Select(IList<IJob> jobs)
        {
            // Capacity is set to the input count, the most that can pass the check.
            List<IJob> selectedJobs = new List<IJob>(jobs.Count);
            for (int i = 0; i < jobs.Count; i++)
            {
                if (CheckJob(jobs[i]))
                {
                    selectedJobs.Add(jobs[i]);
                }
            }

            return selectedJobs;
        }
    }
}
