// Stand-in for NativeShare (yasirkula's sharing plug-in): Share() prints and records what would be shared.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public static readonly List<NativeShare> Shared = new List<NativeShare>();

    public readonly List<string> Files = new List<string>();
    public string Subject = string.Empty;
    public string Text = string.Empty;

    public NativeShare AddFile(string filePath, string mime = null) { Files.Add(filePath); return this; }
    public NativeShare SetSubject(string subject) { Subject = subject ?? string.Empty; return this; }
    public NativeShare SetText(string text) { Text = text ?? string.Empty; return this; }

    /// <summary>
    /// Unlike the plug-in, no share sheet opens; the request is only recorded and logged.
    /// </summary>
    public void Share()
    {
        Shared.Add(this);
        Debug.Log("NativeShare: \"" + Subject + "\" \"" + Text + "\" files: " + string.Join(", ", Files));
    }
}
