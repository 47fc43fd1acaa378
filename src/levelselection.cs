/*
 * Scrolls a strip of level frames sideways: a press records the grab offset, each later frame of
 * the drag sets dest_pos, and Update eases the strip's x toward dest_pos with SmoothDamp. Update
 * also pins the arrows, black overlays and cut_zaki to screen positions by subtracting the strip's
 * own x. start_cutscene sets cutscene_timer, which Update runs down over two seconds while it
 * fades the overlays, animates cut_zaki and blocks input. force_pos may run before Start, so it
 * keeps force_to, which Start and the first unlocked Update apply again.
 */
using UnityEngine;

public class levelselection : MonoBehaviour {

  private input input_class;
  private bool pressed = false;
  private bool dragging = false;
  private float drag_offset = 0.0f;
  public bool locked = false;

  private float pos_start = 0.0f;
  /// <summary>
  /// Target x for the strip; dest_vel is the SmoothDamp velocity carried between frames and set to
  /// zero whenever a position is forced.
  /// </summary>
  private float dest_pos = 0.0f;
  private float dest_vel = 0.0f;
  private float limit_left = -78.0f;
  private float limit_right;
  private bool forced_pos = false;
  private Vector3 force_to;
  private bool first_time = true;

  private Transform l_arrow;
  private Transform r_arrow;

  public Transform levframe_prefab;

  private Transform black_a;
  private Transform black_b;
  private Transform zaki;

  /// <summary>
  /// Seconds of ignored input left; force_pos sets it back to 0.25 so a forced jump is not dragged
  /// away at once.
  /// </summary>
  public float lock_time = 0.25f;

  private float la = 0.0f;
  private float ra = 0.0f;
  /// <summary>
  /// Counts from 1 down to 0 at half of real time, so a cutscene lasts two seconds.
  /// </summary>
  private float cutscene_timer = 0.0f;

  void Start () {
    input_class = gameObject.GetComponent<input>();
    pressed = true;
    dest_pos = -1.0f;
    dest_vel = 0.0f;
    drag_offset = 0.0f;
    pos_start = 0.0f;
    l_arrow = transform.FindChild("l_arrow");
    r_arrow = transform.FindChild("r_arrow");
    black_a = transform.FindChild("black_a");
    black_b = transform.FindChild("black_b");
    zaki = transform.FindChild("cut_zaki");
    // Without a forced position the strip starts at x -1, which matches dest_pos, so it does not
    // slide on the first frame.
    if (!forced_pos) {
      transform.localPosition = new Vector3(-1.0f, 0.0f, -20.0f);
    } else {
      transform.localPosition = force_to;
      dest_pos = force_to.x;
      dest_vel = 0.0f;
    }
    forced_pos = false;
  }

  /// <summary>
  /// Looks the children up again so this works even before Start has cached them.
  /// </summary>
  public void all_off () {
    black_a = transform.FindChild("black_a");
    black_b = transform.FindChild("black_b");
    zaki = transform.FindChild("cut_zaki");
    black_a.gameObject.SetActive(false);
    black_b.gameObject.SetActive(false);
    zaki.gameObject.SetActive(false);
    cutscene_timer = 0.0f;
  }

  public void start_cutscene (int lv) {

    // Centres on the level: for lv 2 this is -2*13+6 = -20.
    force_pos(- lv * 13 + 6);

    black_a = transform.FindChild("black_a");
    black_b = transform.FindChild("black_b");
    zaki = transform.FindChild("cut_zaki");

    black_a.gameObject.SetActive(true);
    black_b.gameObject.SetActive(true);
    black_a.GetComponent<Renderer>().material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    black_b.GetComponent<Renderer>().material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);

    cutscene_timer = 1.0f;

    zaki.gameObject.SetActive(true);
    // Clearing before Play restarts the particles from empty instead of adding to what a previous
    // cutscene left.
    zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Clear();
    zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Play();
    zaki.GetComponent<Renderer>().enabled = true;
  }

  /// <summary>
  /// Levels are 13 units apart, so lv 2 starts at 26; the first child levelframe whose level_id
  /// matches adds 3 plus its own offset for st, and with no match the bare 26 is returned.
  /// </summary>
  public float get_stage_position (int lv, int st) {
    float ret = lv * 13;
    for (int i = 0; i < this.transform.childCount; i++) {
      levelframe lf = this.transform.GetChild(i).gameObject.GetComponent<levelframe>();
      if (lf != null && lf.level_id == lv) {
        ret += 3.0f + lf.get_stage_position(st);
        break;
      }
    }
    return ret;
  }

  public void force_pos (float x) {
    dragging = false;
    lock_time = 0.25f;
    dest_pos = x;
    Vector3 pos = transform.localPosition;

    pos.x = x;
    transform.localPosition = pos;

    forced_pos = true;
    force_to = pos;
  }

  void Update () {

    if (cutscene_timer > 0.0f) {
      // The overlays stay fully black while the timer is above 0.5, then alpha follows
      // sin(t*3.14), about 1 at t 0.5 and 0 at t 0.
      float blackness = Mathf.Sin(cutscene_timer * 3.14f);
      if (cutscene_timer > 0.5f) {
        blackness = 1.0f;
      }
      black_a.GetComponent<Renderer>().material.color = new Color(0.0f, 0.0f, 0.0f, blackness);
      black_b.GetComponent<Renderer>().material.color = new Color(0.0f, 0.0f, 0.0f, blackness);

      cutscene_timer -= Time.deltaTime / 2;
      // Only the renderer and particles of cut_zaki stop here; its object stays active until
      // all_off.
      if (cutscene_timer <= 0.0f) {
        black_a.gameObject.SetActive(false);
        black_b.gameObject.SetActive(false);
        zaki.GetComponent<Renderer>().enabled = false;
        zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Stop();
      }
    }

    Vector3 screen_pos;

	  Vector3 pos = transform.localPosition;
	  pos.x = Mathf.SmoothDamp(pos.x, dest_pos, ref dest_vel, 0.1f, 500.0f);
	  pos.z = -20.0f;
	  transform.localPosition = pos;

	  screen_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0.0f));
	  Vector3 arr_r_pos = r_arrow.transform.localPosition;
	  // Turns the right screen edge into world x, moves 1 unit inward, then subtracts the camera's
	  // and the strip's x so the arrow, a child of the strip, stays on screen at any scroll.
	  arr_r_pos.x = screen_pos.x - 1.0f - Camera.main.transform.localPosition.x - pos.x;
	  r_arrow.transform.localPosition = arr_r_pos;

	  screen_pos = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, Screen.height / 2, 0.0f));
	  Vector3 arr_l_pos = l_arrow.transform.localPosition;
	  arr_l_pos.x = screen_pos.x + 1.0f - Camera.main.transform.localPosition.x - pos.x;
	  l_arrow.transform.localPosition = arr_l_pos;

	  screen_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f));
	  Vector3 black_a_pos = black_a.transform.localPosition;
	  black_a_pos.x = screen_pos.x - Camera.main.transform.localPosition.x - pos.x;
	  black_a.transform.localPosition = black_a_pos;

	  screen_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f));
	  Vector3 black_b_pos = black_b.transform.localPosition;
	  black_b_pos.x = screen_pos.x - Camera.main.transform.localPosition.x - pos.x;
	  black_b.transform.localPosition = black_b_pos;

	  Vector3 zaki_pos = zaki.transform.localPosition;
	  zaki_pos.x = -5.0f + (1.0f - cutscene_timer) * 10.0f - pos.x;
	  zaki.transform.localPosition = zaki_pos;

    // face_alpha peaks at 1 when the timer is 0.5, where scale reaches (7, 5.7) from (1, 0.7) and
    // rotation reaches +15 degrees from -15.
    float face_alpha = Mathf.Sin(cutscene_timer * 3.14f);
    Vector3 zaki_scl = new Vector3(6 * face_alpha + 1, 5 * face_alpha + 0.7f, 1.0f);
    float zaki_wobble = Mathf.Sin(Time.realtimeSinceStartup * 5.0f) * 0.125f;
    zaki.transform.localScale = new Vector3(zaki_scl.x - zaki_wobble, zaki_scl.y + zaki_wobble, 1.0f);
    zaki.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -15.0f + face_alpha * 30.0f);

	  // The left arrow pulses between 0.25 and 0.75 alpha while x is -5 or less; otherwise it
	  // fades by one unit per second.
	  if (pos.x > -5.0f) {
	    if (la > 0.0f) {
	      la -= Time.deltaTime;
	    }
	  } else {
	    la = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5.0f) * 0.25f;
	  }

	  if (pos.x < -20.0f) {
	    if (ra > 0.0f) {
	      ra -= Time.deltaTime;
	    }
	  } else {
	    ra = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5.0f) * 0.25f;
	  }

	  l_arrow.GetComponent<Renderer>().material.color = new Color(0.0f, 1.0f, 0.0f, la);
	  r_arrow.GetComponent<Renderer>().material.color = new Color(0.0f, 1.0f, 0.0f, ra);

    if (cutscene_timer > 0.0f) {return;}
    if (locked) {return;}

    // Dropping the drag during the lock makes the next press start a fresh drag with a new offset.
    if (lock_time > 0.0f) {
      lock_time -= Time.deltaTime;
      dragging = false;
      return;
    }

    Vector2 click_pos = input_class.get_click_pos();
    screen_pos = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, 0.0f));

    // Once the lock ends the forced position is applied again with zero velocity, so leftover
    // easing cannot move it.
    if (forced_pos) {
      transform.localPosition = force_to;
      dest_pos = force_to.x;
      dest_vel = 0.0f;
    }
    forced_pos = false;

    if (input_class.get_click(0)) {
      // With the strip at -10 and the pointer at world x 2 the offset is 12; moving the pointer to
      // 0 then sets dest_pos to -12 before clamping.
      if (!dragging) {
        dragging = true;
        pos_start = transform.localPosition.x;
        drag_offset = screen_pos.x - pos_start;
      } else {
        dest_pos = screen_pos.x - drag_offset;
        dest_pos = Mathf.Clamp(dest_pos, limit_left, limit_right);
      }
    } else {
      dragging = false;
    }
  }
}
