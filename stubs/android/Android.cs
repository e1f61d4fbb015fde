// Stand-in for the few members of Mono.Android (Android's API for .NET) that the head calls;
// Android can't be had on these machines. Activity.Launch does what Android does when the app starts.
using System;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected internal virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        /// <summary>Creates the app's activity marked MainLauncher and runs its OnCreate, as Android does at start.</summary>
        public static Activity Launch(Assembly app)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Android renumbers the resource ids of the app's libraries here; the head has no such library.
        public static void UpdateIdValues()
        {
        }
    }
}
