/*
 * Wraps Unity Ads so that watching an ad grants credits. Awake initializes the service where the
 * platform supports it and records that ads are available. ShowAd then plays an ad whose finished
 * result broadcasts AwardCredits, or broadcasts it at once when ads are unavailable.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class rmUnityAd : MonoBehaviour
{
		private bool m_adsAvailable;
		private string m_gameId = "YOUR_UNITY_ADS_GAME_ID";

		void Awake ()
		{
				if (Advertisement.isSupported) {
						Advertisement.Initialize (m_gameId, false);

						m_adsAvailable = true;
				} else {
						Debug.Log ("Platform not supported");
				}
		}

		public void ShowAd ()
		{
				if (!m_adsAvailable) {
						BroadcastMessage ("AwardCredits");
						return;
				}

				var options = new ShowOptions ();
				options.resultCallback = HandleShowResult;

				Advertisement.Show (null, options);
		}

		void OnGUI ()
		{
				rmUi.SetViewMatrix (1);
		}

		private void HandleShowResult (ShowResult result)
		{
				switch (result) {

				case ShowResult.Finished:
						Debug.LogWarning (result.ToString ());
						BroadcastMessage ("AwardCredits");
						break;

				// Skipped and failed results award nothing.
				default:
						break; 
				}
		}
}
