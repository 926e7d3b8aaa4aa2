/*
 * Loads images into list rows in the background so that a recycled view only ever shows the image
 * it last asked for. Download puts a placeholder AsyncDrawable on the view that points weakly at
 * the new task. Before starting, it looks up any task already tied to the view: the same URL means
 * nothing new starts, and a different URL cancels the old task. When a task finishes, it sets its
 * bitmap only if the view still exists and still points at this task. The weak references let the
 * view and the task be collected independently.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Cheesesquare
{
    public class AsyncDrawable : BitmapDrawable
    {
        /// <summary>
        /// Weak, so the drawable does not keep a finished task alive; GetTask then returns null
        /// once the task is collected.
        /// </summary>
        WeakReference taskRef;
        public AsyncDrawable(Resources resources, Bitmap bitmap, DownloadImageTask task) : base (resources, bitmap)
        {
            taskRef = new WeakReference(task);
        }

        public DownloadImageTask GetTask()
        {
            return (DownloadImageTask)taskRef.Target;
        }
    }

    /// <summary>
    /// BitmapUtils that supports Async Download, caching the images.
    /// </summary>
    public static class BitmapUtils
    {        
        public static void Download(string url, ImageView imageView, Resources resources, Bitmap placeholder)
        {
            // Returns false only when the view already has a live task for the same URL; a new
            // task and placeholder replace anything else.
            if (CancelPotentialDownload(url, imageView))
            {
                var task = new DownloadImageTask(imageView);
                var asyncDrawable = new AsyncDrawable(resources, placeholder, task);
                imageView.SetImageDrawable(asyncDrawable);
                task.Execute(url);
            }            
        }
        
        private static bool CancelPotentialDownload(string url, ImageView imageView)
        {
            var task = GetTask(imageView);
            if (task != null)
            {
                if (task.Url != url)
                {
                    // Cancelled with interruption allowed; the view's placeholder is replaced
                    // right after, so the old task no longer matches the view.
                    task.Cancel(true);
                } else
                {
                    return false;
                }                
            }
            return true;
        }

        public static DownloadImageTask GetTask(ImageView imageView)
        {
            if (imageView != null)
            {
                var drawable = imageView.Drawable;
                if (drawable is AsyncDrawable)
                {                    
                    return ((AsyncDrawable)drawable).GetTask();
                }
            }
            return null;
        }
    }

    public partial class DownloadImageTask : Android.OS.AsyncTask
    {
        /// <summary>
        /// Weak, so a pending download does not keep a scrolled-away view alive.
        /// </summary>
        private WeakReference imgRef;

        public string Url { get; private set; }

        private static Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();

        public DownloadImageTask(ImageView image)
        {
            imgRef = new WeakReference(image);
        }

        protected override void OnPostExecute(Java.Lang.Object result)
        {
            // A result that is not a Bitmap becomes null, and a cancelled task's result is
            // dropped, so neither touches the view.
            var bitmap = result as Bitmap;
            if (IsCancelled)
            {
                bitmap = null;
            }

            if (imgRef != null && bitmap != null)
            {
                var imageView = (ImageView)imgRef.Target;
                var task = BitmapUtils.GetTask(imageView);
                // Target becomes null once the view has been collected. A view that has since been
                // handed to another task keeps that task's image.
                if (imageView != null && task == this)
                {
                    imageView.SetImageBitmap(bitmap);
                }
            }
        }
    }
}
