using System;
using UnityEngine;

/// <summary>
/// Plays what Unity does for the app: the UI camera "Camera", the 3D room camera, the prefabs the app
/// loads, the settings pointing at the server, and the scene root carrying Manager, whose Start is the
/// app's start.
/// </summary>
public static class Scene
{
    public static void Load(string serverUrl)
    {
        Engine.RegisterResource("Settings", new TextAsset("{\"server\":\"" + serverUrl + "\"}"));
        Prefabs.Register();

        GameObject uiCamera = new GameObject("Camera", typeof(Camera));
        uiCamera.GetComponent<Camera>().orthographic = true;
        uiCamera.GetComponent<Camera>().orthographicSize = 1;
        uiCamera.transform.parent = ViewManager.UIRoot;
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";

        new GameObject("Manager", typeof(Manager));
    }
}
