// The scene "Game" as the Unity scene held it: the objects that carry the project's scripts, named and placed as the
// scripts look them up, with the inspector fields set where the code needs a given object or count. What a real scene
// would hold and nobody set here is a blank placeholder (Fill). The engine holds Awake back until the scene is built,
// then runs it in scene order (ClientApp first).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Every object made by Root during one Build. Build clears it first and ends by running Fill
    /// over each entry.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// A root named "[inspector]" that holds the blank objects made by Blank and the row and page
    /// templates. Being a root, its scripts are filled too.
    /// </summary>
    static GameObject placeholders;
    public static GameObject canvas, basePanel, panel, game;

    /// <summary>
    /// Builds in a fixed order: the roots and the menus with their scripts, then the area builders
    /// that fill them in, and Fill last. The demo branch returns before that final Fill.
    /// </summary>
    public static void Build(string name)
    {
        roots.Clear();
        placeholders = Root("[inspector]");
        if (name != "Game")
        {
            BuildDemo(name);
            return;
        }
        var cameraObj = Root("Main Camera");
        cameraObj.tag = "MainCamera";
        // An orthographic size of 9.6 shows 19.2 world units from the bottom to the top of the
        // screen.
        cameraObj.AddComponent<Camera>().orthographicSize = 9.6f;
        // At z -10 the camera sits in front of the 2D objects at z 0.
        cameraObj.transform.position = new Vector3(0, 0, -10);
        Root("ClientApp").AddComponent<ClientApp>();
        Root("EventSystem").AddComponent<EventSystem>();
        Root("bonusLevel").AddComponent<BonusLevel>();
        game = Root("game");
        game.AddComponent<GameManager>();
        game.AddComponent<PieceManager>();
        BuildGame(game);
        canvas = Root("Canvas", typeof(Canvas), typeof(CanvasScaler));
        basePanel = Child(canvas, "BasePanel");
        Child(basePanel, "BackGround1", typeof(Image));
        Child(basePanel, "BackGround2", typeof(Image));
        panel = Child(basePanel, "Panel");
        Child(basePanel, "FadeImage", typeof(Image));
        // Sixteen menu panels are made, and only SingInMenuPanel starts active.
        foreach (string menu in new[] { "MainMenuPanel", "WeaponBarMenuPanel", "WeaponLotteryPanel", "AchimentMenuPanel",
            "ContinuedLifeMenuPanel", "DefeatedMenuPanel", "SucceedMenuPanel", "GameMenuPanel", "SettingMenuPanel",
            "JuiceLotteryMenuPanel", "VipMenuPanel", "SingInMenuPanel", "NewAchimentShowPanel", "TryWeaponMenuPanel",
            "DailyLotteryMenuPanel", "GoldAccountMenuPanel" })
            Child(panel, menu).SetActive(menu == "SingInMenuPanel");
        Child(panel, "GoldPanel").AddComponent<UIGoldPanel>();
        basePanel.AddComponent<UIPanelSwitch>();
        basePanel.AddComponent<TimeIntercept>();
        // The scripts are added before the area builders run, so the builders can reach them
        // through GetComponent.
        Menu("MainMenuPanel").AddComponent<UIMainMenuButtonEvent>();
        Menu("WeaponBarMenuPanel").AddComponent<UIWeaponMenu>();
        Menu("WeaponBarMenuPanel").AddComponent<UIWeaponMenuButtonEvent>();
        Menu("AchimentMenuPanel").AddComponent<UIAchimentMenuButtonEvent>();
        Menu("ContinuedLifeMenuPanel").AddComponent<UIContinuedLifeMenuButtonEvent>();
        Menu("DefeatedMenuPanel").AddComponent<UIDefeatedMenuButtonEvent>();
        Menu("SucceedMenuPanel").AddComponent<UISucceedMenu>();
        Menu("GameMenuPanel").AddComponent<UIGameMenu>();
        Menu("SettingMenuPanel").AddComponent<UISettingMenuButtonEvent>();
        Menu("JuiceLotteryMenuPanel").AddComponent<UIJuiceLotteryMenu>();
        Menu("VipMenuPanel").AddComponent<UIVIPMenuButtonEvent>();
        Menu("SingInMenuPanel").AddComponent<UISIngInMenu>();
        Menu("NewAchimentShowPanel").AddComponent<UINewAchimentMenu>();
        Menu("TryWeaponMenuPanel").AddComponent<UITryWeaponMenuButtonEvent>();
        Menu("DailyLotteryMenuPanel").AddComponent<DailyLottery>();
        Menu("GoldAccountMenuPanel").AddComponent<UIGoldAccountMenu>();
        Menu("GoldAccountMenuPanel").AddComponent<UIGoldAccountsAnimation>();
        // The area builders are partial methods, so an area without its own file compiles to
        // nothing here.
        BuildMenus();
        BuildLevelMenus();
        BuildWeaponMenus();
        BuildDailyMenus();
        BuildSettingMenus();
        BuildChallenge();
        BuildServices();
        // Fill runs last and fills only null fields, so everything the builders set is kept.
        foreach (GameObject root in roots) Fill(root);
    }

    // The areas of the scene, each built in its own file (Scene<Area>.cs).
    static partial void BuildGame(GameObject game);
    static partial void BuildMenus();
    static partial void BuildLevelMenus();
    static partial void BuildWeaponMenus();
    static partial void BuildDailyMenus();
    static partial void BuildSettingMenus();
    static partial void BuildChallenge();
    static partial void BuildServices();
    static partial void BuildDemo(string name);

    /// <summary>
    /// Registers the object so that the final Fill covers it.
    /// </summary>
    public static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        roots.Add(go);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components) => Prefabs.Child(parent, name, components);

    // Child at a path under parent, made where missing.
    public static GameObject Path(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = null;
            foreach (Transform c in t) if (c.name == part) { next = c; break; }
            t = next != null ? next : Child(t.gameObject, part).transform;
        }
        return t.gameObject;
    }

    /// <summary>
    /// Resolves a menu under Panel, and creates an empty one if the name is not there.
    /// </summary>
    public static GameObject Menu(string name) => Path(panel, name);

    // Wires a Button's onClick to a public handler, as the scene's inspector did.
    public static Button Wire(GameObject parent, string path, UnityAction handler)
    {
        GameObject go = Path(parent, path);
        Button button = go.GetComponent<Button>();
        button.onClick.AddListener(handler);
        return button;
    }

    // A lottery's won-weapon card (hidden until a weapon is won): its texts, picture and the equip and back buttons.
    public static void WonWeapon(GameObject lottery, UnityAction equip, UnityAction back)
    {
        GameObject won = Path(lottery, "GetWeaponImage");
        won.AddComponent<Image>();
        Child(Child(won, "ExplainText", typeof(Text)), "SkillIcon", typeof(Image));
        Child(won, "NameText", typeof(Text));
        Child(won, "WeaponImage", typeof(Image));
        Wire(won, "EquipButton", equip);
        Wire(won, "GoBackButton", back);
        // The card is hidden only after all its children and buttons are in place.
        won.SetActive(false);
    }

    // Unity's serialised fields of every script under root that the scene left unset: lists and arrays empty,
    // curves and plain data made, strings "", and references to engine objects blank placeholders.
    public static void Fill(GameObject root)
    {
        // Passing true includes inactive objects, so hidden menus are filled as well.
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true)) FillFields(script);
    }

    static void FillFields(object target)
    {
        // Walks from the script's own type up to MonoBehaviour, taking each level's declared
        // fields once; this includes private fields of base classes.
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Skips readonly fields, [NonSerialized] fields, and private fields without
                // [SerializeField], following the rule Unity uses for serialised fields.
                if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                // Only null fields are filled. Value-type fields are never null, so they keep
                // their defaults.
                if (f.GetValue(target) != null) continue;
                object value = Blank(f.FieldType, f.Name, f.GetCustomAttribute<HideInInspector>() != null);
                if (value != null) f.SetValue(target, value);
            }
    }

    static object Blank(Type type, string name, bool hidden)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (type == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
        // Fields marked [HideInInspector] and types from the host's or the game's own assembly are
        // left null. This happens before the serializable-class case, so that case only makes
        // classes from other assemblies.
        if (hidden || type.Assembly == typeof(Scene).Assembly || type.Assembly == typeof(Global).Assembly) return null;
        // The placeholder takes the field's name.
        if (type == typeof(GameObject)) return Child(placeholders, name);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(placeholders, name).transform;
        // A concrete component type gets a placeholder object that carries that component.
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Child(placeholders, name, type).GetComponent(type);
        // Any other engine asset is looked up by the field's name through Resources.Load; if that
        // returns null, the field stays null.
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Resources.Load(name, type);
        // A [Serializable] class with a parameterless constructor is created and its own fields
        // are filled the same way.
        if (type.IsClass && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null && type.GetCustomAttribute<SerializableAttribute>() != null)
        {
            object value = Activator.CreateInstance(type);
            FillFields(value);
            return value;
        }
        return null;
    }
}
