// The scene "Game" as the Unity scene held it: the objects that carry the project's scripts, named and placed as the
// scripts look them up, with the inspector fields set where the code needs them. Everything else is a blank placeholder.
// Objects are built inactive and switched on in scene order (ClientApp first), so each Awake finds what it needs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scene
{
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Build(string name)
    {
        roots.Clear();
        var cameraObj = Root("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>().orthographicSize = 9.6f;
        cameraObj.transform.position = new Vector3(0, 0, -10);
        Root("ClientApp").AddComponent<ClientApp>();
        Root("EventSystem").AddComponent<EventSystem>();
        foreach (GameObject root in roots) root.SetActive(true);
    }

    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }
}
