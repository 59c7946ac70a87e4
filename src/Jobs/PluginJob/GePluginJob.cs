/*
 * Forwards a plugin job to the scene model, either at once or after its delay.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using static Render.Utils.JSON;

namespace Render.Scenes.Jobs.PluginJob;

using Utils;
using Models;
using Scenes;

public class GePluginJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        var action = (string)jsonConfig.GetValue("action") ?? "";
        var pluginTo = (string)jsonConfig.GetValue("to") ?? "";
        // A close aimed at this scene stops its events at once, even when the job itself is
        // delayed.
        if(action.Equals("close") && pluginTo.Equals(scene.GetId())) {
            scene.stopAllEvents = true;
        }
        var delay = Number.Parse(jsonConfig, "delay");
        if (delay <= 0) { scene.model.RunPluginJob(pluginTo, jsonConfig); return; }
        // The delayed run is scheduled on the current synchronization context and resumes there;
        // Execute does not wait for it.
        Task.Factory.StartNew(async () =>
        {
            await Task.Delay(delay);
            scene.model.RunPluginJob(pluginTo, jsonConfig);
        }, default, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
