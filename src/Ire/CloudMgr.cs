/*
 * Loads and uploads save data through Google Play saved games, and only while the Google Play
 * connection reports connected. A fetch lists the available saves, loads the first by title and
 * hands its bytes, parsed by SaveDataMgr, to the caller's callback, or null on failure or when
 * there is no save. An upload waits for the end of the frame, captures the screen as a thumbnail
 * and writes the user data to a snapshot named "UserData". The pending callbacks sit in static
 * fields, so a second request made before the first finishes overwrites the earlier receiver. Each
 * event handler unsubscribes itself when it fires.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Ire;

namespace Ire {
	public class CloudMgr
	{
		/// <summary>
		/// One pending receiver per operation; it is set when a request starts.
		/// </summary>
		private static System.Action<bool> onEndUpload = null;

		private static System.Action<SaveFileInfo> onFetched = null;

		public static void Fetch (System.Action<SaveFileInfo> receiver)
		{
			// When not connected, it returns without calling the receiver.
			if (!CanUseCloud ())
			{
				return;
			}

			onFetched = receiver;

			// Both handlers are attached before the load starts, so neither event can be missed.
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;

			GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames ();
		}

		static void ActionAvailableGameSavesLoaded (GooglePlayResult res)
		{
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

			if (res.IsSucceeded)
			{
				if (GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0)
				{
					// Only the first save in the list is loaded.
					GP_SnapshotMeta savaedGame = GooglePlaySavedGamesManager.Instance.AvailableGameSaves [0];
					GooglePlaySavedGamesManager.Instance.LoadSpanshotByName (savaedGame.Title);
				}
				else
				{
					// No snapshot load follows here, so the second handler is detached before
					// reporting null.
					GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
					onFetched (null);
					onFetched = null;
				}
			}
			else
			{
				GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
				onFetched (null);
				onFetched = null;
			}
		}

		static void OnSpanshotLoadDialogComplete (AndroidDialogResult res)
		{
			if (res == AndroidDialogResult.YES)
			{
				GP_SnapshotMeta savaedGame = GooglePlaySavedGamesManager.Instance.AvailableGameSaves [0];
				GooglePlaySavedGamesManager.Instance.LoadSpanshotByName (savaedGame.Title);
			}
		}

		static void ActionGameSaveLoaded (GP_SpanshotLoadResult result)
		{
			GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;

			if (result.IsSucceeded)
			{
				SaveFileInfo cloudData = SaveDataMgr.GetSaveFileInfo (result.Snapshot.bytes);
				onFetched (cloudData);
			}
			else
			{
				onFetched (null);
				onFetched = null;
			}

			// The result message is shown on the status bar on both success and failure.
			SA_StatusBar.text = "Games Loaded: " + result.Message;
		}

		public static void Upload (System.Action<bool> receiver)
		{
			if (!CanUseCloud ())
			{
				return;
			}

			// With no user data, or no GameCore instance to run the coroutine, the receiver is
			// never called.
			byte[] data = SaveDataMgr.GetUserData ();
			if (data != null)
			{
				onEndUpload = receiver;
				if (GameCore.Instance != null)
				{
					GameCore.Instance.StartCoroutine (MakeScreenshotAndSaveGameData (data));
				}
			}
		}

		static IEnumerator MakeScreenshotAndSaveGameData (byte[] data)
		{
			// ReadPixels reads the rendered frame, so capturing must wait until rendering of the
			// frame has finished.
			yield return new WaitForEndOfFrame ();

			int width = Screen.width;
			int height = Screen.height;
			Texture2D Screenshot = new Texture2D (width, height, TextureFormat.RGB24, false);
			Screenshot.ReadPixels (new Rect (0, 0, width, height), 0, 0);
			Screenshot.Apply ();

			string file_name = "UserData";
			GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaved;

			// When the data cannot be parsed into save info, the play time stays 0.
			long _playTime = 0;
			SaveFileInfo _info = SaveDataMgr.GetSaveFileInfo (data);
			if (_info != null)
			{
				_playTime = _info.SavedTime.ToFileTime ();
			}

			GooglePlaySavedGamesManager.Instance.CreateNewSnapshot (
				file_name,
				"Save GameData.",
				Screenshot,
				data,
				_playTime);
			// The texture is destroyed as soon as the snapshot request has been issued.
			GameObject.DestroyImmediate (Screenshot);
		}

		static void HandleActionGameSaved (GP_SpanshotLoadResult res)
		{
			GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaved;

			// A null result counts as a failed upload.
			if (res != null && res.IsSucceeded)
			{
				onEndUpload (true);
			}
			else
			{
				onEndUpload (false);
			}
			onEndUpload = null;
		}

		public static bool CanUseCloud ()
		{
			if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
			{
				return false;
			}
			return true;
		}
	}
}
