/*
 * Runs scenes through Host. Each test starts App on a JSON game with Host.Start, sends job arrays
 * with Host.Jobs or clicks with Host.Click, and then reads back element text, positions and scene
 * props. Host keeps static state that each Start resets: Folder, Output, App.scene and the engine
 * loop. That is why the assembly turns off parallel test runs. Waits are counted in milliseconds
 * of frames, and passing 0 lets a test inspect the state before any delayed or awaited work has
 * finished.
 */
using System.Linq;
using System.Threading.Tasks;
using Render.Scenes;
using UnityEngine;
using Xunit;

namespace Render.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Builds one lifecycle entry with a single prop job that appends mark to the log prop
        /// through ${log}, so the order of the hooks can be read back as a string. For example,
        /// Step("created","2") yields created:[...'${log}2'...]. The trailing comma lets calls be
        /// joined end to end.
        /// </summary>
        private static string Step(string lifecycle, string mark)
        {
            return lifecycle + ":[{type:'prop',to:'log',from:{from:'${log}" + mark + "'}}],";
        }

        [Fact]
        public void A_scene_runs_each_lifecycle_in_order_shows_its_elements_and_is_recycled_when_left()
        {
            Host.Start("{scenes:[{uuid:'a',seq:0," + Step("before_create", "1") + Step("created", "2") + Step("before_mount", "3") +
                       Step("created_bind", "4") + Step("mounted", "5") + Step("before_destroy", "6") + Step("destroyed", "7") +
                       "elements:[{_cid:'t',type:'text',text:'${log}'}]},{uuid:'b',seq:1}]}");
            // Kept because App.scene points at the next scene once this one is left.
            GeScene a = App.scene;
            // Only the hooks up to mounted have run by the time the text is rendered.
            Assert.Equal("12345", Host.Text("t"));
            // With no target, the job moves on to the scene with the next seq, here b.
            Host.Jobs("[{type:'scene'}]");
            Assert.Equal("1234567", (string)a.props["log"]);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(a.gameObject == null);
            Assert.Equal("b", App.scene.uuid);
        }

        [Fact]
        public void Clicks_run_bound_jobs_and_rerender_the_scene()
        {
            // b2's binding leaves out type:'bind' and is still expected to fire. b3's db job has
            // no to.
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'b1',type:'btn'},{_cid:'b2',type:'btn'},{_cid:'b3',type:'btn'},{_cid:'t',type:'text',text:'${n}'}],
                created_bind:[{type:'bind',event:'click',element:'b1',jobs:[{type:'prop',to:'n',from:{from:'one'}}]},
                              {event:'click',element:'b2',jobs:[{type:'prop',to:'n',from:{from:'two'}}]},
                              {type:'bind',event:'click',element:'b3',jobs:[{type:'db',from:{from:1}}]}]}]}");
            // Passing ms 0 checks the rerender straight after the click handler returns, without
            // running any frames.
            Host.Click("b1", 0);
            Assert.Equal("one", Host.Text("t"));
            Host.Click("b2", 0);
            Assert.Equal("two", Host.Text("t"));
            // A job that fails is reported, not dropped.
            Host.Click("b3");
            // Host.Log reads Player.log inside the test folder.
            Assert.Contains("Db.RunJob", Host.Log);
        }

        [Fact]
        public void StopAllEvents_blocks_every_binding_but_the_menu()
        {
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'b1',type:'btn'},{_cid:'scene_el_menu',type:'btn'}],
                created_bind:[{type:'bind',event:'click',element:'b1',jobs:[{type:'prop',to:'n',from:{from:'x'}}]},
                              {type:'bind',event:'click',element:'scene_el_menu',jobs:[{type:'prop',to:'m',from:{from:'y'}}]}]}]}");
            // Set directly on the scene instead of through a job.
            App.scene.stopAllEvents = true;
            Host.Click("b1");
            Host.Click("scene_el_menu");
            // b1's job never ran, so n stays unset.
            Assert.Null(App.scene.props["n"]);
            // scene_el_menu is the only element id that stopAllEvents lets through.
            Assert.Equal("y", (string)App.scene.props["m"]);
        }

        [Fact]
        public void A_scene_job_to_a_scene_hands_it_params_translated_by_t()
        {
            // The stored language setting sys.env.language.1 is 'fr', so t entries with lang 'fr'
            // apply.
            Host.Start(@"{db:{sys:{env:{language:{1:'fr'}}}}, scenes:[{uuid:'a',seq:0},
                {uuid:'b',seq:1,props:{who:{default:'nobody'}},elements:[{_cid:'t',type:'text',text:'${who} ${where}'}]}]}");
            // The t entry replaces only params.where. The passed who overrides b's default of
            // 'nobody'.
            Host.Jobs("[{type:'scene',to:'b',params:{who:'Ann',where:'home'},t:[{lang:'fr',key:'params.where',value:'maison'}]}]");
            Assert.Equal("Ann maison", Host.Text("t"));
        }

        [Fact]
        public void A_scene_job_with_ifs_goes_to_the_first_that_holds_else_to_else()
        {
            Host.Start("{scenes:[{uuid:'a',seq:0,props:{n:{default:5}}},{uuid:'b',seq:1},{uuid:'c',seq:2},{uuid:'d',seq:3}]}");
            // The first branch fails because 5 > 9 is false. The second compares the number 5 with
            // the string '5' and is expected to hold.
            const string jobs = "[{type:'scene',ifs:[{if:{and:[{prop:'n',op:'>',value:9}]},to:'b'},{if:{and:[{prop:'n',op:'==',value:'5'}]},to:'c'}],else:{to:'d'}}]";
            Host.Jobs(jobs);
            Assert.Equal("c", App.scene.uuid);
            // Run again from c, which declares no n, so neither branch holds and else picks d.
            Host.Jobs(jobs);
            Assert.Equal("d", App.scene.uuid);
        }

        [Fact]
        public void A_scene_job_without_target_goes_on_in_order_through_folders()
        {
            // f is a folder. f1 is its child with its own seq 0 under parent_uuid f, and z comes
            // after f by seq.
            Host.Start("{scenes:[{uuid:'a',seq:0},{uuid:'f',seq:1,type:'folder'},{uuid:'f1',seq:0,parent_uuid:'f'},{uuid:'z',seq:2}]}");
            // Going on from a enters folder f and lands on its first child, not on the folder
            // itself.
            Host.Jobs("[{type:'scene'}]");
            Assert.Equal("f1", App.scene.uuid);
            // After the last child of f comes the next top-level seq, z.
            Host.Jobs("[{type:'scene'}]");
            Assert.Equal("z", App.scene.uuid);
            // Targeting a folder also opens its first child.
            Host.Jobs("[{type:'scene',to:'f'}]");
            Assert.Equal("f1", App.scene.uuid);
        }

        [Fact]
        public void An_if_job_runs_then_when_and_and_or_hold_comparing_numbers_as_numbers()
        {
            // An empty condition takes then. The 20 ms transition ends well within Start's 200 ms
            // of frames, so the db job after it has already run and failed when the log is read.
            Host.Start(@"{scenes:[{uuid:'a',seq:0,props:{n:{default:10}},
                created_bind:[{type:'if',if:{},then:{jobs:[{type:'sceneTransition',effects:[{duration:20}]},{type:'db',from:{from:1}}]}}]}]}");
            Assert.Contains("Db.RunJob", Host.Log);
            // {0} is filled by Replace, not by string.Format. and holds for n=10 (10 > 9). or
            // holds only when the added n != 4 entry is present, because n == 1 is false.
            const string job = "{type:'if',if:{and:[{prop:'n',op:'>',value:9}],or:[{prop:'n',op:'==',value:1}{0}]}," +
                               "then:{jobs:[{type:'prop',to:'r',from:{from:'then'}}]},else:{jobs:[{type:'prop',to:'r',from:{from:'else'}}]}}";
            Host.Jobs("[" + job.Replace("{0}", ",{prop:'n',op:'!=',value:4}") + "]");
            Assert.Equal("then", (string)App.scene.props["r"]);
            Host.Jobs("[" + job.Replace("{0}", "") + "]");
            Assert.Equal("else", (string)App.scene.props["r"]);
        }

        [Fact]
        public void A_pack_job_runs_the_jobs_of_the_app_pack_with_that_key()
        {
            // Pack p sets a prop. Pack slow only waits on a 300 ms transition.
            Host.Start(@"{app:{packs:[{_cid:'p',jobs:[{type:'prop',to:'r',from:{from:'packed'}}]},
                {_cid:'slow',jobs:[{type:'sceneTransition',effects:[{duration:300}]}]}]},scenes:[{uuid:'a',seq:0}]}");
            Host.Jobs("[{type:'pack',key:'p'}]");
            Assert.Equal("packed", (string)App.scene.props["r"]);
            // With no frames run, the prop job after the pack must still be waiting on the pack's
            // transition.
            Host.Jobs("[{type:'pack',key:'slow'},{type:'prop',to:'after',from:{from:'yes'}}]", 0);
            Assert.Null(App.scene.props["after"]);
            // 600 ms of frames covers the 300 ms transition.
            EngineLoop.Run(600);
            Assert.Equal("yes", (string)App.scene.props["after"]);
        }

        [Fact]
        public void Plugins_open_over_the_scene_close_themselves_and_wait_for_their_delay()
        {
            Host.Start(@"{plugins:[{id:'m',elements:[{_cid:'mt',type:'text',text:'menu'},{_cid:'mc',type:'btn'}],
                created_bind:[{type:'bind',event:'click',element:'mc',jobs:[{type:'plugin',action:'close',to:'m'}]}]}],
                scenes:[{uuid:'a',seq:0}]}");
            Host.Jobs("[{type:'plugin',action:'open',to:'m'}]");
            Assert.Equal("menu", Host.Text("mt"));
            GeScene menu = GameObject.Find("m").GetComponent<GeScene>();
            // The plugin is the second child of the single root, placed after the scene, so Unity
            // UI draws it on top.
            Assert.Equal("m", EngineLoop.Roots.Single().transform.GetChild(1).gameObject.name);
            Host.Click("mc");
            Assert.Null(GameObject.Find("mt"));
            // The closed plugin keeps stopAllEvents set, and its object is destroyed.
            Assert.True(menu.stopAllEvents);
            Assert.True(menu.gameObject == null);
            // With delay 300 and no frames run, the plugin is not open yet.
            Host.Jobs("[{type:'plugin',action:'open',to:'m',delay:300}]", 0);
            Assert.Null(GameObject.Find("mt"));
            EngineLoop.Run(600);
            Assert.Equal("menu", Host.Text("mt"));
        }

        [Fact]
        public void A_scene_transition_is_awaited_and_a_scene_being_left_is_recycled_after_it()
        {
            // A transition in created_bind does not block the frames that run its effects.
            Assert.True(Task.Run(() => Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'t',type:'text'}],
                created_bind:[{type:'sceneTransition',effects:[{target:'t',duration:100,style:{width:9}}]}],
                mounted:[{type:'sceneTransition',effects:[{duration:300,style:{left:50}}]},{type:'prop',to:'after',from:{from:'yes'}}],
                before_destroy:[{type:'sceneTransition',effects:[{target:'t',duration:300,style:{top:70}}]}]},{uuid:'b',seq:1}]}")).Wait(5000));
            GeScene a = App.scene;
            // Start's 200 ms of frames cover created_bind's 100 ms transition but not mounted's
            // 300 ms one, so the prop job after it is still waiting.
            Assert.Null(a.props["after"]);
            EngineLoop.Run(800);
            // The untargeted left:50 effect leaves t at x 50. The width from the created_bind
            // effect is kept in t's config.
            Assert.Equal(50, Host.Position("t").x);
            Assert.Equal(9, (int)a.Elements.GetElement("t").GetConfig()["style"]["width"]);
            Assert.Equal("yes", (string)a.props["after"]);
            // With no frames run, before_destroy's transition has not moved t yet, but b already
            // exists.
            Host.Jobs("[{type:'scene'}]", 0);
            Assert.Equal(0, Host.Position("t").y);
            Assert.NotNull(GameObject.Find("b"));
            EngineLoop.Run(800);
            // a is recycled only after its 300 ms leave transition ends, with t at y 70.
            Assert.Equal(70, a.Elements.GetElement("t").gameObject.transform.localPosition.y);
            Assert.True(a.gameObject == null);
        }

        [Fact]
        public void A_scene_transition_with_useAsync_lets_the_next_jobs_run_at_once()
        {
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'t',type:'text'}],
                mounted:[{type:'sceneTransition',useAsync:true,effects:[{target:'t',duration:300,style:{left:50}}]},{type:'prop',to:'after',from:{from:'yes'}}]}]}");
            // useAsync lets the prop job run without waiting, so after is set while t is still at
            // x 0.
            Assert.Equal("yes", (string)App.scene.props["after"]);
            Assert.Equal(0, Host.Position("t").x);
            EngineLoop.Run(800);
            Assert.Equal(50, Host.Position("t").x);
        }

        [Fact]
        public void A_webview_job_opens_its_url_translated_and_an_empty_one_opens_nothing()
        {
            Host.Start("{db:{sys:{env:{language:{1:'fr'}}}},scenes:[{uuid:'a',seq:0}]}");
            // The French URL replaces the English one, and the empty URL adds no line to Output.
            Host.Jobs("[{type:'webview',openURL:'https://example.org/en',t:[{lang:'fr',key:'openURL',value:'https://example.org/fr'}]},{type:'webview',openURL:''}]");
            Assert.Equal("OpenURL https://example.org/fr", Host.Output.ToString().Trim());
        }

        [Fact]
        public void A_watch_fills_a_prop_from_the_store_and_follows_db_jobs()
        {
            // The watch copies store path s.v into prop v. A db job that writes s.v updates the
            // text.
            Host.Start("{db:{s:{v:1}},scenes:[{uuid:'a',seq:0,watch:[{_cid:'w',from:'s.v',to:'v'}],elements:[{_cid:'t',type:'text',text:'v=${v}'}]}]}");
            Assert.Equal("v=1", Host.Text("t"));
            Host.Jobs("[{type:'db',to:'s.v',from:{from:2}}]");
            Assert.Equal("v=2", Host.Text("t"));
        }
    }
}
