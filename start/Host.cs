/*
 * The host's part of the Unity player: it sets up what the game's first scene holds, a root
 * "GameStart" object (with an "AudioGo" child holding the background and UI AudioSources, a few
 * colours for GameStart.colorList, the wardrobe's tab group and the closed ranking list) and a root
 * "AndroidEvent" object, then runs frames and carries out the commands a player gives. Program runs
 * it from standard input; the tests drive it alike.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Starts the first scene anew; GameStart's Awake starts every manager.
    /// </summary>
    public void Boot()
    {
        Engine.Reset();
        GameObject gameStart = new GameObject("GameStart");
        gameStart.SetActive(false);
        GameObject audio = new GameObject("AudioGo");
        audio.transform.SetParent(gameStart.transform, false);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioSource>();
        gameStart.AddComponent<GameStart>().colorList.AddRange(new[]
        {
            new Color32(255, 82, 82, 255), new Color32(64, 196, 255, 255), new Color32(255, 214, 0, 255), new Color32(105, 240, 174, 255),
        });
        // The wardrobe's outer/inner tabs form one group with the outer tab on, and the battle's
        // ranking list starts closed.
        Transform tabs = gameStart.transform.Find("Canvas/MenuPanel/ButtomPin/ClothPage/SeletTgl");
        ToggleGroup group = tabs.gameObject.AddComponent<ToggleGroup>();
        tabs.Find("tgl_Innter").GetComponent<Toggle>().group = group;
        Toggle outTab = tabs.Find("tgl_Out").GetComponent<Toggle>();
        outTab.group = group;
        outTab.isOn = true;
        gameStart.transform.Find("Canvas/MainPanel/RigthTopPin/trs_Ranking/img_BG/Scroll View").gameObject.SetActive(false);
        gameStart.SetActive(true);
        new GameObject("AndroidEvent").AddComponent<AndroidEvent>();
    }

    /// <summary>
    /// Runs frames of the given length for the given game time.
    /// </summary>
    public void Frames(float seconds, float frame = 1f / 60)
    {
        for (float t = 0; t < seconds - frame / 2; t += frame)
        {
            Engine.Step(frame);
        }
    }

    /// <summary>
    /// Carries out one command and returns what it prints:
    /// tap PATH, down/drag/up PATH X Y, key KEY, unkey KEY, type PATH TEXT, show PATH.
    /// </summary>
    public string Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            return "usage: tap|down|drag|up|key|unkey|type|show ...";
        }
        if (words[0] == "key" || words[0] == "unkey")
        {
            KeyCode key;
            if (!Enum.TryParse(words[1], true, out key))
            {
                return "no such key: " + words[1];
            }
            Input.SetKey(key, words[0] == "key");
            return string.Empty;
        }
        // The path is the longest run of words that names an object, so that names with spaces
        // ("Scroll View") work; what follows it is the command's argument.
        string rest = words[1].Trim();
        GameObject go = null;
        for (int end = rest.Length; end > 0 && go == null; end = rest.LastIndexOf(' ', end - 1))
        {
            go = Engine.Find(rest.Substring(0, end));
            if (go != null)
            {
                words = new[] { words[0], rest.Substring(0, end).Trim('/'), end < rest.Length ? rest.Substring(end + 1) : string.Empty };
            }
        }
        if (go == null)
        {
            return "no such object: " + rest;
        }
        switch (words[0])
        {
            case "show":
                StringBuilder screen = new StringBuilder();
                Show(go, words[1], screen);
                return screen.ToString();
            case "tap":
                return Tap(go) ? string.Empty : "not tapped: " + words[1];
            case "type":
                InputField field;
                if (!go.activeInHierarchy || !go.TryGetComponent(out field))
                {
                    return "not typed: " + words[1];
                }
                field.text = words[2];
                return string.Empty;
            case "down":
            case "drag":
            case "up":
                return Point(go, words[0], words[2]) ? string.Empty : "not pointed: " + words[1];
        }
        return "no such command: " + words[0];
    }

    private static bool Tap(GameObject go)
    {
        Button button;
        Toggle toggle;
        if (!go.activeInHierarchy)
        {
            return false;
        }
        if (go.TryGetComponent(out button) && button.interactable)
        {
            button.onClick.Invoke();
            return true;
        }
        if (go.TryGetComponent(out toggle) && toggle.interactable)
        {
            if (!toggle.isOn || toggle.group == null || toggle.group.allowSwitchOff)
            {
                toggle.isOn = !toggle.isOn;
            }
            return true;
        }
        return false;
    }

    private static bool Point(GameObject go, string kind, string at)
    {
        string[] xy = at.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        if (!go.activeInHierarchy || xy.Length != 2 || !float.TryParse(xy[0], out x) || !float.TryParse(xy[1], out y))
        {
            return false;
        }
        PointerEventData data = new PointerEventData { position = new Vector2(x, y) };
        foreach (MonoBehaviour handler in go.GetComponents<MonoBehaviour>())
        {
            if (kind == "down" && handler is IPointerDownHandler)
            {
                ((IPointerDownHandler)handler).OnPointerDown(data);
            }
            else if (kind == "drag" && handler is IDragHandler)
            {
                ((IDragHandler)handler).OnDrag(data);
            }
            else if (kind == "up" && handler is IPointerUpHandler)
            {
                ((IPointerUpHandler)handler).OnPointerUp(data);
            }
        }
        return true;
    }

    /// <summary>
    /// The stand-in of the screen: each active Text under the object, with its path.
    /// </summary>
    private static void Show(GameObject go, string path, StringBuilder screen)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        foreach (Text text in go.GetComponents<Text>())
        {
            if (text.enabled)
            {
                screen.Append(path).Append(": ").Append(text.text.Replace("\n", "\\n")).Append('\n');
            }
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, path + "/" + child.name, screen);
        }
    }
}
