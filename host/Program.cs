using System;
using UnityEngine;

// The start: does the engine's part. For now a bare frame loop; the scenes and typed commands come with the missing classes.
public static class Program
{
    public static int Main()
    {
        while (!Engine.QuitRequested && Console.ReadLine() != null)
            Engine.Step();
        return 0;
    }
}
