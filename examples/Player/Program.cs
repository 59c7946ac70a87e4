// The host: plays a game in the engine stand-in and prints its screen as text.
// Arguments: the folder holding Save_Draft.json (default: StreamingAssets beside the program), and
// the persistent-data folder (default: Render under the user's local application data).
// Input, a command a line: click <_cid>, wait <ms>, quit.
using System;
using System.Collections.Generic;
using System.IO;
using Render;
using UnityEngine;
using UnityEngine.UI;

Application.streamingAssetsPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Render");
Directory.CreateDirectory(Application.persistentDataPath);

new GameObject("App").AddComponent<App>();
EngineLoop.Run(300);
PrintScreen();

string line;
while (!EngineLoop.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1].Trim() : "";
    switch (words[0])
    {
        case "click":
            // As the engine's event system does for a click on that GameObject.
            Button button = GameObject.Find(argument)?.GetComponent<Button>();
            if (button == null) Console.WriteLine("no button " + argument);
            button?.onClick.Invoke();
            EngineLoop.Run(300);
            break;
        case "wait":
            EngineLoop.Run(int.TryParse(argument, out int milliseconds) ? milliseconds : 0);
            break;
        case "quit":
            return;
        default:
            Console.WriteLine("commands: click <_cid>, wait <ms>, quit");
            continue;
    }

    PrintScreen();
}

// One line per active GameObject, indented under its parent: name, text, sprite, audio clip and
// whether it plays, alpha when not 1, and position.
void PrintScreen()
{
    Console.WriteLine("--- screen");
    foreach (GameObject root in EngineLoop.Roots)
    {
        Print(root.transform, 0);
    }
}

void Print(Transform transform, int depth)
{
    GameObject gameObject = transform.gameObject;
    if (!gameObject.activeSelf) return;
    List<string> parts = new List<string> { new string(' ', depth * 2) + gameObject.name };
    string text = gameObject.GetComponent<Text>()?.text;
    if (!string.IsNullOrEmpty(text)) parts.Add("\"" + text + "\"");
    Sprite sprite = gameObject.GetComponent<Image>()?.sprite;
    if (sprite != null) parts.Add("sprite=" + sprite.name);
    AudioSource audio = gameObject.GetComponent<AudioSource>();
    if (audio != null) parts.Add(FormattableString.Invariant($"clip={audio.clip?.name} {(audio.isPlaying ? "playing" : "stopped")} volume={audio.volume}"));
    float alpha = gameObject.GetComponent<CanvasGroup>()?.alpha ?? 1f;
    if (alpha != 1f) parts.Add(FormattableString.Invariant($"alpha={alpha}"));
    parts.Add(FormattableString.Invariant($"({transform.localPosition.x:0.##}, {transform.localPosition.y:0.##})"));
    Console.WriteLine(string.Join(" ", parts));
    for (int i = 0; i < transform.childCount; i++)
    {
        Print(transform.GetChild(i), depth + 1);
    }
}
