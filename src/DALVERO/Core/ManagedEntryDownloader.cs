/*
 * Downloads the managed-entry asset bundle and pushes each UnityWrapper asset in it into the
 * EntryManager's processor, then reports the outcome through a callback. DownloadBundle clears the
 * cache and starts Download. Download starts one DownloadFile coroutine per name and waits until
 * the shared downloadProgress counter reaches the number of names. Each DownloadFile adds one to
 * that counter whether or not it succeeded, and sets downloadFailed when it fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;
using log4net;

namespace DALVERO.Core
{
	[System.Serializable]
	[AddComponentMenu("")]
	public class ManagedEntryDownloader : MonoBehaviour
	{
		private static readonly ILog logger = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

		/// <summary>
		/// Counts finished file coroutines, not bytes; Download waits for it to equal the number of
		/// files.
		/// </summary>
		public float downloadProgress;
		public bool downloadInProgress;
		private bool downloadFailed;

		[SerializeField]
		private string baseURL = string.Empty;

		public string GetBundleURL()
		{
			// For example, a baseURL of "x/" gives "x/android/Bundles/", and Download then appends
			// "managedEntries.assetbundle".
			return this.baseURL + "android/Bundles/";
		}

		public delegate void DownloadCompletedCallback(bool success);

		public void DownloadBundle( DownloadCompletedCallback completedCallback )
		{
			Caching.CleanCache();

			var URL = this.GetBundleURL();
			var bundles = new[] { "managedEntries" };

			this.StartCoroutine(this.Download(URL,bundles,completedCallback));
		}

		private IEnumerator DownloadFile(string file)
		{
			WWW downloader = WWW.LoadFromCacheOrDownload(file, 0);

			while (!downloader.isDone)
			{
				if (string.IsNullOrEmpty(downloader.error))
					yield return null;
				else
				{
					if( logger.IsErrorEnabled )
						logger.Error("Error downloading managed entry:" + downloader.error);
					break;
				}
			}

			// Counted before the success check, so a failed file still lets Download finish and
			// call back with false.
			downloadProgress++;

			if (downloader.isDone && string.IsNullOrEmpty(downloader.error) && downloader.assetBundle != null)
			{
				AssetBundle bundle = downloader.assetBundle;
				Object[] entries = bundle.LoadAllAssets(typeof(Object));
				foreach (Object entry in entries)
					if (entry is UnityWrapper)
					{
						UnityWrapper w = entry as UnityWrapper;
						if( logger.IsInfoEnabled )
						 logger.Info( entry.name );
						// The processor is reached by casting EntryManager.instance to the
						// EntryManager component, so the entries go into the same cache the
						// lookups read.
						var p = (EntryManager.instance as EntryManager).Processor;
						w.StoreInEntryManager(p);
					}
			}
			else
			{
				downloadFailed = true;
				if( logger.IsErrorEnabled )
					logger.Error("Error downloading managed entry:" + downloader.error);
			}
		}

		private IEnumerator Download(string baseURL, string[] filenames, DownloadCompletedCallback completedCallback)
		{
			// A second request polls once a second until the running download clears the flag,
			// then starts its own.
			while (downloadInProgress)
			{
				if( logger.IsErrorEnabled )
					logger.Error("Already doing a managed entry download");
				yield return new WaitForSeconds(1);
			}

			downloadInProgress = true;
			downloadProgress = 0;
			downloadFailed = false;

			for (int i = 0; i < filenames.Length; ++i)
			{
				string file = filenames[i];
				this.StartCoroutine(this.DownloadFile( baseURL + file + ".assetbundle" ));

				if( i % 25 == 0 )
					yield return null;
			}

			while (downloadProgress < filenames.Length)
				yield return null;

			downloadInProgress = false;

			if( completedCallback != null )
				completedCallback(!downloadFailed);
		}
	}
}
