using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Does Unity's part: loads the menu, runs the frames with the typed input held,
// and prints the screen as text after each command.
Scenes.Register();
SceneManager.LoadScene("Menu");
Run(1);
Print();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    if (int.TryParse(words[0], out int frames))
    {
        Run(frames);
    }
    else if (words[0] == "hold")
    {
        foreach (var axis in words.Skip(1).Select(word => word.Split('=')))
        {
            Engine.axes[axis[0]] = float.Parse(axis[1]);
        }
    }
    else if (words[0] == "mouse" && words.Length == 3)
    {
        Engine.mouse = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f);
    }
    else if (words[0] == "press" && words.Length == 2)
    {
        Engine.pressed.Add(words[1]);
        Run(1);
    }
    else if (words[0] == "click" && words.Length > 1)
    {
        //what a UI button does: the public method of that name on the scene's scripts
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            script.GetType().GetMethod(words[1])?.Invoke(script, words.Skip(2).ToArray());
        }
        Run(1);
    }
    else
    {
        Console.WriteLine("unknown command: " + line);
        continue;
    }
    Print();
}

void Run(int frames)
{
    for (int i = 0; i < frames && !Engine.quit; i++)
    {
        Engine.Step();
    }
}

//a line for each active object: name, tag, place, angle and what its parts show
void Print()
{
    Console.WriteLine($"-- {Engine.scene} {Time.time:0.00}s");
    foreach (var o in Engine.Objects())
    {
        var t = o.transform;
        string show = $"{o.name} [{o.tag}] ({t.position.x:0.00}, {t.position.y:0.00}) {MathF.Atan2(-t.up.x, t.up.y) * 180f / MathF.PI:0}deg";
        var text = o.GetComponent<Text>();
        if (text != null) show += $" \"{text.text}\" {Show(text.color)}";
        var image = o.GetComponent<Image>();
        if (image != null) show += $" image {image.rectTransform.sizeDelta.x:0.#}x{image.rectTransform.sizeDelta.y:0.#} {Show(image.color)}{(image.enabled ? "" : " hidden")}";
        var sprite = o.GetComponent<SpriteRenderer>();
        if (sprite != null) show += " sprite " + Show(sprite.color);
        var audio = o.GetComponent<AudioSource>();
        if (audio != null) show += $" {audio.clip?.name ?? "no clip"} pitch {audio.pitch:0.00} volume {audio.volume:0.00}";
        Console.WriteLine(show);
    }
}

string Show(Color c) => $"rgba({c.r:0.00}, {c.g:0.00}, {c.b:0.00}, {c.a:0.00})";
