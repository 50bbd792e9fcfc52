// Stand-in for the audio toolkit's AudioController: no sound; it keeps what plays by id, a log, and category volumes.
using System.Collections.Generic;
using UnityEngine;

public class AudioCategory
{
    public float Volume { get; set; } = 1;
}

public class AudioController : MonoBehaviour
{
    public static readonly HashSet<string> Playing = new HashSet<string>();
    public static readonly List<string> Log = new List<string>();
    static readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

    public static void Play(string audioID)
    {
        Playing.Add(audioID);
        Log.Add(audioID);
        Debug.Log("Sound " + audioID);
    }

    public static void Stop(string audioID) { Playing.Remove(audioID); }

    public static bool IsPlaying(string audioID) { return Playing.Contains(audioID); }

    public static AudioCategory GetCategory(string name)
    {
        if (!categories.ContainsKey(name)) categories[name] = new AudioCategory();
        return categories[name];
    }
}
