// Stand-in for the Android system itself: the device engine that runs an app's activities and their
// back stack on one main thread, and reads its layout and menu resources. No real Android API.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Runtime;

namespace Android
{
    public class Device : SynchronizationContext
    {
        public static readonly Device Main = new Device();
        public static Assembly App;
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<string> Opened = new List<string>();
        public static AlertDialog Dialog;
        public static InterstitialAd Ad;
        public static Activity Top => Stack.LastOrDefault();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int open;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref open);
        public override void OperationCompleted() => Interlocked.Decrement(ref open);

        /// <summary>Runs queued callbacks until none is queued or open, or the bound has passed.</summary>
        public void RunUntilIdle(int milliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (queue.TryTake(out var work, 10)) work();
                else if (open == 0) return;
            }
        }

        public static ActivityAttribute Attribute(Type type) => type.GetCustomAttribute<ActivityAttribute>();

        public static void Start(Intent intent)
        {
            if (intent.Component == null)
            {
                Opened.Add(intent.Data.ToString());
                return;
            }
            var current = Top;
            // Start runs the old activity's OnPause and, for NoHistory, its OnDestroy before the
            // new activity's OnCreate, OnCreateOptionsMenu and OnResume, all at once on the
            // caller's thread. Android calls these later and destroys a NoHistory activity after
            // the new one shows.
            current?.OnPause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Title = Attribute(intent.Component)?.Label;
            Stack.Add(activity);
            if (current != null && Attribute(current.GetType())?.NoHistory == true)
            {
                Stack.Remove(current);
                current.OnDestroy();
            }
            activity.OnCreate(null);
            activity.OnCreateOptionsMenu(activity.Menu);
            activity.OnResume();
        }

        public static void Finish(Activity activity)
        {
            // Finish runs OnPause and OnDestroy at once, while Android's finish only asks for them
            // to run later.
            bool top = activity == Top;
            if (top) activity.OnPause();
            activity.OnDestroy();
            Stack.Remove(activity);
            if (top) Top?.OnResume();
        }

        static Type Resource => App.GetType(App.GetCustomAttribute<ResourceDesignerAttribute>().FullName);

        public static int Id(string name) => (int)Resource.GetNestedType("Id").GetField(name).GetValue(null);

        /// <summary>Resources/{kind}/{name}.xml beside the app, where name is the field of Resource.{Kind} that holds id.</summary>
        public static XElement Xml(string kind, int id)
        {
            var field = Resource.GetNestedType(char.ToUpper(kind[0]) + kind.Substring(1)).GetFields().First(f => (int)f.GetValue(null) == id);
            return XElement.Load(Path.Combine(Path.GetDirectoryName(App.Location), "Resources", kind, field.Name + ".xml"));
        }

        public static string Attr(XElement element, string name) => (string)element.Attribute(XName.Get(name, "http://schemas.android.com/apk/res/android"));

        public static int IdOf(XElement element) => Attr(element, "id") is string id ? Id(id.Split('/')[1]) : 0;
    }
}
