/*
 * Reads this app's version name and code from the package manager with fallback values, wipes the
 * cache, files and shared_prefs directories and recreates them empty, and turns the launcher icon
 * into a bitmap. The methods share no state. ResetAppData uses Main.AppContext rather than a
 * passed context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;

namespace Bellanex.Client.AndroidClient.Utilities
{
    static class AppHelpers
    {
		// Get APK version name
		public static string GetReleaseVersion(Context context)
        {
            try
            {
                // A null package info gives "0.0", while any exception gives "Unknown", so callers
                // can tell a missing name from a failed lookup.
                return context.PackageManager.GetPackageInfo(context.PackageName, 0)?.VersionName ?? "0.0";
            }
            catch
            {
                return "Unknown";
            }            
        }

		// Get APK version code
		public static int GetReleaseVersionCode(Context context)
        {
            try
            {
                // Both a null package info and a failed lookup give -1.
                return context.PackageManager.GetPackageInfo(context.PackageName, 0)?.VersionCode ?? -1;
            }
            catch
            {
                return -1;
            }
        }

		/// <summary>
		/// Clear app cache and data.
		/// </summary>
		public static void ResetAppData()
        {
			string cacheTarget = Main.AppContext.CacheDir.AbsolutePath;
			string filesTarget = Main.AppContext.FilesDir.AbsolutePath;
			string prefsTarget = Path.Combine(ContextCompat.GetDataDir(Main.AppContext).AbsolutePath, "shared_prefs");
			
			// Failures are collected so that one failing directory does not stop the other two
			// from being cleared. Only IOException is caught; other exceptions escape at once.
			List<Exception> exceptions = new List<Exception>();

			try
			{
				Directory.Delete(cacheTarget, true);
				// Recreating the directory leaves it present but empty for later writes.
				Directory.CreateDirectory(cacheTarget);
			}
			catch (IOException ex)
			{
				exceptions.Add(ex);
			}
			try
			{
				Directory.Delete(filesTarget, true);
				Directory.CreateDirectory(filesTarget);
			}
			catch (IOException ex)
			{
				exceptions.Add(ex);
			}
			try
			{
				Directory.Delete(prefsTarget, true);
				Directory.CreateDirectory(prefsTarget);
			}
			catch (IOException ex)
			{
				exceptions.Add(ex);
			}

			// For example, if only the files directory fails, the aggregate holds one inner
			// exception, thrown after the cache and prefs have already been reset.
			if (exceptions.Count > 0) { throw new AggregateException(exceptions); }
			
			return;
        }

		/// <summary>
		/// Build a bitmap from Application icon.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public static Bitmap BitmapFromAppIcon(Context context)
        {
			try
			{
				Drawable appIcon = context.PackageManager.GetApplicationIcon(context.PackageName);

				if (appIcon is BitmapDrawable)
				{
					return ((BitmapDrawable)appIcon).Bitmap;
				}
				
				if (appIcon is AdaptiveIconDrawable adaptiveIconDrawable)
				{
					// An adaptive icon has no backing bitmap, so it is drawn onto a fixed 48x48
					// pixel canvas.
					int width = 48;
					int height = 48;

					Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
					Canvas canvas = new Canvas(bitmap);
					adaptiveIconDrawable.SetBounds(0, 0, canvas.Width, canvas.Height);
					adaptiveIconDrawable.Draw(canvas);
					return bitmap;
				}			
			}
			catch (Exception ex)
			{
				NLog.LogManager.GetCurrentClassLogger()?.Error(ex, "Unable to create Bitmap from app icon.");
			}
            // Reached on failure or when the icon is neither kind, so callers must handle null.
            return null;
        }
	}
}
