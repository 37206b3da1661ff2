// The stand-in device's part: starts the launcher activity and presses the back button.
using System;
using System.Reflection;

namespace AndroidHost
{
    static class Launcher
    {
        static object activity;

        public static void Start(Type type)
        {
            activity = Activator.CreateInstance(type);
            Call("OnCreate", new object[] { null });
            Call("OnStart");
            Call("OnResume");
        }

        public static void Back() => Call("OnBackPressed");

        static void Call(string name, params object[] args) =>
            activity.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(activity, args);
    }
}
