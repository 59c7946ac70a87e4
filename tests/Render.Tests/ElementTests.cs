/*
 * Drive whole games through Host. Each test starts a game from inline JSON, then reads back the
 * text, sprite, position or audio source of the GameObject made for an element id, or runs jobs
 * and checks what they change. Timed behaviour, such as an animation, is checked by running
 * EngineLoop frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Render.Tests
{
    public class ElementTests
    {
        [Fact]
        public void Each_element_type_shows_on_the_screen()
        {
            // With a 1000 by 500 app, the img's left of 10% and top of 50% become 100 and 250. The
            // fr entry under sys.env.language, together with the btn's own t entry, yields Aller
            // below. The who default of Ann fills every ${who}, inside the component too.
            Host.Start(@"{app:{width:1000,height:500}, db:{sys:{env:{language:{1:'fr'}}}},
                components:[{id:'card',elements:[{_cid:'card_title',type:'text',text:'${who}'}]}],
                scenes:[{uuid:'a',seq:0,props:{who:{default:'Ann'}},elements:[
                  {_cid:'bg',type:'bg',url:'bg.png'},
                  {_cid:'img',type:'img',url:'${who}.png',style:{left:'10%',top:'50%'}},
                  {_cid:'btn',type:'btn',text:'Go',t:[{lang:'fr',key:'text',value:'Aller'}]},
                  {_cid:'txt',type:'text',text:'Hi ${who}',style:{left:3,top:4}},
                  {_cid:'card',type:'component',component:'card'},
                  {_cid:'anim',type:'animation',frames:['f0.png','f1.png'],interval:40},
                  {_cid:'bgm',type:'music',url:'m.ogg'}]}]}");
            Assert.Equal("bg.png", Host.Sprite("bg"));
            Assert.Equal("Ann.png", Host.Sprite("img"));
            Assert.Equal(new Vector3(100, 250, 0), Host.Position("img"));
            Assert.Equal("Aller", Host.Text("btn"));
            Assert.Equal("Hi Ann", Host.Text("txt"));
            Assert.Equal(new Vector3(3, 4, 0), Host.Position("txt"));
            Assert.Equal("Ann", Host.Text("card_title"));
            // The component's own element is built as a child of the GameObject named card.
            Assert.Equal("card", GameObject.Find("card_title").transform.parent.gameObject.name);
            Assert.True(Host.Audio("bgm").isPlaying);
            Assert.Equal("m.ogg", Host.Audio("bgm").clip.name);
            HashSet<string> frames = new HashSet<string>();
            // Run(30) lasts at least 30 ms and two 16 ms frames, so ten samples span about 300 ms
            // of 40 ms frame switches and must meet both frames.
            for (int i = 0; i < 10; i++)
            {
                frames.Add(Host.Sprite("anim"));
                EngineLoop.Run(30);
            }
            Assert.Equal(new HashSet<string> { "f0.png", "f1.png" }, frames);
        }

        [Fact]
        public void An_inactive_element_and_an_audio_without_url_create_nothing()
        {
            // An element with isActive false and a sound without url make no GameObject, no scene
            // element and no entry in App.audios.
            Host.Start("{scenes:[{uuid:'a',seq:0,elements:[{_cid:'hidden',type:'text',isActive:false},{_cid:'mute',type:'sound'}]}]}");
            Assert.Null(GameObject.Find("hidden"));
            Assert.Null(GameObject.Find("mute"));
            Assert.Empty(App.scene.Elements);
            Assert.Empty(App.audios);
        }

        [Fact]
        public void Element_jobs_patch_activate_play_and_animate_elements()
        {
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'t',type:'text',text:'old'},{_cid:'late',type:'text',text:'late',isActive:false},
                {_cid:'pre',type:'text',text:'raw'},{_cid:'v',type:'voice',url:'v.ogg'}],
                before_mount:[{type:'element',element:'pre',payload:{text:'patched'}}]}]}");
            // The before_mount job has already replaced pre's text by the time Start returns.
            Assert.Equal("patched", Host.Text("pre"));
            Host.Jobs(@"[{type:'element',element:'t',payload:{text:'new',style:{left:'50%'}}},{type:'element',element:'late',payload:{isActive:true}},
                {type:'element',element:'v',action:'pause'},{type:'element',element:'t',payload:{effects:[{duration:0,style:{top:30}}]}}]");
            Assert.Equal("new", Host.Text("t"));
            // No app width is given here, so an x of 960 for left 50% means a width of 1920 is
            // used. The duration 0 effect has set top to 30 by the time Jobs returns.
            Assert.Equal(new Vector3(960, 30, 0), Host.Position("t"));
            Assert.Equal("late", Host.Text("late"));
            Assert.False(Host.Audio("v").isPlaying);
            Host.Jobs("[{type:'element',element:'v',action:'resume'}]");
            Assert.True(Host.Audio("v").isPlaying);
            Host.Jobs("[{type:'element',element:'v',action:'stop'}]");
            // After stop, resume does not restart the voice; only play does.
            Host.Jobs("[{type:'element',element:'v',action:'resume'}]");
            Assert.False(Host.Audio("v").isPlaying);
            Host.Jobs("[{type:'element',element:'v',action:'play'}]");
            Assert.True(Host.Audio("v").isPlaying);
        }

        [Fact]
        public void Audio_jobs_stop_audio_by_type_and_by_id()
        {
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'m',type:'music',url:'m.ogg'},{_cid:'s',type:'sound',url:'s.ogg'},{_cid:'v',type:'voice',url:'v.ogg'}]}]}");
            // stopTypeList stops by element type and stopList by _cid; the voice is in neither
            // list and keeps playing.
            Host.Jobs("[{type:'audio',action:'stopTypeList',payload:{stopTypeList:['music']}},{type:'audio',action:'stopList',payload:{stopList:['s']}}]");
            Assert.False(Host.Audio("m").isPlaying);
            Assert.False(Host.Audio("s").isPlaying);
            Assert.True(Host.Audio("v").isPlaying);
        }

        [Fact]
        public void Audio_outlives_its_scene_and_one_with_the_same_id_replaces_it()
        {
            Host.Start(@"{scenes:[{uuid:'a',seq:0,elements:[{_cid:'m',type:'music',url:'one.ogg'}]},
                {uuid:'b',seq:1,elements:[{_cid:'m',type:'music',url:'two.ogg'}]},{uuid:'c',seq:2}]}");
            AudioSource first = Host.Audio("m");
            // The scene job without to moves on to b, whose m replaces the first: the old source
            // stops, and App.audios holds only the new one with two.ogg.
            Host.Jobs("[{type:'scene'}]");
            Assert.False(first.isPlaying);
            Assert.Equal("two.ogg", Assert.Single(App.audios).GetConfig()["url"]);
            // Scene c has no elements, yet m keeps playing, and its GameObject hangs under App
            // rather than under a scene.
            Host.Jobs("[{type:'scene'}]");
            Assert.True(Host.Audio("m").isPlaying);
            Assert.Equal("App", GameObject.Find("m").transform.parent.gameObject.name);
        }
    }
}
