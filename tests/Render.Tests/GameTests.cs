/*
 * Checks the parts beneath the scenes: Game's scene tree (next and possible next scenes, plugins,
 * nesting), game loading through Host, I18n lookup order, GeSceneHelper's prop filling and element
 * formatting, the job factory and selector, the scene state machine and sys command parsing. Tree
 * is one Game shared by the whole class. I18n and App.options are static, so each test sets the
 * state it reads before reading it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes.Helpers;
using Render.Scenes.Jobs;
using Render.Scenes.Jobs.DefaultJob;
using Render.Scenes.Jobs.SysJob;
using Render.Scenes.Lifecycle;
using Render.Scenes.Lifecycle.States;
using Render.Utils;
using Xunit;

namespace Render.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Tree holds scene a, then folder f with f1 and f2, then options scene o. Scene o's
        /// created_bind has a click binding with a scene job to b1, plus a scene job with ifs to b2
        /// and else to z. Inside o, b1 holds b1a and b2 is an empty folder. Scene z comes last by
        /// seq.
        /// </summary>
        private static readonly Game Tree = new Game(JObject.Parse(@"{plugins:[{id:'m'}], scenes:[
            {uuid:'a',seq:0}, {uuid:'f',seq:1,type:'folder'}, {uuid:'f1',seq:0,parent_uuid:'f'}, {uuid:'f2',seq:1,parent_uuid:'f'},
            {uuid:'o',seq:2,type:'options',created_bind:[{event:'click',jobs:[{type:'scene',to:'b1'}]},{type:'scene',ifs:[{to:'b2'}],else:{to:'z'}}]},
            {uuid:'b1',seq:0,parent_uuid:'o',type:'folder'}, {uuid:'b1a',seq:0,parent_uuid:'b1'}, {uuid:'b2',seq:1,parent_uuid:'o',type:'folder'},
            {uuid:'z',seq:3}]}"));

        private static string Next(string uuid)
        {
            // Null when NextScene finds no scene after the one given.
            return (string)Tree.NextScene(Tree.FindSceneByUuid(uuid))?["uuid"];
        }

        [Fact]
        public void The_sample_game_starts_at_the_title_and_its_start_button_opens_the_story()
        {
            // The relative path resolves against the current directory when the tests run.
            Host.Start(File.ReadAllText(Path.Combine("Sample", "Save_Draft.json")));
            Assert.Equal("Start", Host.Text("start_btn"));
            Host.Click("start_btn");
            Assert.Equal("Day 1: Mara walks along the shore.", Host.Text("shore_text"));
        }

        [Fact]
        public void Loading_a_game_formats_templates_themes_order_lifecycles_and_plugins()
        {
            // Template tpl with layout wide adds the frame element. Class big takes left 5 and
            // zIndex 2 from theme dark, while t keeps its own top 7. The plugin without id is left
            // out of the formatted game, and the prop job limited to renderOnSceneType other is
            // dropped from mounted.
            Host.Start(@"{templates:{tpl:{wide:{elements:[{_cid:'frame',type:'img'}]}}}, themes:{dark:{big:{style:{left:5,zIndex:2}}}},
                plugins:[{id:'m'},{name:'no id'}],
                scenes:[{uuid:'a',seq:0,template:'tpl',layout:'wide',theme:'dark',
                  elements:[{_cid:'t',type:'text',classes:['big'],style:{top:7}},{_cid:'bg',type:'bg',style:{zIndex:5}}],
                  mounted:[{type:'prop',to:'p',from:{from:'kept'}},{type:'prop',to:'q',from:{from:'x'},renderOnSceneType:'other'}]}]}");
            JObject scene = App.game.FindSceneByUuid("a");
            // The asserted order is bg, then the template's frame, then t, which is index 2 in the
            // checks below.
            Assert.Equal(new[] { "bg", "frame", "t" }, scene["elements"].Select(e => (string)e["_cid"]));
            Assert.Equal(5, (int)scene["elements"][2]["style"]["left"]);
            Assert.Equal(7, (int)scene["elements"][2]["style"]["top"]);
            Assert.Single(scene["mounted"]);
            Assert.Single(App.game.GetGameJson()["plugins"]);
            Assert.Equal(2, App.game.GetRawGameJson()["plugins"].Count());
            // The one remaining mounted job copied its from.from value into prop p.
            Assert.Equal("kept", (string)App.scene.props["p"]);
        }

        [Fact]
        public void NextScene_follows_siblings_folders_and_branches_to_the_end()
        {
            // Scene a gives f1 because a's next sibling is folder f, which is entered at its first
            // child. Scene f2 gives o because leaving a folder's last child goes on to the
            // parent's next sibling. Scene b1a gives z because a branch under o does not run into
            // b2 but continues after o. Scene z is last, so it gives null.
            Assert.Equal("f1", Next("a"));
            Assert.Equal("f2", Next("f1"));
            Assert.Equal("o", Next("f2"));
            Assert.Equal("z", Next("b1a"));
            Assert.Null(Next("z"));
        }

        [Fact]
        public void MaybeNextScenes_gives_the_next_scene_or_every_scene_job_target()
        {
            // A plain scene gives only its next scene. Scene o gives every scene-job target in
            // created_bind, in order: b1 from the click binding, b2 from ifs and z from else.
            Assert.Equal(new[] { "o" }, Tree.MaybeNextScenes(Tree.FindSceneByUuid("f2")).Select(s => (string)s["uuid"]));
            Assert.Equal(new[] { "b1", "b2", "z" }, Tree.MaybeNextScenes(Tree.FindSceneByUuid("o")).Select(s => (string)s["uuid"]));
        }

        [Fact]
        public void Plugins_and_nesting_are_found()
        {
            Assert.NotNull(Tree.FindPluginByUuid("m"));
            Assert.Null(Tree.FindPluginByUuid("n"));
            // This adds n to the shared Tree for any test that runs later.
            Tree.AddPlugin(JObject.Parse("{id:'n'}"));
            Assert.NotNull(Tree.FindPluginByUuid("n"));
            // b1a lies inside o through b1, but not anywhere inside f.
            Assert.True(Tree.CheckSceneInScene(Tree.FindSceneByUuid("o"), Tree.FindSceneByUuid("b1a")));
            Assert.False(Tree.CheckSceneInScene(Tree.FindSceneByUuid("f"), Tree.FindSceneByUuid("b1a")));
        }

        [Fact]
        public void Trans_takes_the_server_config_then_the_own_t_then_the_fallback()
        {
            I18n.SetConfig(JArray.Parse("[{lang:'fr',key:'hi',value:'salut'}]"));
            JArray own = JArray.Parse("[{lang:'fr',key:'text',value:'coucou'}]");
            // With the locale empty, the fallback wins even though the config has hi.
            I18n.SetLocale("");
            Assert.Equal("hi!", I18n.Trans("hi", own, "hi!"));
            I18n.SetLocale("fr");
            Assert.Equal("salut", I18n.Trans("hi", own, "hi!"));
            // text is not in the config, so it comes from the element's own t entry for fr.
            Assert.Equal("coucou", I18n.Trans("text", own, "hi!"));
            Assert.Equal("hi!", I18n.Trans("title", own, "hi!"));
            // Without a config, the own t entries still translate.
            I18n.SetConfig(null);
            Assert.Equal("coucou", I18n.Trans("text", own, "hi!"));
        }

        [Fact]
        public void SetProps_fills_parameters_over_defaults_and_translates_a_copy()
        {
            I18n.SetConfig(new JArray());
            I18n.SetLocale("fr");
            JObject props = new JObject();
            // Parameters override defaults, so name is Bob and greet's template formats to Hi Bob
            // in props. The returned copy applies the fr translations: greet's default becomes
            // Salut, place from the parameters takes the params.place entry, and who, which has no
            // default, is JSON null.
            JObject translated = GeSceneHelper.SetProps(props,
                JObject.Parse("{name:{default:'Ann'}, greet:{default:'Hi ${name}',t:[{lang:'fr',key:'default',value:'Salut'}]}, who:{}}"),
                JObject.Parse("{name:'Bob',place:'sea'}"), JArray.Parse("[{lang:'fr',key:'params.place',value:'mer'}]"));
            Assert.Equal("Hi Bob", (string)props["greet"]);
            Assert.Equal("Salut", (string)translated["greet"]);
            Assert.Equal("mer", (string)translated["place"]);
            Assert.Equal(JTokenType.Null, translated["who"].Type);
        }

        [Fact]
        public void FormatGameObjData_resolves_percents_and_expressions_but_not_colours()
        {
            App.options = JObject.Parse("{width:1000,height:500}");
            // The app is 1000 by 500. left 50% gives x 500, top =pos keeps the number 30, and
            // width ${w}% formats to 10% and then 100. color 50% stays text, opacity 0.5 becomes
            // style.alpha, and url formats into texture.
            JObject config = JObject.Parse("{url:'${img}.png',style:{left:'50%',top:'=pos',width:'${w}%',color:'50%',opacity:0.5}}");
            GeSceneHelper.FormatGameObjData(config, JObject.Parse("{img:'cat',pos:30,w:10}"));
            Assert.Equal("cat.png", (string)config["texture"]);
            Assert.Equal(500f, JSON.FloatGet(config, "x"));
            Assert.Equal(30f, JSON.FloatGet(config, "y"));
            Assert.Equal(100f, JSON.FloatGet(config, "style.width"));
            Assert.Equal("50%", (string)config["style"]["color"]);
            Assert.Equal(0.5f, JSON.FloatGet(config, "style.alpha"));
        }

        [Fact]
        public void GeJobFactory_builds_by_type_logs_unknown_types_and_leaves_scene_jobs_to_the_scene()
        {
            // A sys config gives GeSysJob, a config without type gives GeDefaultJob, and a scene
            // config gives null, since scene jobs are run by the scene.
            Assert.IsType<GeSysJob>(GeJobFactory.NewJob(JObject.Parse("{type:'sys',command:'save'}")));
            Assert.IsType<GeDefaultJob>(GeJobFactory.NewJob(new JObject()));
            Assert.Null(GeJobFactory.NewJob(JObject.Parse("{type:'scene'}")));
            Host.Start("{scenes:[{uuid:'a',seq:0},{uuid:'b',seq:1}]}");
            // The unknown type nope becomes the class name Render.Scenes.Jobs.NopeJob.GeNopeJob,
            // and the failure is logged rather than thrown.
            GeJobFactory.RunJob(App.scene, JObject.Parse("{type:'nope'}"));
            Assert.Contains("Cannot create new job named Render.Scenes.Jobs.NopeJob.GeNopeJob", Host.Log);
            // RunJobs does carry out the scene job, moving the scene to b.
            GeJobFactory.RunJobs(App.scene, JArray.Parse("[{type:'scene',to:'b'}]"));
            Assert.Equal("b", App.scene.uuid);
        }

        [Fact]
        public void DefaultJobSelector_keeps_the_active_jobs_in_order()
        {
            IJob first = GeJobFactory.NewJob(JObject.Parse("{type:'prop'}"));
            IJob off = GeJobFactory.NewJob(JObject.Parse("{type:'prop',isActive:false}"));
            IJob last = GeJobFactory.NewJob(new JObject());
            // The null entry and the isActive false job are dropped; the rest keep their order.
            Assert.Equal(new[] { first, last }, new DefaultJobSelector().Select(new List<IJob> { first, null, off, last }));
        }

        [Fact]
        public void SceneStateMachine_steps_once_per_NextState_until_cancelled()
        {
            SceneStateMachine machine = new SceneStateMachine();
            List<string> switches = new List<string>();
            machine.OnStateSwitched += (from, to) => switches.Add(from.GetType().Name + ">" + to.GetType().Name);
            // The first NextState has no state before it, so it records no switch.
            machine.NextState(new CreatedState());
            machine.NextState(new MountedState());
            // MoveNext steps once to Mounted, whose StateMachine points back to this machine; with
            // nothing queued it then returns false.
            Assert.True(machine.MoveNext());
            Assert.IsType<MountedState>(machine.Current);
            Assert.Same(machine, machine.Current.StateMachine);
            Assert.False(machine.MoveNext());
            machine.NextState(new DestroyedState());
            // After SetCancel, MoveNext gives false, yet the Mounted to Destroyed switch is still
            // recorded.
            machine.SetCancel();
            Assert.False(machine.MoveNext());
            Assert.Equal(new[] { "CreatedState>MountedState", "MountedState>DestroyedState" }, switches);
        }

        [Fact]
        public void Sys_commands_parse_by_exact_name_and_unknown_ones_give_Default()
        {
            Assert.Equal(GeSysJobType.EmptySave, GeSysJobConfig.Parse("emptySave"));
            // Only exact names match. An unknown name and a numeric string both give Default,
            // unlike Enum.Parse, which accepts numbers.
            Assert.Equal(GeSysJobType.Default, GeSysJobConfig.Parse("fly"));
            Assert.Equal(GeSysJobType.Default, GeSysJobConfig.Parse("3"));
        }
    }
}
