/*
 * Event arguments that carry a single settable text Message, created empty and filled in
 * afterwards.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {

        public AdFailedToLoadEventArgs()
        {
        }

        public string Message
        {
            get; set;
        }
    }
}
