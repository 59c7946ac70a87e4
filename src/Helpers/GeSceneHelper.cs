/*
 * Turns scene element definitions held as JSON into live components and applies runtime jobs to
 * them. CreateGameObject normalizes a definition through FormatGameObjData, then picks a component
 * class by type. RunElementJob finds or creates the element a job targets, then patches, renders
 * or drives it; during beforeMount it rewrites the stored raw definition instead. SetProps
 * resolves declared props and returns a translated copy, and TranslateElement localizes url and
 * text in place.
 */
using Newtonsoft.Json.Linq;
using Render.Components.GameObjects;
using Render.Utils;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using static Render.Utils.JSON;

namespace Render.Scenes.Helpers;

using Models;
using Components;

public static class GeSceneHelper
{
    /**
     * create gameObject
     */
    public static Component CreateGameObject(GeScene scene, string type, JObject config)
    {
        // wrap transform and animation properties
        FormatGameObjData(config, scene.GetProps());
        // The config is already formatted in place here, even when the element is inactive and
        // null is returned; a missing isActive key counts as active.
        var isActive = !config.ContainsKey("isActive") || BoolGet(config, "isActive");
        Component gameObject = null;
        if (!isActive) return null;
        switch (type)
        {
            case "bg":
                gameObject = new GeBackgroundImage(scene, config);
                break;
            case "component":
                gameObject = new GeComponent(scene, config);
                break;
            case "img":
                gameObject = new GeSprite(scene, config);
                break;
            case "btn":
                gameObject = new GeButton(scene, config);
                break;
            case "music":
            case "sound":
            case "voice":
                // Audio with a null or empty url creates nothing, so null is returned; unknown
                // types also return null.
                if (string.IsNullOrEmpty((string) config["url"])) break;
                gameObject = new GeAudio(scene, config);
                break;
            case "text":
                gameObject = new GeText(scene, config);
                break;
            case "animation":
                gameObject = new GeAnimation(scene, config);
                break;
        }

        return gameObject;
    }

    /// <summary>
    /// Mutates gameObjConfig in place: url and style values are resolved, left/top/anchor are
    /// copied up as x/y/anchor, opacity is mirrored as alpha, and texture is set from url.
    /// </summary>
    public static void FormatGameObjData(JObject gameObjConfig, JObject parameters)
    {
        // Percentages are measured against the configured app size, or 1920 by 1080 when width or
        // height is unset.
        var W = App.options.ContainsKey("width") ? FloatGet(App.options, "width") : 1920f;
        var H = App.options.ContainsKey("height") ? FloatGet(App.options, "height") : 1080f;
        var style = JObjectGet(gameObjConfig, "style");
        if(gameObjConfig.ContainsKey("url")) {
            gameObjConfig["url"] = TypeString.Stringlize(gameObjConfig["url"].ToString(), parameters);
        }
        // The loop reads a clone because it writes into style, including a new alpha key, and a
        // JObject cannot change while being enumerated.
        var styles = (JObject) style.DeepClone();
        foreach (var item in styles)
        {
            var k = item.Key;
            var v = item.Value;
            // Color keys stay untouched and also skip the x/y copying below; backgroundColor needs
            // its own test because its capital C does not match "color".
            if (k.Contains("color") || k.Contains("fill") || k.Contains("backgroundColor")) continue;
            else
            {
                if (v.Type.Equals(JTokenType.String))
                {
                    var str = v?.ToString() ?? "";
                    
                    // Strings starting with =, $ or / are evaluated against parameters, and the
                    // result is then checked for a percent sign.
                    if (Regex.IsMatch(str, @"^[=$/]"))
                    {
                        str = (string) TypeString.Stringlize(str, parameters);
                        style[k] = str;
                    }

                    // Only left, width, top and height are converted; if "50%" reads as 50, a left
                    // of "50%" at width 1920 becomes 50 / 100 * 1920 = 960.
                    if (Regex.IsMatch(str, @"%$"))
                    {
                        switch (k)
                        {
                            case "left":
                            case "width":
                                style[k] = Number.FromString(str) / 100 * W;
                                break;
                            case "top":
                            case "height":
                                style[k] = Number.FromString(str) / 100 * H;
                                break;
                        }
                    }
                }
                
            }
            // Reads style[k] rather than v so x and y get the resolved, converted value.
            switch (k)
            {
                case "left":
                    gameObjConfig["x"] = style[k];
                    break;
                case "top":
                    gameObjConfig["y"] = style[k];
                    break;
                case "opacity":
                    style["alpha"] = style[k];
                    break;
                case "anchor":
                    gameObjConfig["anchor"] = style[k];
                    break;
                default:
                    break;
            }

        }

        gameObjConfig["texture"] = gameObjConfig["url"];
        
        gameObjConfig["style"] = style;
    }

    /// <summary>
    /// The target is looked up by _cid among live elements; if absent, or during beforeMount, its
    /// raw definition is searched in rawElements.
    /// </summary>
    public static void RunElementJob(GeScene scene, JObject option, Func<JObject, Component> addGameObject,
        IElementCollection elements, JArray rawElements)
    {
        var propsT = JObjectGet(option, "props");
        var job = JObjectGet(option, "job");
        var lifecycle = (string) option.GetValue("lifecycle") ?? "";
        var action = (string) job.GetValue("action") ?? "";
        var element = (string) job.GetValue("element") ?? "";
        var component = elements.GetElement(element);
        if (component == null || lifecycle.Equals("beforeMount"))
        {
            JToken raw = null;
            // No break, so with duplicate _cid entries the last one wins.
            foreach (JObject item in rawElements)
            {
                if (element.Equals((string) item.GetValue("_cid")))
                {
                    raw = item;
                }
            }

            var index = rawElements.IndexOf(raw);
            if (raw == null)
            {
                LogLog.Error("RunElementJob: " + element + " not found!");
                return;
            }

            // The translated payload is merged into the stored definition at the same index, so
            // the element is later built from patched data.
            if (lifecycle.Equals("beforeMount"))
            {
                var elementMerge = JObjectGet(raw, "");
                var elementPatch = TranslateElement((JObject) JObjectGet(job, "payload").DeepClone());
                Merge(elementMerge, elementPatch);
                rawElements[index] = elementMerge;
                return;
            }

            // A missing element is created only when the payload sets isActive true; the copy gets
            // isActive forced so the creator treats it as active.
            var isActive = BoolGet(job, "payload.isActive");
            if (isActive)
            {
                var payload = (JObject) raw.DeepClone();
                payload["isActive"] = isActive;
                component = addGameObject(payload);
                elements.AddElement(component);
            }

            if (component == null)
            {
                LogLog.Error("RunElementJob: " + element + " not found!");
                return;
            }
        }

        // A copy, so formatting and translation leave the job's own payload unchanged.
        var patch = (JObject) JObjectGet(job, "payload").DeepClone();
        patch["_cid"] = element;
        FormatGameObjData(patch, propsT);
        TranslateElement(patch);
        component.PatchConfig(patch);

        // Media actions call the named method and return before re-rendering or effects.
        if (action.Equals("play") || action.Equals("pause") || action.Equals("resume") || action.Equals("stop"))
        {
            component.Invoke(action);
            return;
        }

        component.Render(new JObject {}, new JObject{});
        scene.PrepareElementEffects(component, JArrayGet(job, "payload.effects"))?.PlayAnim();
    }

    /// <summary>
    /// Stops audio in App.audios by type or by id; any other action does nothing.
    /// </summary>
    public static void RunAudioJob(GeScene scene, JObject obj)
    {
        var action = (string) Get(obj, "job.action");
        var payload = JObjectGet(obj, "job.payload");
        var stopTypeList = JArrayGet(payload, "stopTypeList");
        var stopList = JArrayGet(payload, "stopList");
        switch (action)
        {
            case "stopTypeList":
                stopTypeListFunc(scene, stopTypeList);
                break;
            case "stopList":
                stopListFunc(scene, stopList);
                break;
        }

        return;

        // Stops each registered audio whose type matches a list entry; with App.audios null
        // nothing is stopped.
        void stopTypeListFunc(GeScene s, JArray list)
        {
            if (App.audios == null) return;
            for (var i = 0; i < App.audios.Count; i++)
            {
                var audio = App.audios[i];
                if (list.ToList().Contains(audio.GetGeType())) audio.Invoke("stop");
            }
        }

        void stopListFunc(GeScene s, JArray list)
        {
            if (App.audios == null) return;
            for (var i = 0; i < App.audios.Count; i++)
            {
                var audio = App.audios[i];
                if (list.ToList().Contains(audio.GetId())) audio.Invoke("stop");
            }
        }
    }

    /// <summary>
    /// Fills props in place from parameters or defaults, then returns a translated deep copy,
    /// leaving props untranslated.
    /// </summary>
    public static JObject SetProps(JObject props, JObject propsConfig, JObject parameters, JArray tConfig)
    {
        foreach (var item in propsConfig)
        {
            var k = item.Key;
            var v = item.Value;
            var defaultV = v["default"];
            // A missing parameter falls back to the default; if both are absent the prop is null.
            var value = Get(parameters, k ?? "") ?? defaultV;
            var valueType = value?.Type;
            // Strings are evaluated against the props filled so far; a null value leaves valueType
            // null, fails this test and is stored as null.
            if (valueType.Equals(JTokenType.String))
            {
                value = TypeString.Stringlize((string)value, props);
            }

            props[k] = value;
        }

        var translatedProps = (JObject) props.DeepClone();
        foreach (var item in propsConfig)
        {
            var v = item.Value;
            var tCollection = v["t"]?.ToObject<JArray>() ?? new JArray();
            if (tCollection.Count > 0)
            {
                var propKey = item.Key;
                foreach (JObject r in tCollection)
                {
                    var key = (string) r.GetValue("key");
                    // A t key "default" translates the whole prop; "default.title" strips to
                    // "title" and translates only that sub-path.
                    var subPath = Regex.Replace(key, @"^default\.?", "");
                    var val = translatedProps[propKey];
                    if (!string.IsNullOrEmpty(subPath))
                    {
                        val = Get(translatedProps, propKey + "." + subPath);
                        Set(translatedProps, propKey + "." + subPath, I18n.Trans(key, tCollection, (string) val));
                    }
                    else
                    {
                        translatedProps[propKey] = I18n.Trans(key, tCollection, (string) val);
                    }
                }
            }
        }

        // A key like "params.name" translates translatedProps.name; a bare "params" leaves an
        // empty path and is skipped.
        foreach (var jt in tConfig)
        {
            var key = (string) ((JObject) jt).GetValue("key");
            var subPath = Regex.Replace(key, @"^params\.?", "");
            if (!string.IsNullOrEmpty(subPath))
            {
                var val = (string) Get(translatedProps, subPath);
                Set(translatedProps, subPath, I18n.Trans(key, tConfig, val));
            }
        }

        return translatedProps;
    }

    public static JObject TranslateElement(JObject obj)
    {
        if (obj.ContainsKey("url"))
        {
            var key = obj.GetValue("url")?.ToString() ?? "";
            // The url is first used as its own translation key, then translated through the
            // element's "url" entries in t; texture is reset to match.
            key = I18n.Trans(key, new JArray(), key);
            obj["url"] = I18n.Trans("url", JArrayGet(obj, "t"), key);
            obj["texture"] = obj["url"];
        }

        if (obj.ContainsKey("text"))
        {
            obj["text"] = I18n.Trans("text", JArrayGet(obj, "t"), obj.GetValue("text")?.ToString());
        }

        return obj;
    }
}
