/*
 * Chooses between two rewarded video networks, heyzap as 0 and unityads as 1, and relays their
 * callbacks to the game. check_availability polls both networks and asks one of them per call to
 * fetch, taking turns. play_video records who asked and a context value, then picks a network and
 * shows its video. When a video starts, time is paused and music stops. When it ends or fails,
 * time and music resume and the caller gets video_completed or video_failed along with the
 * context.
 */
using UnityEngine;

public class video_jukebox : MonoBehaviour {

    public video_network_unityads unityads;
    public video_network_heyzap heyzap;

    public bool available_adc = false;
    public bool available_unityads = false;
    public bool available_heyzap = false;
    public bool available_chartboost = false;

    private int context;

    private int current_network = 0;

    private GameObject caller;

    private int current_fetch = 0;
    
    public void initialize()
    {
        heyzap.initialize();
        // Both networks report into the same three handlers, so a handler can't tell which network
        // called it.
        heyzap.on_video_started = new video_network_heyzap.video_started(on_video_started);
        heyzap.on_video_finished = new video_network_heyzap.video_finished(on_video_finished);
        heyzap.on_video_failed = new video_network_heyzap.video_failed(on_video_failed);

        unityads.initialize();
        unityads.on_video_started = new video_network_unityads.video_started(on_video_started);
        unityads.on_video_finished = new video_network_unityads.video_finished(on_video_finished);
        unityads.on_video_failed = new video_network_unityads.video_failed(on_video_failed);
    }
	// Use this for initialization
	void Start () {
	  initialize();
    }

     /// <summary>
     /// Reads the flags cached by the last check_availability or play_video, without asking the
     /// networks again.
     /// </summary>
     public bool get_video_available()
       {
           return available_heyzap || available_unityads;

       }

     public void check_availability()
     {
          available_heyzap = heyzap.available();
         available_unityads = unityads.available();

        switch (current_fetch)
       {
        case 0:
        if (!available_heyzap)
                heyzap.fetch();
            break;
        case 1:
            if (!available_unityads)
            unityads.fetch();
            break;
        case 2:
            break;
        case 3:
            break;
    }

       // Alternates fetching between heyzap and unityads on each call.
       current_fetch++;
       current_fetch %= 2;
     }
 
    

       public void play_video(GameObject _caller, int _network = -1, int _context = 0)
       {
           caller = _caller;

           context = _context;

           check_availability();

           int selected_network = 0;

         

          // An explicit network skips the rotation, but it still plays only if its flag says it is
          // available.
          if (_network != -1)
          {
              selected_network = _network;
          }
          else
          {
              selected_network = -1;

              // Starts at current_network and wraps with % 2, so each network is tried at most
              // twice and the first available one wins. current_network then advances, so the next
              // call prefers the other network. If neither network is available, nothing is shown
              // and no handler runs, so the caller gets no message.
              for (int i = 0; i < 4; i++)
              {
                  int network = (i + current_network) % 2;

                  switch (network)
                  {
                      case 0: if (available_heyzap == true) selected_network = network; break;
                      case 1: if (available_unityads == true) selected_network = network; break;
                     
                  }

                  if (selected_network != -1)
                      break;
              }

              current_network++;
              current_network %= 2;
          }

          switch (selected_network)
              {
                  case 0:

                      Debug.Log("play heyzap : avl: " + available_heyzap);
                      if (available_heyzap == true)
                      {
                          heyzap.show();
                          // Cleared until the next poll of the network.
                          available_heyzap = false;
                      }
                      break;
                  case 1:

                  Debug.Log("play unityads  : avl: " + available_unityads);
                      if (available_unityads == true)
                      {
                          unityads.show();
                          available_unityads = false;
                      }
                      break;
                 
              }
           
           }
    

	// Update is called once per frame
	void Update () {
	}

       public void on_video_started()
       {
           // A time scale of 0 pauses game time during the video; BroadcastMessage reaches this
           // object and its children.
           Time.timeScale = 0;

           BroadcastMessage("music_stop");

           Debug.Log("VIDEO STARTED !!!");
       }

       public void on_video_finished()
       {
           Time.timeScale = 1;

           BroadcastMessage("music_play");

           Debug.Log("VIDEO COMPLETED !!!");

           // The caller's children get the message too, with the context that was given to
           // play_video.
           if (caller != null)
           caller.BroadcastMessage("video_completed", context);
       }

       public void on_video_failed()
       {
           Time.timeScale = 1;

           BroadcastMessage("music_play");

           Debug.Log("VIDEO FAILED !!!");

           if (caller != null)
           caller.BroadcastMessage("video_failed", context);
       }
}
