/*
 * Base for sys subjobs. SetConfig keeps the raw job JSON, the subjob is always active, and Execute
 * does nothing unless overridden. The static helpers read the args from that JSON, resolve string
 * values through TypeString.Stringlize against the scene props, pull out the key argument and
 * build a next-scene request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Render.GenericUtils;
using Render.GenericUtils.FastEnum;
using Render.Models;
using UnityEngine;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public abstract class GeSysSubjob : IJob
    {
        public bool IsActive => true;

        protected JObject jsonConfig;

        public virtual void Execute(GeScene scene) {}

        public virtual Task ExecuteAsync(GeScene scene)
        {
            Execute(scene);
            return Task.CompletedTask;
        }

        public void SetConfig(JObject jsonConfig)
        {
            this.jsonConfig = jsonConfig;

            OnSetConfig(jsonConfig);
        }

        public virtual void OnSetConfig(JObject jsonConfig) { }

        protected static JObject GetArgs(GeScene scene, JObject jsonConfig)
        {
            // The config's own args object is updated in place, so a second call works on values
            // that were already resolved. Missing args give a fresh empty object.
            JObject args = (JObject)jsonConfig.GetValue("args") ?? new JObject();

            foreach (KeyValuePair<string, JToken> arg in args)
            {
                string key = arg.Key;
                JToken value = arg.Value;

                // Only string values are resolved; numbers and objects pass through unchanged.
                if (value.Type.Equals(JTokenType.String))
                {
                    args[key] = Render.Models.TypeString.Stringlize(value.ToString(), scene.GetProps(), null);
                }
            }

            return args;
        }

        protected static string GetKey(JObject args)
        {
            // A key that is present but null converts to null, not to an empty string.
            if (args.TryGetValue("key", out JToken keyToken))
            {
                return (string)keyToken;
            }

            return string.Empty;
        }

        protected static string GetKey(GeScene scene, JObject jsonConfig)
        {
            JObject args = GetArgs(scene, jsonConfig);
            return GetKey(args);
        }

        protected static JObject NewNextParams()
        {
            // payload starts as an empty object, so callers can set fields on it directly, as
            // nextArgs["payload"]["to"] does.
            return new JObject()
            {
                ["action"] = "next",
                ["payload"] = new JObject()
            };
        }
    }
}
