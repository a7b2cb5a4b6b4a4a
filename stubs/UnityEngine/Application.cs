// Stand-in for Unity's UnityEngine.Application: the level loading and URL calls the scripts make.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Application
{
    public static void LoadLevel(string name) => SceneManager.LoadScene(name);

    // Nothing to open here: the address is printed.
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
}
