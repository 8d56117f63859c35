/*
 * Lazily created singleton that serves as a hub for scene and ad events: callers invoke a Call
 * method, which raises the matching event for every subscriber, or does nothing when none are
 * attached.
 */
using UnityEngine;
using System;

namespace Assets.Scripts
{
    public class SceneEvent
    {
        private static SceneEvent _instance = null;
        public static SceneEvent Instance
        {
            get
            {
                // Created on first access; every later read returns the same object.
                if (_instance == null)
                {
                    _instance = new SceneEvent();
                }
                return _instance;
            }
        }

        public event Action<AdsShowEnum> SceneLoaded;
        public void CallSceneLoad(AdsShowEnum showAdvert)
        {
            // The null check means an unsubscribed event is skipped silently rather than throwing.
            if (SceneLoaded != null)
                SceneLoaded(showAdvert);
        }


        public event Action PlayVideoAds;
        public void CallPlayVideoAds()
        {
            if (PlayVideoAds != null)
                PlayVideoAds();
        }

        public event Action RequestVideoAds;
        public void CallRequestVideoAds()
        {
            if (RequestVideoAds != null)
                RequestVideoAds();
        }

        public event Action OpenRateUsLink;
        public void CallOpenRateUsLink()
        {
            if (OpenRateUsLink != null)
                OpenRateUsLink();
        }
    }
}
