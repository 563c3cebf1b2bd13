// The start's entry: builds the scene, then reads typed commands until the end of input or "quit".
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = Scene.Build();
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            Console.Write(scene.Execute(line));
        }
        // Unity writes PlayerPrefs to disk when the application quits.
        PlayerPrefs.Save();
    }
}
