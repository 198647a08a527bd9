// Stand-in of the Flurry analytics SDK for Windows Phone: writes each session and event to the
// console. Not the real SDK; it sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using FlurryWP7SDK.Models;

namespace FlurryWP7SDK
{
    public static class Api
    {
        public static void StartSession(string apiKey)
        {
            Console.WriteLine("Flurry: session started");
        }

        public static void LogEvent(string eventName)
        {
            Console.WriteLine("Flurry: " + eventName);
        }

        public static void LogEvent(string eventName, List<Parameter> parameters)
        {
            Console.WriteLine("Flurry: " + eventName + " (" + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value).ToArray()) + ")");
        }
    }
}

namespace FlurryWP7SDK.Models
{
    public class Parameter
    {
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; private set; }

        internal string Value { get; private set; }
    }
}
