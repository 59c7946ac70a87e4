using System.IO;
using Newtonsoft.Json.Linq;
using Render.Models;
using UnityEngine;

namespace Render.Database
{
    /// <summary>
    /// Keeps Db stores on disk, one file a store: Application.persistentDataPath/store.json.
    /// </summary>
    public class LocalDb
    {
        public static readonly LocalDb Singleton = new LocalDb();

        public void Save(string store)
        {
            File.WriteAllText(PathOf(store), (Db.Get(store) ?? new JObject()).ToString());
        }

        /// <summary>
        /// Puts the stored copy back in Db; without a file Db keeps what it has.
        /// </summary>
        public void Load(string store)
        {
            if (File.Exists(PathOf(store)))
            {
                Db.Set(store, JToken.Parse(File.ReadAllText(PathOf(store))));
            }
        }

        private static string PathOf(string store)
        {
            return Path.Combine(Application.persistentDataPath, store + ".json");
        }
    }
}
