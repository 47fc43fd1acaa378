using UnityEngine;

public class ad_adcolony : MonoBehaviour 
{
	private string zone1;
	
	private bool[] av_zone;
	private int zone_view;
	
	private void Awake()
	{
		// Holds one slot per zone, and index 0 is zone1. The whole array is the broadcast
		// argument.
		av_zone = new bool[1];
		
		// assign events
		AdColony.OnVideoStarted += OnVideoStarted;
		AdColony.OnVideoFinished += OnVideoFinished;
		AdColony.OnV4VCResult += OnV4VCResult;
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
		
		// zone ids
		zone1 = "YOUR_ADCOLONY_ZONE_ID";
		
		// configure
		AdColony.Configure("1.05", "YOUR_ADCOLONY_APP_ID", new string[] { zone1 });
	}
	
	public bool jukebox_check_video()
	{
		return AdColony.IsVideoAvailable(zone1);
	}
	
	public void jukebox_show_video()
	{
		// Freezes the game while the ad loads. OnVideoStarted sets the time scale back to 1, as does
		// a video that can't be shown.
		Time.timeScale = 0;
		BroadcastMessage("music_stop");
		if(!AdColony.ShowVideoAd(zone1)) Time.timeScale = 1;
	}
	
	public void jukebox_ask_video()
	{
	}
	
	public void adcolony_show_video()
	{
		Time.timeScale = 0;
		BroadcastMessage("music_stop");
		if(!AdColony.ShowVideoAd(zone1)) Time.timeScale = 1;
	}
	
	private void OnVideoStarted()
	{
		Time.timeScale = 1;
	}
	
	// Occurs whenever a video ad finishes.
	private void OnVideoFinished(bool ad_was_shown)
	{
		BroadcastMessage("video_ad_watched", ad_was_shown);
	}
	
	// Occurs when we have received a response from the server
	// after attempting to award in-game currency (i.e. it is v4vc callback).
	private void OnV4VCResult(bool success, string name, int amount)
	{
		// Unfreezes again after the reward result, in case the game was paused.
		Time.timeScale = 1;
	}
	
	public void not_available_msg() {
	}
	
	public bool is_video_available()
	{
		return AdColony.IsVideoAvailable(zone1);
	}
	
	private void adcolony_video_check()
	{
		// An empty zone id counts as unavailable without asking AdColony.
		av_zone[0] = (zone1.Length>0) ? AdColony.IsVideoAvailable(zone1) : false;
		BroadcastMessage("adcolony_video_available", av_zone); 
	}
	
	// Occurs when an ad availability has changed.
	// If an ad is available then available = true, else available = false
	private void OnAdAvailabilityChange(bool avail, string zone_id)
	{
		// Changes for other zones are ignored.
		if (zone_id==zone1) {
			av_zone[0] = avail; BroadcastMessage("adcolony_video_available", av_zone);
		}
	}
}
