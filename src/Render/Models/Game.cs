/*
 * Turns the saved game JSON into a processed form and answers scene-navigation questions over it.
 * The constructor deep-clones the input and runs FormatGameJson, which gives plugins that have an
 * id, and all scenes, default keys. Plugins and scenes other than folder or if also get their
 * template and theme merged in, elements sorted by zIndex, and, for scenes, lifecycle jobs
 * filtered by scene type. Scenes form a tree through parent_uuid, ordered among siblings by seq;
 * NextScene, MaybeNextScenes and CheckSceneInScene walk that tree in the processed copy, which is
 * also published through a static field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Render.Components;

namespace Render.Models {
  public class Game {
    /// <summary>
    /// The input as passed in; formatting runs on a deep clone, so FormatGameJson's writes never
    /// land here.
    /// </summary>
    private JObject rawGameJson;
    private JObject gameJson;
    /// <summary>
    /// Each constructor overwrites this, so it holds the processed JSON of the most recently built
    /// Game, the same object as its gameJson.
    /// </summary>
    public static JObject staticGameJson;
    /// <summary>
    /// NormalizedSceneData creates one empty array per name, FormatGameJson filters each one, and
    /// MaybeNextScenes scans them in this order, which sets the order of its results.
    /// </summary>
    private readonly string[] lifecycle = {
        "watch",
        "before_create",
        "created",
        "created_bind",
        "before_mount",
        "mounted",
        "before_update",
        "updated",
        "before_destroy",
        "destroyed",
    };
    //各种事件类型，为了熟悉整个创建和销毁的流程
    //此修改会在创建plugin和scene的时候会处理各种事件数据，原则上事件数据都是一个数组
    public Game(JObject gameJson)
    {
      //game 就是Save_Draft.json的数据
      this.rawGameJson = gameJson;
      this.gameJson = FormatGameJson((JObject)gameJson.DeepClone());
      staticGameJson = this.gameJson;
    }
    //获得脚本界面数据 Save_Draft.json
    public JObject GetRawGameJson () {
        return this.rawGameJson;
    }
    public JObject GetGameJson () {
        return this.gameJson;
    }

    //参数存在的话放进参数对象 
    JObject NormalizedSceneData (JObject scene) {
      // Defaults for every key later steps read or cast, such as elements and the ten lifecycle
      // arrays, so they exist even when the saved scene omits them.
      var r = new JObject {
        ["parent_uuid"] = null,
        ["parent_type"] = null,
        ["uuid"] = null,
        ["seq"] = null,
        ["name"] = null,
        ["type"] = "default", //title text ...
        ["layout"] = "",
        ["template"] = "",
        ["theme"] = "",
        ["elements"] = new JArray(),
        [lifecycle[0]] = new JArray(),  //watch
        [lifecycle[1]] = new JArray(),  //before_create
        [lifecycle[2]] = new JArray(),  //created
        [lifecycle[3]] = new JArray(),  //created_bind
        [lifecycle[4]] = new JArray(),  //before_mount
        [lifecycle[5]] = new JArray(),  //mounted
        [lifecycle[6]] = new JArray(),  //before_update
        [lifecycle[7]] = new JArray(),  //updated
        [lifecycle[8]] = new JArray(),  //before_destroy
        [lifecycle[9]] = new JArray(),  //destroyed
        ["components"] = new JArray(),
        ["db"] = new JObject(),
        ["params"] = new JObject(),
        ["props"] = new JObject(),
        ["effects"] = new JArray(),
      };
      // The saved scene is merged into these defaults; r, not the passed scene object, is what
      // callers continue with.
      Render.Utils.JSON.Merge(r, scene);
      return r;
    }

    /// <summary>
    /// A template is used only when both names are set: template "quiz" with layout "wide" reads
    /// the quiz.wide entry of the template config.
    /// </summary>
    JToken SetTemplateAndTheme (JObject gameJson, JObject scene) {
      string templateName = (string)Render.Utils.JSON.Get(scene, "template") ?? "";
      string theme = (string)Render.Utils.JSON.Get(scene, "theme") ?? "";
      string layoutName = (string)Render.Utils.JSON.Get(scene, "layout") ?? "";
      // The singular key wins over the plural when both exist; with neither, lookups run against
      // an empty object.
      JToken templatesConfig = Render.Utils.JSON.Get(gameJson, "template") ?? Render.Utils.JSON.Get(gameJson, "templates") ?? new JObject();
      JToken themesConfig = Render.Utils.JSON.Get(gameJson, "theme") ?? Render.Utils.JSON.Get(gameJson, "themes") ?? new JObject();
      
      //layout align template 
      if (!string.IsNullOrEmpty(templateName) && !string.IsNullOrEmpty(layoutName)) {
        var _template = (JObject)Render.Utils.JSON.Get(templatesConfig, $"{templateName}.{layoutName}");
        if (_template == null) {
          Log.Debug($"template not found {templateName} of layout {layoutName}");
        } else {
          Log.Debug($"template found MergeTemplateScene: {templateName} of layout {layoutName}");
          scene = MergeTemplateScene(_template, scene, new JObject(){
            ["renderOnTemplatePath"] = $"{templateName}.{layoutName}",
          });
        }
        
      }
      if (!string.IsNullOrEmpty(theme) && Render.Utils.JSON.Get(themesConfig, theme) != null) {
        scene = SetTheme((JObject)Render.Utils.JSON.Get(themesConfig, theme), scene);
      }

      // Ascending by style.zIndex; a missing or non-integer value parses as 0. Values "5", absent,
      // "-1" and "1.5" order as -1, absent, 1.5, 5, equal keys keeping their earlier order because
      // OrderBy is stable.
      JArray srcElements = (JArray)scene["elements"];
      JArray newElements = new JArray(srcElements.OrderBy(el => {
          int zIndex;
          int.TryParse((string)Render.Utils.JSON.Get(el, "style.zIndex"), out zIndex);
          return zIndex;
      }));
      scene["elements"] = newElements;
      return scene;
    }
    /// <summary>
    /// Keys containing "layout" or "template" are skipped, and type and uuid stay the scene's own.
    /// Array keys go through MergeAndFilter, components matched on "id" and the rest on "_cid". Any
    /// other key replaces the scene's value only when the scene already holds a string there:
    /// template name "Quiz" replaces scene name "Intro", but a null name or a db object is kept.
    /// </summary>
    JObject MergeTemplateScene (JObject templateScene, JObject scene, JObject options) {
      foreach(KeyValuePair<string, JToken> item in templateScene) {
        if (item.Key.Contains("layout")|| item.Key.Contains("template") || item.Key.Contains("layout")) {
          continue;
        }
        switch(item.Key) {
          case "type": break;
          case "uuid": break;
          case "elements": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "components": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, pk: "id", alwaysMergeObj: new JObject()); break;
          case "effects": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "watch": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "before_create": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "created": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "created_bind": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "before_mount": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "mounted": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "before_update": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "updated": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "before_destroy": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          case "destroyed": MergeAndFilter(scene, templateScene, options, item.Key, (JArray)item.Value, alwaysMergeObj: new JObject()); break;
          default: {
            if (scene.ContainsKey(item.Key) ) {
              if (scene[item.Key].Type.ToString().ToLower() == "string") {
                scene[item.Key] = item.Value;
              }
            }
            break;
          }
        }
      }
      return scene;
    }

    /// <summary>
    /// Template items A (_cid 1) and B (_cid 2) with scene items X (_cid 2) and Y (_cid 3) give [A,
    /// B combined with X, Y]: X is removed as overridden and its combined copy sits at the front.
    /// </summary>
    void MergeAndFilter (JObject scene, JObject templateScene, JObject options, string key, JArray value, string pk = "_cid", JObject alwaysMergeObj = null) {
      var renderOnTemplatePath = (string)Render.Utils.JSON.Get(options, "renderOnTemplatePath");
      JObject forConfig = templateScene.ContainsKey("forConfig") ? (JObject)templateScene.GetValue("forConfig") : new JObject();
      JArray dst = (JArray)scene[key];

      // merge
      JArray newItems = new JArray();
      JArray overriddenItems = new JArray();
      foreach (JToken addItem in value) {
        // Cloning keeps the template config unchanged, since the same template entry can be merged
        // into many scenes.
        JToken item = addItem.DeepClone();
        var target = Render.Utils.JSON.Find(dst, new JObject(){
          [pk] = item[pk],
        });
        if (target != null) {
          Render.Utils.JSON.Merge((JObject)item, target);
          overriddenItems.Add(target);
        }
        Render.Utils.JSON.Merge((JObject)item, alwaysMergeObj);
        newItems.Add(item);
      }
      if (scene[key] == null) {
        dst = new JArray();
      }

      // 清除覆蓋的元件
      foreach(var item in dst.ToList()) {
        if (Render.Utils.JSON.Find(overriddenItems, new JObject(){
          [pk] = item[pk],
        }) != null) {
          dst.Remove(item);
        }
      }

      //將模板元素加到前面
      foreach(JToken item in newItems.Reverse()) { //insert to front
        dst.AddFirst(item);
      }

      //清除不符合條件的元件
      foreach(JObject item in dst.ToList()) {
        //移除 null 的元件
        if (item == null) {
          dst.Remove(item);
        }
        // An item tagged with renderOnTemplatePath survives only under that exact template path;
        // untagged items are kept.
        if (renderOnTemplatePath != null) {
          if (item["renderOnTemplatePath"] != null) {
            if ((string)item["renderOnTemplatePath"] != renderOnTemplatePath) {
              dst.Remove(item);
            }
          }
        }
        // 如果場景包涵forConfig，則只保留符合forConfig的於場景
        if (key.Equals("elements")) {
          if (templateScene.ContainsKey("forConfig")) {
            if (item.ContainsKey("for")) {
            if (!forConfig.ContainsKey(item.GetValue("for")?.ToString() ?? "")) {
              dst.Remove(item);
            }
          }
          }
          
        }
      }
      //修改此key
      scene[key] = dst;
    }
    /// <summary>
    /// For each class a new object starts from the theme entry and the element is merged over it,
    /// so the element's values win and nested objects combine by property. Classes ["a","b"] give
    /// precedence element, a, then b: theme a with style color red and fontSize 20 under an element
    /// style color blue yields blue and 20.
    /// </summary>
    JObject SetTheme (JObject theme, JObject scene) {
      JArray srcArray = (JArray)scene.GetValue("elements");
      var newArray = new JArray();
      foreach (JObject source in srcArray) {
        var clone = source.DeepClone(); //clone
        if (clone["classes"] == null) {
          clone["classes"] = new JArray();
        }
        if (clone["style"] == null) {
          clone["style"] = new JObject();
        }
        //modify style & classes
        if (clone["classes"].Any()) {
          foreach(string cls in clone["classes"]) {
            var center = new JObject();
            center.Merge(theme[cls]);
            center.Merge(clone);
            clone = center;
          }
        }

        int zIndex;
        int.TryParse((string)clone["style"]["zIndex"], out zIndex);
        // The lowest zIndex makes the sort in SetTemplateAndTheme put background elements first.
        if ((string)clone["type"] == "bg") {
            clone["style"]["zIndex"] = -999999;
        }
        newArray.Add(clone);
      }
      
      scene["elements"] = newArray;
      return scene;
    }
    /// <summary>
    /// Rebuilds components, plugins and scenes inside the passed object and returns that same
    /// object; plugins without an id are dropped from the result.
    /// </summary>
    JObject FormatGameJson (JObject gameJson) {
      gameJson["components"] = Component.Normalized((JArray)gameJson.GetValue("components"));
      JArray plugins = new JArray();
      JArray scenes = new JArray();
      foreach(JObject scene in gameJson["plugins"]) {
        if (scene["id"] != null) {
          JObject newData = NormalizedSceneData(scene);
          newData = (JObject)SetTemplateAndTheme(gameJson, newData);
          plugins.Add(newData);
        }
      }
      foreach(JObject scene in gameJson["scenes"]) {
        JObject newData = NormalizedSceneData(scene);
        string sceneType = (string)newData["type"];
        // These scenes keep only the defaults, with no template, theme or job filtering.
        if ("folder".Equals(sceneType) || "if".Equals(sceneType)) {
          scenes.Add(newData);
          continue;
        }
        newData = (JObject)SetTemplateAndTheme(gameJson, newData);
        // 如果生命週期效果設置了renderOnSceneType，則必須要符合類型要求才可以被渲染
        foreach(string name in lifecycle) {
          JArray lifecycleJobs = (JArray)newData.GetValue(name);
          if (lifecycleJobs == null) {
            lifecycleJobs = new JArray();
          }
          JArray useArr = new JArray();
          foreach(JObject el in lifecycleJobs) {
            if (!el.ContainsKey("renderOnSceneType")) {
              useArr.Add(el);
            } else {
              if (((string)el.GetValue("renderOnSceneType")).Equals((string)newData.GetValue("type"))) {
                useArr.Add(el);
              }
            }
          }
          newData[name] = useArr;
        }
        scenes.Add(newData);
      }

      //將整個json blob轉為新的 {plugins, scenes}的格式
      gameJson["plugins"] = plugins;
      gameJson["scenes"] = scenes;
      return gameJson;
    }
    public JObject FindSceneByUuid (string uuid) {
      JArray scenes = (JArray)Render.Utils.JSON.Get(this.gameJson, "scenes") ?? new JArray();

      for (var i = 0; i < scenes.Count; i++) {
        JObject cur = (JObject)scenes[i];
        if (((string)cur["uuid"]).Equals(uuid)) {
          return cur;
        }
      }
      Log.Debug("FindSceneByUuid not found " + uuid);
      return null;
    }
    //如果場景 是event 則找 folder
    public JObject NextScene (JObject scene, bool runFolder = true) {
      //return folder
      JArray scenes = (JArray)Render.Utils.JSON.Get(this.gameJson, "scenes") ?? new JArray();
      // The next scene is normally the sibling under the same parent_uuid with seq one higher; a
      // missing or non-numeric seq parses as 0.
      int seq;
      int.TryParse(Render.Utils.JSON.Get(scene, "seq").ToString(), out seq);
      string uuid = (string)Render.Utils.JSON.Get(scene, "uuid");
      string parentUuid = (string)Render.Utils.JSON.Get(scene, "parent_uuid");
      string sceneType = (string)Render.Utils.JSON.Get(scene, "type");
      JObject newScene = new JObject();
      seq++;
      // A folder with runFolder set is entered instead: the target becomes its child with seq 0.
      if (sceneType == "folder" & runFolder) {
        seq = 0;
        parentUuid = uuid;
      }
      newScene["seq"] = seq;
      newScene["parent_uuid"] = parentUuid;
      JObject findScene = null;
      for (var i = 0; i < scenes.Count; i++) {
        JObject cur = (JObject)scenes[i];
        int findSeq = cur.ContainsKey("seq") ? (int)cur["seq"] : 0;
        string findParentUuid = (string)cur["parent_uuid"];
        // String.Equals lets root scenes, whose parent_uuid is null, match each other; an empty
        // string does not match null.
        if (findSeq.Equals(seq) && System.String.Equals(findParentUuid, parentUuid)) {
          findScene = cur;
          break;
        }
      }
      // No sibling follows, so the search climbs. Under an options or if grandparent it continues
      // after that grandparent, skipping the remaining branches; otherwise after the parent, not
      // re-entering a parent folder. With root scenes A (0), folder F (1), B (2) and F holding F0,
      // F1, NextScene(F1) finds no seq 2 under F and returns B.
      if (findScene == null && !string.IsNullOrEmpty(parentUuid)) {
        // find parent scene by parent uuid
        JObject curParentScene = this.FindSceneByUuid(parentUuid);
        Log.Debug("not found next scene and not root yet, continue to find parent scene");
        if (curParentScene == null) {
          Log.Debug("parent scene not found");
          return null;
        }
        JObject curParentParentScene = this.FindSceneByUuid((string)curParentScene["parent_uuid"]);
        // 如果上層是 if, options, 切換的話要切到下一個分支
        string[] configSceneType = {"options", "if"};
        if (curParentParentScene != null && configSceneType.Contains((string)curParentParentScene["type"])) {
          return this.NextScene(curParentParentScene, runFolder: true);
        } else {
          // 测试发现如果是下一个分支的话，如果当前场景是folder，则需要找folder的同级场景
          return this.NextScene(curParentScene, runFolder: (string)curParentScene["type"] != "folder");
        }
        
      }
      if (findScene == null) {
        Log.Debug("NextScene Not Found!");
      } else {
        // A folder reached as the next scene is entered, so in the example above NextScene(A)
        // lands on F and returns F0.
        if ((string)findScene["type"] == "folder") {
          Log.Debug("NextScene Skip Folder");
          return this.NextScene(findScene, runFolder: true);
        }
      }
      return findScene;
    }
    //peek forward the scenes which will be executed by indexing the blob deeper
    public JArray MaybeNextScenes (JObject scene) {
      JArray scenes = new JArray();
      string type = scene.GetValue("type")?.ToString() ?? "";
      // Types containing default or folder get their single NextScene successor; any other type,
      // even a missing one, is searched for scene jobs, so the result may hold several scenes and
      // repeats.
      if (type.Contains("default") || type.Contains("folder")) {
        JObject nextScene = NextScene(scene);
        if (nextScene != null) {
          scenes.Add(nextScene);
        }
        return scenes;
      }
      
      foreach(string key in lifecycle) {
        if (scene.ContainsKey(key)) {
          if (scene.GetValue(key).Type.Equals(JTokenType.Array)) {
            FindSceneByJobs(scenes, scene.GetValue(key).Type.Equals(JTokenType.Array) ? (JArray)scene.GetValue(key) : new JArray());
          }
        }
      }
      //scene
      return scenes;
    }
    /// <summary>
    /// A job with both event and jobs descends into its nested jobs; a scene job adds its "to"
    /// target, or, with ifs, each branch's target then else.to. Uuids matching no scene add
    /// nothing.
    /// </summary>
    private void FindSceneByJobs (JArray scenes, JArray jobs) {
      if (jobs.Count > 0) {
        foreach (JObject job in jobs) {
          string jobType = job.GetValue("type")?.ToString() ?? "";
          if (job.ContainsKey("event") && job.ContainsKey("jobs")) {
            // 是數組內的事件 "click $event" ， 裡面可能又有jobs
            FindSceneByJobs(scenes, Render.Utils.JSON.JArrayGet(job, "jobs"));
          } else {
            if (jobType.Equals("scene")) {
              if (job.ContainsKey("to")) {
                JObject curScene = this.FindSceneByUuid(job.GetValue("to")?.ToString());
                if (curScene != null) {
                  scenes.Add(curScene);
                }
              } else if (job.ContainsKey("ifs")) {
                JObject curScene = null;
                foreach(JObject ifOperators in Render.Utils.JSON.JArrayGet(job, "ifs")) {
                  if (!string.IsNullOrEmpty(ifOperators.GetValue("to")?.ToString() ?? "")) {
                    curScene = this.FindSceneByUuid(ifOperators.GetValue("to")?.ToString());
                    if (curScene != null) {
                      scenes.Add(curScene);
                    }
                  }
                }
                curScene = this.FindSceneByUuid(Render.Utils.JSON.Get(job, "else.to")?.ToString());
                if (curScene != null) {
                  scenes.Add(curScene);
                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Plugins are matched on "id", the key FormatGameJson requires and Plugin.Uuid reads.
    /// </summary>
    public JObject FindPluginByUuid (string uuid) {
      JArray plugins = (JArray)Render.Utils.JSON.Get(gameJson, "plugins") ?? new JArray();
      for (var i = 0; i < plugins.Count; i++) {
        JObject cur = (JObject)plugins[i];
        if (((string)cur["id"]).Equals(uuid)) {
          return cur;
        }
      }
      Log.Debug("FindPluginByUuid not found " + uuid);
      return null;
    }

    //檢查場景是否是另一個場景的child scene, 或者child scene 底下的場景的可能
    public bool CheckSceneInScene (JObject topScene, JObject checkScene) {
      // Depth-first, visiting each level's children in seq order. With A holding folder F and F
      // holding F1, CheckSceneInScene(A, F1) misses on F, recurses into F and matches F1.
      string currUuid = topScene.GetValue("uuid")?.ToString() ?? "";
      string checkUuid = checkScene.GetValue("uuid")?.ToString() ?? "";
      // get all scenes
      JArray scenes = Render.Utils.JSON.JArrayGet(GetGameJson(), "scenes");
      // filter current onwer scenes;
      JArray checkScenes = new JArray();
      foreach (JObject item in scenes) {
        if (currUuid.Equals((string)item.GetValue("parent_uuid"))) {
          checkScenes.Add(item);
        }
      }
      if (checkScenes.Count == 0) {
        return false;
      }
      // order with seq
      foreach (JObject sceneItem in new JArray(checkScenes.OrderBy(s => Render.Utils.Number.FromString(Render.Utils.JSON.Get(s, "seq")?.ToString())))) {
        //check is same uuid
        string currItemUuid = sceneItem.GetValue("uuid")?.ToString() ?? "";
        if (checkUuid.Equals(currItemUuid)) {
          return true;
        }
        // check is inside current item
        if (CheckSceneInScene(sceneItem, checkScene)) {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// The plugin is appended as given, without defaults, template or theme, and the same object is
    /// returned.
    /// </summary>
    public JObject AddPlugin (JObject pluginConfig) {
      // 初始化plugin的數組
      JArray plugins;
      if (!gameJson.ContainsKey("plugins")) {
        plugins = new JArray();
      } else {
        plugins = (JArray)gameJson["plugins"];
      }
      plugins.Add(pluginConfig);
      gameJson["plugins"] = plugins;
      return pluginConfig;
    }
  }
}
