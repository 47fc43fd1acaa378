/*
 * Shows one leaderboard row: rank, name and score text plus an icon, all held by child objects.
 * set stores the values, and Update writes them into the children every frame. Update also fades
 * the row near the top and bottom of the camera's view. reset hides the row and restores the
 * placeholder icon.
 */
using UnityEngine;

public class scoreitem : MonoBehaviour {
	private TextMesh rank;
	private TextMesh name;
	private TextMesh score;
	private Transform icon;
	
	private string _name;
	private Texture2D _icon;
	private int _score;
	private int _rank;
	
	private Texture _nullicon;
	
	private bool started;
	
	public void set(string __name, Texture2D __icon, int __score, int __rank)
	{
		_name = __name;
		_score = __score;
		_rank = __rank;
		_icon = __icon;
	}
	
	void _start()
	{
		// Child lookup happens once and lazily, so reset can run before Start.
		if(!started)
		{
			icon = transform.FindChild("icon");
			rank = transform.FindChild("rank").GetComponent<TextMesh>();
			name = transform.FindChild("name").GetComponent<TextMesh>();
			score = transform.FindChild("score").GetComponent<TextMesh>();
			// The icon material's starting texture is kept as the placeholder for rows without a
			// usable picture.
			_nullicon = icon.GetComponent<Renderer>().material.mainTexture;
			started = true;
		}
	}
	
	void Start () {
		reset();
	}
	
	public void reset()
	{
		_start();
		float alpha = 0;
		rank.color = new Color(1, 1, 1, alpha);
		name.color = new Color(1, 1, 1, alpha);
		score.color = new Color(1, 1, 1, alpha);
		icon.GetComponent<Renderer>().material.mainTexture = _nullicon;
		icon.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
	}
	
	void Update () {
		rank.text = _rank.ToString() + ".";
		name.text = _name;
		score.text = _score.ToString();
		
		float alpha = 1;
		float MIN = 0;
		float MAX = -3;
		
		transform.localScale = new Vector3(1, 1, 1);
			
		float pos = Camera.main.transform.localPosition.y + 7;
		float deltapos = transform.position.y - pos;
		
		if(deltapos > MIN)
		{
			alpha = MIN + 1 - deltapos;
			if(alpha <= 0)
				alpha = 0;
		}
		if(deltapos < MAX)
		{
			// Below -3, alpha = 5 + deltapos, which reaches 0 at -5; for example, -4.5 gives 0.5.
			alpha = 1-(MAX - 1 - deltapos);
			if(alpha <= 0)
				alpha = 0;
		}
		
		// A rank of zero or less keeps the row invisible.
		if(_rank <= 0)
			alpha = 0;
		
		rank.color = new Color(1, 1, 1, alpha);
		name.color = new Color(1, 1, 1, alpha);
		score.color = new Color(1, 1, 1, alpha);
		// A missing icon, or one 8 pixels wide or narrower, falls back to the placeholder.
		icon.GetComponent<Renderer>().material.mainTexture = (_icon != null && _icon.width > 8) ? _icon : _nullicon;
		icon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
		icon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
		icon.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
	}
}
