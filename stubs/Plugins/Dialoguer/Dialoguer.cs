// Stand-in for the Dialoguer plugin: Dialoguer, which plays the game's dialogues. A dialogue is
// a list of text nodes (speaker name, text, metadata) read from DialoguerData.txt, the game's
// dialogue data in its plainest form; StartDialogue shows the first node, each ContinueDialogue
// the next, and the one after the last ends the dialogue. Global booleans are kept for the
// game's quests.
//
// DialoguerData.txt is looked for next to the program, then in a src/ folder of the folders
// above the program or the working folder. Its form: '#' starts a comment line, "[Name]" starts
// the dialogue of that DialoguerDialogues name, and each line after it is a node,
// "speaker | text | metadata" (metadata may be left out; "\n" in a text is a line break).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Dialoguer
{
    public const string DataFileName = "DialoguerData.txt";

    public static readonly DialoguerEvents events = new DialoguerEvents();

    static Dictionary<DialoguerDialogues, List<DialoguerTextData>> s_Dialogues;
    static readonly Dictionary<int, bool> s_GlobalBooleans = new Dictionary<int, bool>();
    static List<DialoguerTextData> s_Nodes;
    static int s_NodeIndex;
    static bool s_Running;

    // Loads the dialogues (once) and starts afresh: no dialogue running, every global false.
    public static void Initialize()
    {
        if (s_Dialogues == null)
        {
            s_Dialogues = Load();
        }
        s_Running = false;
        s_Nodes = null;
        s_GlobalBooleans.Clear();
    }

    // Ends a running dialogue at once, then shows the first node of this one. A dialogue with no
    // nodes ends as soon as it starts.
    public static void StartDialogue(DialoguerDialogues dialogue)
    {
        if (s_Dialogues == null)
        {
            s_Dialogues = Load();
        }
        EndDialogue();
        List<DialoguerTextData> nodes;
        if (!s_Dialogues.TryGetValue(dialogue, out nodes))
        {
            Debug.LogWarning("Dialoguer: no dialogue " + dialogue + " in " + DataFileName);
            nodes = new List<DialoguerTextData>();
        }
        s_Nodes = nodes;
        s_NodeIndex = 0;
        s_Running = true;
        events.RaiseStarted();
        ShowNode(nodes);
    }

    // Closes the shown node and shows the next, or ends the dialogue after the last.
    public static void ContinueDialogue()
    {
        if (!s_Running)
        {
            return;
        }
        List<DialoguerTextData> nodes = s_Nodes;
        s_NodeIndex++;
        events.RaiseWindowClose();
        ShowNode(nodes);
    }

    // Cuts the running dialogue off.
    public static void EndDialogue()
    {
        if (!s_Running)
        {
            return;
        }
        s_Running = false;
        s_Nodes = null;
        events.RaiseWindowClose();
        events.RaiseInstantlyEnded();
    }

    public static void SetGlobalBoolean(int booleanId, bool value)
    {
        s_GlobalBooleans[booleanId] = value;
    }

    // A global never set reads false.
    public static bool GetGlobalBoolean(int booleanId)
    {
        bool value;
        s_GlobalBooleans.TryGetValue(booleanId, out value);
        return value;
    }

    // Shows the node at s_NodeIndex of nodes, or ends the dialogue when there is none, unless a
    // handler already ended or replaced the dialogue.
    static void ShowNode(List<DialoguerTextData> nodes)
    {
        if (!s_Running || s_Nodes != nodes)
        {
            return;
        }
        if (s_NodeIndex < nodes.Count)
        {
            events.RaiseTextPhase(nodes[s_NodeIndex]);
            return;
        }
        s_Running = false;
        s_Nodes = null;
        if (nodes.Count == 0)
        {
            events.RaiseWindowClose();
        }
        events.RaiseEnded();
    }

    static Dictionary<DialoguerDialogues, List<DialoguerTextData>> Load()
    {
        string path = FindDataFile();
        if (path == null)
        {
            Debug.LogWarning("Dialoguer: " + DataFileName + " not found; no dialogue has any text");
            return new Dictionary<DialoguerDialogues, List<DialoguerTextData>>();
        }
        return Parse(File.ReadAllLines(path));
    }

    static string FindDataFile()
    {
        string beside = Path.Combine(AppContext.BaseDirectory, DataFileName);
        if (File.Exists(beside))
        {
            return beside;
        }
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", DataFileName);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
        }
        return null;
    }

    static Dictionary<DialoguerDialogues, List<DialoguerTextData>> Parse(string[] lines)
    {
        Dictionary<DialoguerDialogues, List<DialoguerTextData>> dialogues = new Dictionary<DialoguerDialogues, List<DialoguerTextData>>();
        List<DialoguerTextData> current = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                DialoguerDialogues id;
                string name = line.Substring(1, line.Length - 2).Trim();
                if (Enum.TryParse(name, out id))
                {
                    current = new List<DialoguerTextData>();
                    dialogues[id] = current;
                }
                else
                {
                    Debug.LogWarning("Dialoguer: unknown dialogue " + name + " on line " + (i + 1) + " of " + DataFileName);
                    current = null;
                }
                continue;
            }
            if (current == null)
            {
                continue;
            }
            string[] parts = line.Split('|');
            string speaker = parts[0].Trim();
            string text = parts.Length > 1 ? parts[1].Trim().Replace("\\n", "\n") : "";
            string metadata = parts.Length > 2 ? parts[2].Trim() : "";
            current.Add(new DialoguerTextData(speaker, text, metadata, current.Count));
        }
        return dialogues;
    }
}
