/*
 * Worker-thread step of an image task: the first parameter's text becomes Url, and a bitmap
 * already in cache is answered at once. Otherwise the bytes are downloaded and decoded, and the
 * result is cached only when decoding gives a bitmap.
 */
using System;
using System.Net;
using Android.Graphics;

namespace Cheesesquare
{
    public partial class DownloadImageTask
    {
        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            Url = @params[0].ToString();
            lock (cache)
            {
                if (cache.TryGetValue(Url, out var cached))
                {
                    return cached;
                }
            }
            // The lock is not held during the download, so two tasks for one Url may both fetch
            // it, and the later write to cache wins.
            try
            {
                var bytes = new WebClient().DownloadData(Url);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                if (bitmap != null)
                {
                    lock (cache)
                    {
                        cache[Url] = bitmap;
                    }
                }
                return bitmap;
            }
            catch (Exception)
            {
                // A failed download leaves the view as it was.
                return null;
            }
        }
    }
}
