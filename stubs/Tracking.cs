// Stand-in for the analytics service: records each event and prints it.
using System;
using System.Collections.Generic;

public class Tracking
{
    public static Tracking instance = new Tracking();
    public readonly List<string> events = new List<string>();

    public void FB_TutorialComplete()
    {
        events.Add("TutorialComplete");
        Console.WriteLine("analytics: TutorialComplete");
    }
}
