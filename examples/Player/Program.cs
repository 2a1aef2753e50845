using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Server;
using UnityEngine;

/// <summary>
/// Starts the server stand-in and the app, runs the frame loop and prints the shown views with their
/// texts whenever they change. Given an account and a password it types them and logs in.
/// Usage: dotnet run --project examples/Player [account password]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        using (BackendServer server = new BackendServer())
        {
            server.Start();
            Engine.Reset();
            Scene.Load(server.Url);
            Console.WriteLine("Server at " + server.Url + "; Ctrl+C stops.");

            bool typed = args.Length < 2;
            string last = null;
            while (true)
            {
                Engine.Frame();
                Thread.Sleep((int)(Engine.DeltaTime * 1000));

                if (!typed && Time.time > 0.5f)
                {
                    LoginViewModel login = ViewManager.UIRoot.GetComponentInChildren<LoginViewModel>();
                    login.Account = args[0];
                    login.Password = args[1];
                    Engine.Click(Engine.Field<GameObject>(login, "_LoginBtn"));
                    typed = true;
                }

                string shown = Describe(ViewManager.UIRoot);
                if (shown != last)
                    Console.WriteLine(shown);
                last = shown;
            }
        }
    }

    static string Describe(Transform root)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < root.childCount; i++)
        {
            Transform view = root.GetChild(i);
            if (!view.gameObject.activeInHierarchy || view.GetComponent<Camera>() != null)
                continue;
            List<string> labels = new List<string>();
            foreach (UILabel label in view.GetComponentsInChildren<UILabel>())
                if (!string.IsNullOrEmpty(label.text))
                    labels.Add(label.text.Replace("\n", " "));
            text.Append("[" + view.name.Replace("(Clone)", "") + "] " + string.Join(" | ", labels) + "\n");
        }
        return text.ToString();
    }
}
