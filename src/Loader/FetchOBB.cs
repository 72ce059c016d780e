/*
 * Gates the game on an Android expansion file. At start it checks for the main OBB, offers a
 * download button if it is missing, and otherwise polls until the file exists, loads it through
 * WWW's cache and switches to the first scene. OnGUI draws the prompt and any error from flags
 * that Start and the coroutine set.
 */
using UnityEngine;
using System.Collections;

namespace Loader
{
    public class FetchOBB : MonoBehaviour
    {
        public GUISkin skin;

        private string expPath;
        private string originalAssetBundleName = "ch.elladex.games.firststrike";
        private bool downloadStarted = false;
        private bool showDL = false;
        private bool showError = false;
        /// <summary>
        /// Scene loaded once the expansion file loads without error.
        /// </summary>
        private string nextScene = "scene_0";
        private string errorMessage = "An ERROR occurred. Please try again later.";


        void OnGUI()
        {
            GUI.skin = skin;

            if( showDL )
            {
                GUI.Label( new Rect( Screen.width / 2 - 180, (Screen.height / 4) - 20, 360, 45), "FirstStrike needs to download approximately 60 MB of game content." );
                GUI.Label( new Rect( Screen.width / 2 - 180, (Screen.height / 4) + 35, 360, 100), "It's recommended to use a WIFI connection.", "blueLabel" );
                if (GUI.Button (new Rect (Screen.width / 2 - 80, (Screen.height / 2) + 50, 160, 40),
                    "Start Download")) {
                    // Starts the download and the polling coroutine together; a second press
                    // starts another coroutine, and the downloadStarted flag keeps it from loading
                    // a second time.
                    GooglePlayDownloader.FetchOBB();
                    StartCoroutine(loadLevel());
                }
            }

            if( showError )
            {
                GUI.Label( new Rect( Screen.width / 2 - 180, (Screen.height / 2) - 20, 360, 45), errorMessage );
            }


        }


        void Start()
        {
            if( !GooglePlayDownloader.RunningOnAndroid() )
            {
                GUI.Label( new Rect( 10, 10, Screen.width - 10, 20 ), "Use GooglePlayDownloader only on an Android device!" );
                return;
            }

            expPath = GooglePlayDownloader.GetExpansionFilePath();
            if( expPath == null )
            {
                GUI.Label( new Rect( 10, 10, Screen.width - 10, 20 ), "External storage is not available!" );
            }

            else
            {
                string mainPath = GooglePlayDownloader.GetMainOBBPath( expPath );
                // A null path means the file is not on storage yet, so the user is asked to
                // download it; otherwise loading goes ahead straight away.
                if( mainPath == null)
                    showDL = true;
                else
                    StartCoroutine( loadLevel() );
            }
        }

        /// <summary>
        /// Checks every half second until the main OBB path appears, then makes one load attempt
        /// and ends. On failure the WWW error text replaces the default message and the error label
        /// shows; a retry needs a new start.
        /// </summary>
        public IEnumerator loadLevel()
        {
            while( true )
            {
                yield return new WaitForSeconds( 0.5f );
                string mainPath = GooglePlayDownloader.GetMainOBBPath( expPath );
                if( mainPath == null )
                    continue;

                if( !downloadStarted )
                {
                    downloadStarted = true;
                    string uri = "file://" + mainPath;
                    WWW www = WWW.LoadFromCacheOrDownload( uri, 0 );

                    yield return www;

                    if( www.error != null )
                    {
                        if (www.error != null)
                            errorMessage = www.error;

                        showError = true;
                    }

                    else
                        Application.LoadLevel(nextScene);
                }
                break;
            }
        }
    }
}
