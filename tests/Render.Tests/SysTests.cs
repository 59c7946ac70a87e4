/*
 * Checks the sys job commands through Host against a shared story game. Each test sends a sys
 * command and asserts on three things: the live scene, the values stored in Db, and sys.json in
 * Host.Folder. Saving and loading are traced through scene changes and stopped audio. Volume,
 * language, resolution and cg commands are checked by what they store and show. The last test
 * starts Host again on the same folder to show that a save outlives a restart.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes;
using UnityEngine;
using Xunit;

namespace Render.Tests
{
    public class SysTests
    {
        /// <summary>
        /// Scene a plays bgm. Scene b watches story.day into day, and its before_create job sets
        /// story.day to 5, so entering b shows day 5 unless db jobs are skipped.
        /// </summary>
        private const string Story = @"{db:{sys:{},story:{day:1}},scenes:[{uuid:'a',seq:0,elements:[{_cid:'bgm',type:'music',url:'a.ogg'}]},
            {uuid:'b',seq:1,watch:[{_cid:'w',from:'story.day',to:'day'}],before_create:[{type:'db',to:'story.day',from:{from:5}}],
             elements:[{_cid:'t',type:'text',text:'day ${day}'}]}]}";

        /// <summary>
        /// Wraps a single sys command in a job array. args default to an empty object.
        /// </summary>
        private static string Sys(string command, string args = "{}")
        {
            return "[{type:'sys',command:'" + command + "',args:" + args + "}]";
        }

        [Fact]
        public void Save_records_scene_sounds_and_progress_and_load_brings_them_back_skipping_db_jobs()
        {
            Host.Start(Story);
            Host.Jobs("[{type:'scene'}]");
            Assert.Equal("day 5", Host.Text("t"));
            Host.Jobs("[{type:'db',to:'story.day',from:{from:7}}]");
            Assert.Equal("day 7", Host.Text("t"));
            // HasSaveKey returns the stored record, whose currentSceneUuid is the scene that was
            // current at the save.
            Host.Jobs(Sys("save", "{key:'s1'}"));
            Assert.Equal("b", (string)Db.HasSaveKey("s1")["currentSceneUuid"]);
            Assert.Contains("\"s1\"", File.ReadAllText(Path.Combine(Host.Folder, "sys.json")));
            // Changes made after the save: day becomes 9 and bgm is stopped. The load is expected
            // to undo both.
            Host.Jobs("[{type:'db',to:'story.day',from:{from:9}},{type:'audio',action:'stopList',payload:{stopList:['bgm']}}]");
            GeScene before = App.scene;
            // The load builds a new scene with SkipDBJob set, so b's before_create does not
            // overwrite day. The text shows the saved 7, and bgm, which was started in a, plays
            // again.
            Host.Jobs(Sys("load", "{key:'s1'}"));
            Assert.NotSame(before, App.scene);
            Assert.True(App.scene.SkipDBJob);
            Assert.Equal("day 7", Host.Text("t"));
            Assert.True(Host.Audio("bgm").isPlaying);
        }

        [Fact]
        public void Loading_a_missing_key_changes_nothing_and_emptySave_drops_the_saves()
        {
            Host.Start(Story);
            Host.Jobs(Sys("save", "{key:'s1'}"));
            GeScene before = App.scene;
            // s2 was never saved, so the scene stays the same object and the miss is written to
            // the log.
            Host.Jobs(Sys("load", "{key:'s2'}"));
            Assert.Same(before, App.scene);
            Assert.Contains("a have no load record, not found key=s2", Host.Log);
            // emptySave removes s1 both from Db and from sys.json.
            Host.Jobs(Sys("emptySave"));
            Assert.Null(Db.HasSaveKey("s1"));
            Assert.DoesNotContain("s1", File.ReadAllText(Path.Combine(Host.Folder, "sys.json")));
        }

        [Fact]
        public void Music_and_sound_commands_store_the_volume_and_scale_playing_audio_of_that_type()
        {
            // The stored music volume of 0.5 scales m's own 0.8, giving 0.4.
            Host.Start(@"{db:{sys:{env:{music:{1:0.5}}}},scenes:[{uuid:'a',seq:0,elements:[{_cid:'m',type:'music',url:'m.ogg',volume:0.8},{_cid:'s',type:'sound',url:'s.ogg'}]}]}");
            Assert.Equal(0.4f, Host.Audio("m").volume, 3);
            // 0.25 is stored under sys.env.music.1, and m becomes 0.8 × 0.25 = 0.2. The sound s is
            // untouched by a music command.
            Host.Jobs(Sys("music", "{volume:0.25}"));
            Assert.Equal(0.25f, (float)Db.Get("sys.env.music.1"));
            Assert.Equal(0.2f, Host.Audio("m").volume, 3);
            Assert.Equal(1f, Host.Audio("s").volume);
            Host.Jobs(Sys("sound", "{volume:0.5}"));
            // s has no volume of its own, so it takes the 0.5 as it is.
            Assert.Equal(0.5f, Host.Audio("s").volume);
        }

        [Fact]
        public void The_language_command_changes_and_stores_the_locale_and_builds_the_language_plugin_again()
        {
            Host.Start(@"{plugins:[{id:'language',elements:[{_cid:'hello',type:'text',text:'Hello',t:[{lang:'fr',key:'text',value:'Bonjour'}]},{_cid:'fr',type:'btn'}],
                created_bind:[{type:'bind',event:'click',element:'fr',jobs:[{type:'sys',command:'language',args:{code:'fr'}}]}]}],scenes:[{uuid:'a',seq:0}]}");
            Host.Jobs("[{type:'plugin',action:'open',to:'language'}]");
            Assert.Equal("Hello", Host.Text("hello"));
            // Kept to show that the language command replaces the plugin object.
            GameObject plugin = GameObject.Find("language");
            // The click sets I18n.locale and stores it. The old plugin is destroyed and a new one
            // is built that shows the French text.
            Host.Click("fr");
            Assert.Equal("fr", I18n.locale);
            Assert.Equal("fr", (string)Db.Get("sys.env.language.1"));
            Assert.True(plugin == null);
            Assert.Equal("Bonjour", Host.Text("hello"));
        }

        [Fact]
        public void Resolution_reload_exit_and_initDb_act_on_the_app()
        {
            Host.Start(Story);
            // The output line reports the size with fullscreen False for this type.
            Host.Jobs(Sys("resolution", "{type:1,width:800,height:600}"));
            Assert.Equal(800, (int)Db.Get("sys.env.resolutionWidth.1"));
            Assert.Contains("SetResolution 800x600 fullscreen=False", Host.Output.ToString());
            Host.Jobs("[{type:'db',to:'story.day',from:{from:3}}]");
            // initDb returns story.day to the game file's value of 1, undoing the 3.
            Host.Jobs(Sys("initDb"));
            Assert.Equal(1, (int)Db.Get("story.day"));
            GeScene before = App.scene;
            AudioSource music = Host.Audio("bgm");
            // reload stops playing music and builds the first scene, a, as a new object.
            Host.Jobs(Sys("reload"));
            Assert.False(music.isPlaying);
            Assert.NotSame(before, App.scene);
            Assert.Equal("a", App.scene.uuid);
            Host.Jobs(Sys("exit"));
            Assert.True(EngineLoop.quit);
        }

        [Fact]
        public void Cg_commands_open_store_and_empty_the_cg()
        {
            Host.Start(@"{db:{sys:{cg:{c1:true}}},scenes:[{uuid:'a',seq:0,watch:[{_cid:'w',from:'sys.env.cg.1',to:'cg'}],
                elements:[{_cid:'t',type:'text',text:'cg ${cg}'}]},{uuid:'gallery',seq:1}]}");
            // cgOpen writes open into sys.env.cg.1, which the watch shows as cg 1.
            Host.Jobs(Sys("cgOpen", "{open:1}"));
            Assert.Equal("cg 1", Host.Text("t"));
            Host.Jobs(Sys("emptyCg"));
            // emptyCg leaves sys.cg as an empty object rather than removing it.
            Assert.Empty((JObject)Db.Get("sys.cg"));
            GeScene before = App.scene;
            // cg goes to the scene whose uuid is key and stops events on the scene it leaves.
            Host.Jobs(Sys("cg", "{key:'gallery'}"));
            Assert.True(before.stopAllEvents);
            Assert.Equal("gallery", App.scene.uuid);
        }

        [Fact]
        public void A_delayed_command_runs_after_its_delay_and_an_unknown_one_is_logged()
        {
            Host.Start(Story);
            // With a 300 ms delay and no frames run, nothing has been stored yet.
            Host.Jobs("[{type:'sys',command:'cgOpen',delay:300,args:{open:2}}]", 0);
            Assert.Null(Db.Get("sys.env.cg.1"));
            EngineLoop.Run(600);
            Assert.Equal(2, (int)Db.Get("sys.env.cg.1"));
            Host.Jobs(Sys("fly"));
            // The log shows the command name capitalized, as Fly.
            Assert.Contains("Not support sys command Fly", Host.Log);
        }

        [Fact]
        public void A_save_comes_back_after_the_player_starts_again()
        {
            Host.Start(Story);
            Host.Jobs("[{type:'scene'}]");
            Host.Jobs(Sys("save", "{key:'s1'}"));
            // Start reinstalls an empty Db. The save can only come back from sys.json in the same
            // folder, and the new start begins at a.
            Host.Start(Story, Host.Folder);
            Assert.Equal("a", App.scene.uuid);
            Host.Jobs(Sys("load", "{key:'s1'}"));
            Assert.Equal("b", App.scene.uuid);
            // The saved day 5 is restored along with scene b.
            Assert.Equal("day 5", Host.Text("t"));
        }
    }
}
