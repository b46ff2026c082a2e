/*
 * Loads the lang_list config once at construction into a table keyed by each item's key, then
 * looks up text for the current language, which starts as "en" and is switched by ChangeLang.
 */
using System.Collections.Generic;
using LitJson;

// 多语言：Config/lang_list 是 LangItem 的数组
public class LangManager
{
    private Dictionary<string, LangItem> items = new Dictionary<string, LangItem>();
    private string lang = "en";

    public LangManager()
    {
        LangItem[] list = JsonMapper.ToObject<LangItem[]>(ResourceHelper.LoadConfigString("lang_list"));
        for (int i = 0; i < list.Length; i++)
        {
            // A later item with the same key replaces the earlier one.
            items[list[i].key] = list[i];
        }
    }

    public void ChangeLang(string lang)
    {
        this.lang = lang;
    }

    // 找不到翻译时返回 key
    public string GetTranslation(string key)
    {
        LangItem item;
        string text;
        if (key != null && items.TryGetValue(key, out item) && item.translations != null && item.translations.TryGetValue(lang, out text))
        {
            return text;
        }
        return key;
    }
}
