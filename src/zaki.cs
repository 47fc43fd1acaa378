/*
 * Runs a one-way sequence in three phases while game_data's zaki_can_move is set. First it moves
 * by (+15, +2) and grows over one second, then plays a laugh and the first child's particle
 * system. Next it shakes for one second with a fading shake. Finally it flies off and grows for
 * two seconds, then destroys itself. It needs an AudioSource and a ParticleSystem on child 0.
 */
using UnityEngine;

public class zaki : MonoBehaviour {
	
	private float timer;
	private float timer_b = 1;
	private float timer_c;
	public AudioClip snd_laugh;
	private Vector3 pos;

	private game_data _gamedata;
	private game _game;
	// Use this for initialization
	void Start ()
	{
		pos = transform.localPosition;
		_gamedata = game_data.Instance ();
		GameObject g = GameObject.Find ("game");
		if (g) {
			_game = g.GetComponent<game> ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( _gamedata.zaki_can_move )
		{
			// At timer = 1 the scale reaches (6, 5), the same scale the last phase starts from.
			if( timer <= 1 )
			{
				transform.localPosition = new Vector3 (
					pos.x + timer * 15,
					pos.y + timer * 2,
					pos.z
					);
				transform.localScale = new Vector3 (2+timer*4, 1.5f+timer*3.5f, 1);
				timer += Time.deltaTime;
				if( timer >= 1 )
				{
					GetComponent<AudioSource>().PlayOneShot( snd_laugh );
					transform.GetChild (0).gameObject.GetComponent<ParticleSystem>().Play ();
				}
			}
			else if( timer_b > 0 )
			{
				if( timer_b > 0 )
				{
					// The shake is scaled by SmoothStep of timer_b, so it fades to zero and the
					// object settles at (+15, +2), where the last phase begins.
					transform.localPosition = new Vector3 (
						pos.x + 15 + Mathf.Sin (timer_b * 13) * 0.25f * Mathf.SmoothStep (0,1,timer_b),
						pos.y + 2 + Mathf.Cos (timer_b * 17) * 0.125f * Mathf.SmoothStep (0,1,timer_b),
						pos.z
						);
				}
				timer_b -= Time.deltaTime;
			}
			else if( timer_c <= 2 )
			{
				transform.localPosition = new Vector3 (
					pos.x + 15 + timer_c * 6,
					pos.y + 2 + timer_c * 3,
					pos.z
					);
				transform.localScale = new Vector3 (6+timer_c*6, 5+timer_c*5, 1);
				timer_c += Time.deltaTime;
				// At timer_c = 2 the offset is (+27, +8) and the scale is (18, 15) just before
				// destruction.
				if( timer_c >= 2 )
				{
					Destroy( gameObject );
				}
			}
			
			
			// The wobble uses realtimeSinceStartup, so unlike the timers it ignores
			// Time.timeScale.
			transform.localRotation = Quaternion.Euler (0,0, 10 * Mathf.Sin ( Time.realtimeSinceStartup * 3 ) );
		}
	}
}
