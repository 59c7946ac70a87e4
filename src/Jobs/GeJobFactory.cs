/*
 * Builds jobs from JSON by turning the type field into a class name, instantiating that class by
 * reflection and then running it against a scene. Each job is configured through SetConfig before
 * it runs, and only active jobs execute. A job JSON with no type becomes a GeDefaultJob. The batch
 * runners execute each active job they can build in array order, awaiting each one in the async
 * form, and then pass the whole array and the scope to the scene's RunSceneJobs.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Render.Scenes.Jobs.DefaultJob;
using UnityEngine;

namespace Render.Scenes.Jobs
{
    public static class GeJobFactory
    {
        /// <summary>
        /// {0} is used twice: type "sys" yields Render.Scenes.Jobs.SysJob.GeSysJob, so each job
        /// class must sit in its own namespace that follows this pattern.
        /// </summary>
        private static readonly string _qualifiedFormat = "Render.Scenes.Jobs.{0}Job.Ge{0}Job";

        public static void RunJob(GeScene scene, JObject jobJson)
        {
            IJob job = GeJobFactory.NewJob(jobJson);
            if (job != null)
            {
                if (job.IsActive)
                {
                    job.Execute(scene);
                }
                // An inactive job is skipped silently, and this return keeps a built job out of
                // the failure logging below.
                return;
            }

            // Scene jobs
            if ("scene".Equals((string)jobJson["type"]))
            {
                // A scene-type job that cannot be built produces only a debug message, while any
                // other type that cannot be built is logged as an error.
                LogLog.Debug("Cannot create new SceneJob");
            }
            else
            {
                LogLog.Error("Cannot create new job named " + GeJobFactory.GetJobName(jobJson));
            }
        }

        public static async Task RunJobAsync(GeScene scene, JObject jobJson)
        {
            IJob job = NewJob(jobJson);
            if (job != null)
            {
                if (job.IsActive)
                {
                    // The job is awaited, so its async work finishes before this task completes.
                    await job.ExecuteAsync(scene);
                }
                return;
            }

            // Scene jobs
            if ("scene".Equals((string)jobJson["type"]))
            {
                LogLog.Debug("Cannot create new SceneJob");
            }
            else
            {
                LogLog.Error("Cannot create new job named " + GetJobName(jobJson));
            }
        }

        public static void RunJobs(GeScene scene, JArray jobJsonArray, string scope = "scene")
        {
            // An empty array returns before RunSceneJobs, so the scene gets no call at all.
            if (jobJsonArray.Count <= 0)
            {
                return;
            }

            foreach (JToken jobJson in jobJsonArray)
            {
                // A non-object element throws on this cast. A type that cannot be built gives null
                // and is skipped without logging.
                IJob job = NewJob((JObject)jobJson);
                if (job != null && job.IsActive)
                {
                    job.Execute(scene);
                }
            }

            // Runs only after every job above has returned from Execute.
            scene.RunSceneJobs(jobJsonArray, scope);
        }

        public static async Task RunJobsAsync(GeScene scene, JArray jobArray, string scope = "scene")
        {
            if (jobArray.Count <= 0)
            {
                return;
            }

            foreach (JToken jobJson in jobArray)
            {
                IJob job = NewJob((JObject)jobJson);
                if (job != null && job.IsActive)
                {
                    // Jobs run one at a time, and the next one starts only after the previous task
                    // completes.
                    await job.ExecuteAsync(scene);
                }
            }

            scene.RunSceneJobs(jobArray, scope);
        }


        /// <summary>
        /// Instantiate a new job by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="jobJson"></param>
        /// <returns></returns>
        public static IJob NewJob(string name, JObject jobJson)
        {
            // The name must be non-empty because GetJobName reads its first character. Unlike the
            // JSON overload, this overload logs when the type is missing.
            string qName = GetJobName(name);
            // Type.GetType without an assembly name searches only the calling assembly and the
            // core library.
            Type type = Type.GetType(qName);

            if (type == null)
            {
                Debug.LogError("Job Type (" + qName + ") not found.");
                return null;
            }

            // The as cast yields null for a type that does not implement IJob, and that null is
            // returned without any config being set.
            IJob job = Activator.CreateInstance(type) as IJob;
            // set job config
            if (job != null)
            {
                job.SetConfig(jobJson);
            }

            return job;
        }

        /// <summary>
        /// Instantiate a new job by job json
        /// </summary>
        /// <param name="jobJson"></param>
        /// <returns></returns>
        public static IJob NewJob(JObject jobJson)
        {
            string name = GetJobName(jobJson);
            IJob job;

            if (!string.IsNullOrEmpty(name))
            {
                // The name here is already fully qualified by GetJobName.
                Type type = Type.GetType(name);
                if (type == null)
                {
                    return null;
                }

                job = Activator.CreateInstance(type) as IJob;
            }
            else
            {
                // With no type field, the job falls back to the default job, which still receives
                // the config.
                job = new GeDefaultJob();
            }

            if (job != null)
            {
                job.SetConfig(jobJson);
            }

            return job;
        }

        public static IJob[] NewJobs(JArray jobJsonArray)
        {
            // Results keep their input positions, and a slot is null where NewJob failed.
            IJob[] jobs = new IJob[jobJsonArray.Count];

            int i = 0;
            foreach (JObject jobJson in jobJsonArray)
            {
                jobs[i] = NewJob(jobJson);
                if (jobs[i] != null)
                {
                    jobs[i].SetConfig(jobJson);
                }

                i += 1;
            }

            return jobs;
        }

        public static string GetJobName(string name)
        {
            // Only the first character is raised: "webview" becomes "Webview", which gives
            // Render.Scenes.Jobs.WebviewJob.GeWebviewJob.
            name = name.Substring(0, 1).ToUpper() + name.Substring(1);
            return string.Format(_qualifiedFormat, name);
        }

        public static string GetJobName(JObject jobJson)
        {
            string name = (string)jobJson["type"];
            if (string.IsNullOrEmpty(name))
            {
                // An empty name tells NewJob to use the default job.
                return string.Empty;
            }

            return GetJobName(name);
        }
    }
}
