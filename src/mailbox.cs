/*
 * A floating mailbox that bobs and flaps a wing child; while open and mails_delivered returns
 * nonzero, touching the plane calls mail_delivery, spawns a particle parented to it and closes it
 * for two seconds, showing another texture cell meanwhile.
 */
using UnityEngine;

public class mailbox : MonoBehaviour {

  private Transform wing;

  private Vector3 pos;
  private Vector3 wpos;

  private bool opened = true;
  private float out_time = 0.0f;

  private game_data _gamedata;
  private game _game;

  void Start () {
    GameObject g = GameObject.Find("game");
    if (g) {
      _game = g.GetComponent<game>();
    }
    _gamedata = game_data.Instance();
    pos = transform.localPosition;
    wing = transform.FindChild("wing");
    wpos = wing.transform.localPosition;
    // Base height of the wing, replacing the value set in the scene.
    wpos.y = 0.25f;
  }

  public void reset () {
    opened = true;
    out_time = 0.0f;
  }
	
	void Update () {

    if (out_time > 0.0f) {
      out_time -= Time.deltaTime;
      if (out_time <= 0.0f) {
        opened = true;
      }
    }

    float uv_off_x;
    if (opened) {
      // The two atlas cells sit side by side: 0.25 plus the cell width 0.1875 gives 0.4375, the
      // closed cell.
      uv_off_x = 0.250f;
    } else {
      uv_off_x = 0.4375f;
    }

    GetComponent<Renderer>().material.mainTextureOffset = new Vector2(uv_off_x, 0.17f);
    GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.1875f, 0.09f);
    
    Vector3 pp = new Vector3(0, 0, 0);
    if (_game != null) {
      pp = _game.get_plane_pos();
    }
    
    transform.localPosition = new Vector3(pos.x, pos.y + Mathf.Sin(Time.realtimeSinceStartup * 5.0f) * 0.25f, 5.0f);
    // wpy swings from 0.25 to 0.5; raising the wing by half its height keeps its bottom edge at
    // wpos.y for a mesh one unit high.
    float wpy = Mathf.Sin(Time.realtimeSinceStartup * 15.0f) * 0.125f + 0.375f;
    wing.transform.localPosition = new Vector3(wpos.x, wpos.y + wpy / 2.0f, wpos.z);
    wing.transform.localScale = new Vector3(0.5f, wpy, 1.0f);

    if (opened && _gamedata.mails_delivered() != 0) {
      // The hit box here is half the scale on each side.
      if (Mathf.Abs(pp.x - transform.position.x) < transform.localScale.x / 2) {
        if (Mathf.Abs(pp.y - transform.position.y) < transform.localScale.y / 2) {
          if (_game != null) {
            _game.mail_delivery();
          }
          if (_game != null) {
            Transform t;
            t = Instantiate(_game.ptc_mailbox_prefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as Transform;
            t.transform.parent = transform;
            t.transform.localPosition = new Vector3(0, 0, -20);
            t.gameObject.name = "ptc";
          }
          opened = false;
          out_time = 2.0f;
        }
      }
    }
	}
}
