using Newtonsoft.Json.Linq;
using Render.Models;

namespace Render.Database.Sys
{
    public class Save
    {
        /// <summary>
        /// Empties the save records and writes the sys store.
        /// </summary>
        public void Clear()
        {
            Db.Set("sys.saves", new JObject());
            LocalDb.Singleton.Save("sys");
        }
    }
}
