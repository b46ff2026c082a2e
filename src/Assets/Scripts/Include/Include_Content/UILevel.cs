/*
 * Shows the player's saved level number with a translated prefix each time the object is enabled,
 * and moves a progress slider whenever a level progress event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevel : MonoBehaviour
{
    private Text levelText;

    private Slider LevelProgressSlider;

    void Awake()
    {
        LevelProgressSlider = transform.Find("LevelProgressSlider").GetComponent<Slider>();

        levelText = transform.Find("LevelText").GetComponent<Text>();
    }

    void OnEnable()
    {
        ShowLevel(Global.Singleton.saveManager.playerData.level.GetValue());
    }

    // Use this for initialization
    void Start()
    {
        EventManager.StartListening(EVENT_TYPE.OnLevelProgressChange, UILevelProgress);
    }

    public void ShowLevel(int num) {//设置关卡显示
        this.levelText.text = Global.Singleton.langManager.GetTranslation("main_4") + " " + num;
    }

    private void UILevelProgress(object t) {
        // The event payload must be a boxed float; any other type makes this cast throw an
        // InvalidCastException.
        LevelProgressSlider.value =(float) t;
    }
}
