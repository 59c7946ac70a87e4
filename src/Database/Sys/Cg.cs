using Newtonsoft.Json.Linq;
using Render.Models;

namespace Render.Database.Sys
{
    public class Cg
    {
        /// <summary>
        /// Empties the cg records and writes the sys store.
        /// </summary>
        public void Reset()
        {
            Db.Set("sys.cg", new JObject());
            LocalDb.Singleton.Save("sys");
        }
    }
}
