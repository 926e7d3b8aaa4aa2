// Stand-in for Mono.Android's application model: Java.Lang, Android.Runtime, Android.OS, Android.Net,
// Android.Telephony, Android.Content and Android.App, with only the members that the app calls.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Android.Views;

namespace Java.Lang
{
    public class Object
    {
        public static implicit operator Object(string value) => new String(value);
    }

    public interface ICharSequence { }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Android.Runtime
{
    public static class Extensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Build
    {
        /// <summary>
        /// Model and VERSION.Release are fixed strings here, while Android reports the device's
        /// own.
        /// </summary>
        public static string Model => "Stand-in Device";
        public static class VERSION
        {
            public static string Release => "14";
        }
    }

    public abstract class AsyncTask : Java.Lang.Object
    {
        public bool IsCancelled { get; private set; }
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);
        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        /// <summary>
        /// Cancel only sets IsCancelled and always answers true, so OnPostExecute still runs, while
        /// Android's AsyncTask calls OnCancelled instead.
        /// </summary>
        public bool Cancel(bool mayInterruptIfRunning) => IsCancelled = true;

        /// <summary>DoInBackground on a worker thread, then OnPostExecute on the main thread.</summary>
        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            // Execute needs SynchronizationContext.Current set on the calling thread. It runs
            // DoInBackground on the thread pool with no serial queue and no check against a second
            // Execute, which Android rejects with an exception.
            var main = SynchronizationContext.Current;
            main.OperationStarted();
            Task.Run(() => DoInBackground(@params)).ContinueWith(task => main.Post(_ =>
            {
                main.OperationCompleted();
                OnPostExecute(task.Result);
            }, null));
            return this;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// DeviceId is a fixed string here.
        /// </summary>
        public string DeviceId => "000000000000000";
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
}

namespace Android.Content.Res
{
    public class Resources { }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
        /// <summary>
        /// Only the telephony service is known here; any other name gives null.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == TelephonyService ? new TelephonyManager() : null;
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivity(Intent intent) => Device.Start(intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public Type Component { get; }
        public Android.Net.Uri Data { get; }
        public Intent(Context packageContext, Type type) { Component = type; }
        /// <summary>
        /// The action is dropped here, and only the uri is kept.
        /// </summary>
        public Intent(string action, Android.Net.Uri uri) { Data = uri; }
        public Intent PutExtra(string name, object value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
        public int GetIntExtra(string name, int defaultValue) => extras.GetValueOrDefault(name) is int value ? value : defaultValue;
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public string Title { get; set; }
        public View ContentView { get; private set; }
        public IMenu Menu { get; } = new Menu();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnDestroy() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public void Finish() => Device.Finish(this);
    }

    public class AlertDialog : Java.Lang.Object
    {
        public string Title, Message, PositiveText;
        public EventHandler<DialogClickEventArgs> Positive;

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.PositiveText = text; dialog.Positive = handler; return this; }
            public AlertDialog Show() => Device.Dialog = dialog;
        }
    }
}
