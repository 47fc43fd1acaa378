/*
 * Wraps the Heyzap rewarded video calls for the default tag behind the three callbacks the jukebox
 * sets. initialize starts the SDK and installs a listener that turns ad states into these
 * callbacks and keeps the availability flag up to date. fetch asks for a video only once, until a
 * fetch fails or a video ends, whether complete or not.
 */
using UnityEngine;

[System.Serializable()]
public class video_network_heyzap
{
    public bool use_network = false;

    public delegate void video_finished();
    public delegate void video_failed();
    public delegate void video_started();

    public video_finished on_video_finished;
    public video_failed on_video_failed;
    public video_started on_video_started;

    public string PublisherId = "YOUR_HEYZAP_PUBLISHER_ID";

    private bool fetched = false;

    public bool heyzap_video_available = false;

    public void initialize()
    {
        HeyzapAds.start(PublisherId, HeyzapAds.FLAG_NO_OPTIONS);

        // A click on the ad counts as a failure, and so does an incomplete view; only a complete
        // view calls on_video_finished.
        HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
        {
            Debug.Log("heyzap adState " + adState + " - " + adTag);

            if (adState.Equals("show"))
            {
                if (on_video_started != null)
                    on_video_started();
            }

            if (adState.Equals("click"))
            {
                if (on_video_failed != null)
                    on_video_failed();
            }

            if (adState.Equals("failed"))
            {
                if (on_video_failed != null)
                    on_video_failed();
            }

            if (adState.Equals("available"))
            {
                heyzap_video_available = true;
            }

            if (adState.Equals("fetched_failed"))
            {
                heyzap_video_available = false;
                fetched = false;
            }

            if (adState.Equals("incentivized_result_complete"))
            {
                if (on_video_finished != null)
                    on_video_finished();

                fetched = false;
            }

            if (adState.Equals("incentivized_result_incomplete"))
            {
                if (on_video_failed != null)
                    on_video_failed();

                fetched = false;
            }
        };

        HZIncentivizedAd.setDisplayListener(listener);
    }
    
     public bool available()
    {
        // Asks the SDK on each call and overwrites the flag that the listener keeps.
        heyzap_video_available = HZIncentivizedAd.isAvailable("default");
        return heyzap_video_available;
    }

     public void show()
    {
        Debug.Log("HeyZap Show Video");

        // on_video_started is also called here before show, so together with the show state it can
        // run twice for one video.
        if (on_video_started != null)
            on_video_started();

        HZIncentivizedAd.show("default");
    }

     public void fetch()
     {
         if (fetched) return;

         HZIncentivizedAd.fetch("default");

         fetched = true;
     }
}
