/*
 * Creates a system subjob by reflection from its type name.
 */
using UnityEngine;
using System;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public static class GeSysSubjobFactory
    {
        private static readonly string _namespace = "Render.Scenes.Jobs.SysJob.Subjobs.";
        private static readonly string _qualifiedFormat = "{0}GeSys{1}Subjob";
        
        public static GeSysSubjob Create(GeSysJobConfig config)
        {
            // For SysJobType "Voice" the name is
            // Render.Scenes.Jobs.SysJob.Subjobs.GeSysVoiceSubjob; an unresolved name is logged and
            // null returned, and a found type needs a parameterless constructor.
            var qualifiedName = string.Format(_qualifiedFormat, _namespace, config.SysJobType);
            var type = Type.GetType(qualifiedName);
            
            if (type != null)
            {
                return (GeSysSubjob) Activator.CreateInstance(type);
            }
            
            Debug.Log("GeSysSubjob(" + qualifiedName + ") not found.");
            return null;
        }
    }
}
