/*
 * Base lifecycle state. CreateJobs builds the state's job array from JSON, and Invoke runs the
 * active jobs in order against the scene. Subclasses call CreateJobs before base.Invoke so the
 * jobs exist when they run.
 */
using System;
using Newtonsoft.Json.Linq;
using Render.Scenes.Jobs;
using UnityEngine;

namespace Render.Scenes.Lifecycle
{
    public class SceneState : ISceneState
    {
        protected IJob[] jobs;

        public ISceneStateMachine StateMachine { get; set; }

        public virtual void CreateJobs(JArray jobJsonArray)
        {
            Debug.Log("Create jobs");

            try
            {
                // If building throws, the error is logged and jobs keeps its previous value, which
                // is null on a new state.
                jobs = GeJobFactory.NewJobs(jobJsonArray);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public virtual void Invoke(GeScene scene)
        {
            Debug.Log("Invoke:" + GetType().Name);
            ExecuteJobs(scene);
        }

        /// <summary>
        /// Execute active jobs
        /// </summary>
        /// <param name="scene"></param>
        protected void ExecuteJobs(GeScene scene)
        {
            if (jobs == null)
            {
                return;
            }

            // Null slots from failed builds are skipped, and so are inactive jobs.
            foreach (IJob job in jobs)
            {
                if (job == null || !job.IsActive)
                {
                    continue;
                }

                job.Execute(scene);
            }
        }
    }
}
