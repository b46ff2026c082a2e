/*
 * Maps event names to tracker tokens read from the adjust_events config. Init must run once before
 * any lookup. A name with no mapping is returned unchanged.
 */
using System.Collections.Generic;
using LitJson;

public class AdjustTrackName
{
    private static Dictionary<string, string> dic = new Dictionary<string, string>();

    public static void Init()
    {
        string adjustEventString = ResourceHelper.LoadConfigString("adjust_events");

        AdjustEventJson adjustEventJson = JsonMapper.ToObject<AdjustEventJson>(adjustEventString);
        // The loop counts the id array but indexes name and param in step with it, so all three
        // need the same length. Dictionary.Add throws on a repeated name, which includes any
        // second call to Init.
        for (int i = 0; i < adjustEventJson.id.Length; i++)
        {
            dic.Add(adjustEventJson.name[i], adjustEventJson.param[i]);
        }
    }

    public static string GetAdjustTrackName(string eventName)
    {
        if (dic.ContainsKey(eventName))
        {
            return dic[eventName];
        }
        else
        {
            return eventName;
        }
    }
}
