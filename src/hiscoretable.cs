/*
 * Shows a slowly scrolling high-score list filled from a Google Play leaderboard. reset builds 30
 * hidden row objects from the prefab, stacked one unit apart going down, and parks the table at z
 * -1000. Update fetches the leaderboard by id every frame and, each time the renew_time countdown
 * runs out, refills the top num_scores rows with all-time global scores and hides empty ranks.
 * While any score is shown, the table scrolls upward and wraps back to start_y.
 */
using UnityEngine;

public class hiscoretable : MonoBehaviour {
	private game _game;
	private game_data _gamedata;
	private float start_y;
	private float renew_time=0.5f;
	private int num_scores=20;
	private int plr_score=2000;
	private GPLeaderBoard loadedLeaderBoard;
	private scoreitem[] items;
	public Transform score_prefab;
	private float y;
	private bool any_score;
	
	public void set_player_score(int sc) {
		plr_score=sc;
	}
	
	/// <summary>
	/// The loop indexes 30 entries, so items must have the size reset gives it; the next refresh is
	/// pushed 2 seconds out.
	/// </summary>
	public void reset_pos() {
		y=start_y;
		if (items != null) {
			for (int q=0;q<30;q++) {
				if (items[q]!=null) {
					scoreitem item=items[q];
					item.reset();
					item.gameObject.SetActive(false);
				}
			}
		}
		
		renew_time=2f;
		any_score=false;
	}
	
	public void reset() {
		items=new scoreitem[30];
		float start=0;
		Transform t;
		scoreitem tmp;
		for (int q=0;q<30;q++) {
			// Rows begin at y 0 and step down by 1, so row 30 sits at y -29.
			t=(Transform)Instantiate(score_prefab,new Vector3(0,start,0),new Quaternion(0,0,0,0));
			tmp=t.gameObject.GetComponent<scoreitem>();
			
			items[q]=tmp;
			tmp.gameObject.SetActive(false);
			t.parent=transform;
			t.transform.position=new Vector3(0,start,0);
			t.localPosition=new Vector3(0,start,0);	
			
			start--;
			
			// Rank labels run 1 to 30, matching the q used by Update.
			tmp.set("",null,0,q+1);
		}
		
		loadedLeaderBoard=null;
		transform.localPosition=new Vector3(0,0,-1000);
	}
	
	// Use this for initialization
	void Start () {
		_game=GameObject.Find("game").GetComponent<game>();
		_gamedata=game_data.Instance();
		
		reset();
	}
		
	// Update is called once per frame
	void Update () {
		if (any_score) {
			// Scrolls half a unit per second; with num_scores 20 it wraps once y passes 30, about
			// 60 seconds from a start_y of 0.
			y+=Time.deltaTime/2;
			if (y>(num_scores+10)) {
				y=start_y;
			}
		}
		Vector3 pos=transform.localPosition;
		pos.y=y;
		// z is forced to -10 each frame, so reset's -1000 holds only until the next Update.
		pos.z=-10;
		transform.localPosition=pos;	
		
		loadedLeaderBoard = GooglePlayManager.instance.GetLeaderBoard(_gamedata.get_leaderboard_id());
		if (loadedLeaderBoard != null) {
			if (renew_time>0) {
				renew_time-=Time.deltaTime;
			}
			else {
				renew_time=2;
				any_score=false;
				// Ranks are 1-based and items is 0-based, hence q-1; only the first num_scores of
				// the 30 rows are filled.
				for (int q=1;q<=num_scores;q++) 
				{
					if (items[q-1]==null) {
						continue;
					}
					GPScore score = loadedLeaderBoard.GetScore(q, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
					if (score != null) 
					{
						any_score=true;
						GooglePlayerTemplate player = GooglePlayManager.instance.GetPlayerById(score.playerId);
						
						if(player != null) 
						{
							// Prefers the icon, then the image, else no picture.
							if(player.icon != null) {
								items[q-1].set(player.name, player.icon, (int)score.score, q);
							} else {
								if(player.image!=null) {
									items[q-1].set(player.name,player.image, (int)score.score, q);
								} else {
									items[q-1].set(player.name,null, (int)score.score, q);
								}
							}
						}
						else // requested not loaded yet
						{
							// A later refresh can replace "Unknown" once the player is loaded.
							items[q-1].set("Unknown",null, (int)score.score, q);
						}
						items[q-1].gameObject.SetActive(true);
						items[q-1].reset();
					} else {
						items[q-1].reset();
						items[q-1].gameObject.SetActive(false);
					}
				}
			}
		
		}
	}
}
