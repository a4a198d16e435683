/*
 * Keeps the first ADController to wake as a static instance and exposes ad entry points; ShowVideo
 * checks network reachability and logs the result.
 */
using UnityEngine;
namespace SolvoVik.Utilities.Advertisements
{
    public class ADController : MonoBehaviour
    {
        private static ADController _instance = null;
        public delegate void OnVideoCompleted(bool isSuccess);
        public ADController.OnVideoCompleted onVideoCompleted;

        public static ADController Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            // Instance is null until some ADController runs Awake; later instances stay alive, but
            // Instance keeps pointing at the first.
            if (_instance == null)
            {
                _instance = this;
            }
        }

        void Start()
        {
        }

        public void ShowIterstitial()
        {
        }

        public bool isInternetAvailable() {
            bool isInternetAvailable = false;
            // Local network and carrier data both count as available; any value not listed leaves
            // the default of false.
            switch (Application.internetReachability) {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    isInternetAvailable = true;
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    isInternetAvailable = true;
                    break;
                case NetworkReachability.NotReachable:
                    isInternetAvailable = false;
                    break;
            }
            return isInternetAvailable;
        }

        public void ShowVideo()
        {
            // Without a connection it logs and returns before the video branch.
            if (!this.isInternetAvailable())
            {
                Debug.Log("ShowVideo failed: no internet connection");
                return;
            }

            Debug.Log("ShowVideo no vedio");
        }

        public void RestoreSoundStatus(){
        }

        public void ShowBanner()
        {
        }

        public void HideBanner()
        {
        }
    }
}
