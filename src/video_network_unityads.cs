using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The Unity Ads twin of video_network_heyzap: the same delegates over the default zone.
/// </summary>
[System.Serializable()]
public class video_network_unityads
{
    public delegate void video_finished();
    public delegate void video_failed();
    public delegate void video_started();

    public video_finished on_video_finished;
    public video_failed on_video_failed;
    public video_started on_video_started;

    public string GameId = "YOUR_GAME_ID";

    public void initialize()
    {
        Advertisement.Initialize(GameId);
    }

    public bool available()
    {
        return Advertisement.IsReady();
    }

    /// <summary>
    /// Unity Ads has no start event, so the start is told here; a skipped video counts as failed.
    /// </summary>
    public void show()
    {
        if (on_video_started != null)
            on_video_started();

        ShowOptions options = new ShowOptions();
        options.resultCallback = delegate(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                if (on_video_finished != null)
                    on_video_finished();
            }
            else if (on_video_failed != null)
                on_video_failed();
        };
        Advertisement.Show(null, options);
    }

    /// <summary>
    /// Unity Ads caches its videos itself; only a service that is not ready is started again.
    /// </summary>
    public void fetch()
    {
        if (!Advertisement.IsReady())
            initialize();
    }
}
