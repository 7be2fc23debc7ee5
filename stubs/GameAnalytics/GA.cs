// Stand-in for the GameAnalytics SDK's GA entry point: design events are recorded in a list and logged.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static readonly List<(string name, float value)> Events = new List<(string name, float value)>();

            public static void NewEvent(string eventName, float value)
            {
                Events.Add((eventName, value));
                Debug.Log("GA design event: " + eventName + " = " + value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
