/*
 * Attaches a list of sub-jobs to a scene element's event, so they run each time the event fires.
 * Execute and ExecuteAsync both read event and element through GeBindJobConfig, look the element
 * up among the scene's live elements and bind synchronously; only "click" is handled, and a
 * missing element or name binds nothing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.BindJob;

public class GeBindJob : GeJob
{
    // bind to element event (click), handle sub jobs
    private GeBindJobConfig _bindConfig;

    /// <summary>
    /// Execute binds nothing until SetConfig has parsed event and element here.
    /// </summary>
    protected override void OnSetConfig(JObject jsonConfig)
    {
        base.OnSetConfig(jsonConfig);
        _bindConfig = new GeBindJobConfig(jsonConfig);
    }

    public override void Execute(GeScene scene)
    {
        var jobs = (JArray) jsonConfig.GetValue("jobs");
        // bind element event
        if (_bindConfig.Element == null || _bindConfig.EventName == null) return;
        var component = scene.Elements.GetElement(_bindConfig.Element);
        if (component == null) { return; }
        var eventType = _bindConfig.EventName;
        switch (eventType)
        {
            case "click":
                BindClick(scene, component, jobs);
                break;
        }
	}

    public override Task ExecuteAsync(GeScene scene)
    {
        var jobs = (JArray) jsonConfig.GetValue("jobs");
        // bind element event
        if (_bindConfig.Element == null || _bindConfig.EventName == null) return Task.CompletedTask;
        var component = scene.Elements.GetElement(_bindConfig.Element);
        if (component == null) { return Task.CompletedTask; }
        var eventType = _bindConfig.EventName;
        switch (eventType)
        {
            case "click":
                BindClick(scene, component, jobs);
                break;
        }
        return Task.CompletedTask;
    }

    private void BindClick(GeScene scene, Components.Component component, JArray jobs)
    {
        component.Bind(_bindConfig.EventName, async () =>
        {
            // Once the scene stops all events, clicks are ignored except on scene_el_menu. The
            // scene is re-rendered right after the jobs start, before they are awaited, so the
            // render shows only what they did before their first wait.
            if (!_bindConfig.Element.Equals("scene_el_menu") && scene.stopAllEvents) return;
            Task run = GeJobFactory.RunJobsAsync(scene, jobs);
            if (!scene.stopAllEvents) scene.RerenderAll();
            // A failure of the jobs is raised on the main thread.
            await run;
        });
    }
}

public struct GeBindJobConfig { 
    public string EventName;
    public string Element;

    public GeBindJobConfig(JObject jsonConfig)
    {
        EventName = (string)jsonConfig.GetValue("event");
        Element = (string)jsonConfig.GetValue("element");
    }
}
