/*
 * Event arguments that carry a text message through a read-write property backed by a private
 * field.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

//ADS

namespace GoogleMobileAds.Api {
    public class AdFailedToLoadEventArgs : EventArgs  {

        private string adMessage;

        public string Message {
            get { return adMessage; }
            set { adMessage = value; }
        }

    }

}
