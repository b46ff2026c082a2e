/*
 * Wraps Unity's Resources.Load and puts a fixed folder in front of each name: Config text, Sprite,
 * Prefab/Piece, Prefab/Effect and Audio. LoadPrefab joins the caller's path and name as given, so
 * the path needs its own trailing slash.
 */
using UnityEngine;

// 资源读取：路径是和场景/预制体约定好的
public static class ResourceHelper
{
    public static string LoadConfigString(string name)
    {
        // A missing asset makes Load return null, so reading .text then throws.
        return Resources.Load<TextAsset>("Config/" + name).text;
    }

    public static Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>("Sprite/" + name);
    }

    public static GameObject LoadPrefab(string path, string name)
    {
        return Resources.Load<GameObject>(path + name);
    }

    public static GameObject LoadPiecePrefab(string name)
    {
        return Resources.Load<GameObject>("Prefab/Piece/" + name);
    }

    public static GameObject LoadEffectPrefab(string name)
    {
        return Resources.Load<GameObject>("Prefab/Effect/" + name);
    }

    public static AudioClip LoadAudio(string file)
    {
        return Resources.Load<AudioClip>("Audio/" + file);
    }
}
