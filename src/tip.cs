/*
 * Runs a tip popup that grows in and then lets one tap on its tab send a code to the game object.
 * set_tip picks the tip: it resets the popup to zero scale, sets the caption and the coin or
 * hourglass children, and swaps in a prefab for that tip. Update first waits out delay, then plays
 * the grow-in while enter falls from 1 to 0. It reads a tap only after inactive_time has run out
 * and the click has been released once. get_lock reports true while any of these timers, or
 * lock_wait, is still running.
 */
using UnityEngine;

public class tip : MonoBehaviour {

    /// <summary>
    /// Indexed by tip number; a slot past the end or left null means that tip gets no prefab.
    /// </summary>
    public Transform[] tip_prefab;

    /// <summary>
    /// Grow-in progress: at 1 the popup shows at zero scale, and at 0 it shows at the full stored
    /// scale.
    /// </summary>
    public float enter;
    /// <summary>
    /// Seconds that get_lock keeps reporting true after the grow-in ends; it counts down only once
    /// delay and enter are both zero.
    /// </summary>
    private float lock_wait;
    private bool init = false;
    /// <summary>
    /// Authored full size, captured once in initialize before the scale is zeroed; Update
    /// multiplies it by the grow-in factor.
    /// </summary>
    private Vector3 scale;
    private Transform item;
    private Transform name;
    private Transform coins25;
    private Transform coins50;
    private Transform coins100;
    private Transform coins500;
    private Transform hg25;
    private Transform hg50;
    private Transform hg100;
    private Transform hg500;
    private Transform tipp;
    private Transform tab;

    private game_data _gamedata;
    private game _game;
    private input input_class;

    /// <summary>
    /// Set only after a frame with no click, so a press still held when the popup opens doesn't
    /// count as a tap; reset clears it.
    /// </summary>
    private bool click_enabled = false;
    private float inactive_time = 0.5f;

    /// <summary>
    /// Current tip; 255 means none, which Update handles as its own tap case.
    /// </summary>
    private int __tip = 255;
    private float delay = 0.25f;

    /// <summary>
    /// Runs once, from Start or from the first reset, whichever comes first, and the init flag
    /// guards it. It must run before set_tip and Update use the cached children, game and input.
    /// </summary>
    private void initialize()
    {

        _gamedata = game_data.Instance();

        item = transform.FindChild("item");
        name = transform.FindChild("name");

        tab = transform.FindChild("tab");

        coins25 = transform.FindChild("25coins");
        coins50 = transform.FindChild("50coins");
        coins100 = transform.FindChild("100coins");
        coins500 = transform.FindChild("500coins");

        hg25 = transform.FindChild("25hourglasses");
        hg50 = transform.FindChild("50hourglasses");
        hg100 = transform.FindChild("100hourglasses");
        hg500 = transform.FindChild("500hourglasses");

        init = true;

        enter = 0;

        // Stores the authored scale as the full size and hides the popup until a tip grows it in.
        scale = transform.localScale;
        transform.localScale = new Vector3(0, 0, 1);

        _gamedata = game_data.Instance();
        input_class = GetComponent<input>();

        GameObject g_game = GameObject.Find("game");

        if (g_game) _game = g_game.GetComponent<game>();
    }

    /// <summary>
    /// Returns false while the popup object is inactive. While it is active, this returns true
    /// during the start delay, the grow-in and any lock_wait; for example, tip 21 in hangar 0 stays
    /// locked for about 0.25 + 0.5 + 1.5 = 2.25 seconds.
    /// </summary>
    public bool get_lock()
    {
        if (!gameObject.activeSelf) return false;
        if (delay > 0 || enter > 0 || lock_wait > 0) return true;

        return false;
    }

    public void set_tip(int _tip)
    {
        // reset zeroes enter and the scale, restarts delay and inactive_time and re-arms the tap
        // guard; the lines below then set enter to 1 so the grow-in replays from zero size.
        reset();

        _game.get_hud().current_tip = _tip;

        __tip = _tip;
        delay = 0.25f;
        lock_wait = 0;

        enter = 1.0f;

        // The extra lock for these two tips applies only in hangar 0; in any other hangar
        // lock_wait stays 0.
        if (_tip == 21 && _gamedata.current_hangar == 0) lock_wait = 1.5f;
        if (_tip == 22 && _gamedata.current_hangar == 0) lock_wait = 43200; // half a day

        // Hides all eight pack children first; the switch below turns back on only the set that
        // the tip needs.
        if (coins25)
            coins25.gameObject.SetActive(false);
        if (coins50)
            coins50.gameObject.SetActive(false);
        if (coins100)
            coins100.gameObject.SetActive(false);
        if (coins500)
            coins500.gameObject.SetActive(false);

        if (hg25)
            hg25.gameObject.SetActive(false);
        if (hg50)
            hg50.gameObject.SetActive(false);
        if (hg100)
            hg100.gameObject.SetActive(false);
        if (hg500)
            hg500.gameObject.SetActive(false);

        // Everything is hidden above this point, and the previous tip's prefab goes, so an
        // out-of-range tip leaves an empty popup.
        if (_tip >= 255) { if (tipp != null) Destroy(tipp.gameObject); return; }

        string str_ = "str_tip_" + _tip.ToString();

        Debug.Log(str_);

        // Tips up to 8, 11 to 19, 21 and 22 take their caption straight from the string table. Tip
        // 20 adds a timer below, and other numbers, such as 9 and 10, keep the caption already
        // shown.
        if (_tip <= 8 || _tip == 11 || _tip == 12 || _tip == 13 || _tip == 14 || _tip == 15 || _tip == 16 || _tip == 17 || _tip == 18 || _tip == 19 || _tip == 21 || _tip == 22)
            name.gameObject.GetComponent<TextMesh>().text = _gamedata.get_string(str_);

        if (_tip == 20)
        {
            // The cast applies to promo_time before the division, so 125.7 seconds gives mins 2
            // and secs 5, shown as 02:05.
            int mins = (int)_gamedata.promo_time / 60;
            int secs = (int)_gamedata.promo_time % 60;

            string time_ = mins.ToString("00") + ":" + secs.ToString("00");

            name.gameObject.GetComponent<TextMesh>().text = _gamedata.get_string(str_) + time_;
        }

        // Tips 4 to 6 show the four coin packs, and tip 10 shows the four hourglass packs.
        switch (_tip)
        {
            case 4:
            case 5:
            case 6:
                coins25.gameObject.SetActive(true);
                coins50.gameObject.SetActive(true);
                coins100.gameObject.SetActive(true);
                coins500.gameObject.SetActive(true);
                break;
            case 10:
                hg25.gameObject.SetActive(true);
                hg50.gameObject.SetActive(true);
                hg100.gameObject.SetActive(true);
                hg500.gameObject.SetActive(true);
                break;

        }

        // The previous tip's prefab is destroyed before a new one is made, so tipp tracks at most
        // one child prefab.
        if (tipp != null) Destroy(tipp.gameObject);

        if (_tip < tip_prefab.Length && tip_prefab[_tip] != null)
        {
            tipp = Instantiate(tip_prefab[_tip], new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as Transform;
            tipp.transform.parent = transform;

            // Fixed placement and 0.8 scale in the popup's own space, so the prefab grows in
            // together with the popup.
            tipp.localPosition = new Vector3(0.57f, 0.9f, -50);

            tipp.localScale = new Vector3(0.8f, 0.8f, 1);
        }
    }

    public void reset()
    {
        if (!init) initialize();

        click_enabled = false;

        enter = 0;

        delay = 0.25f;
        inactive_time = 0.5f;

        

        transform.localScale = new Vector3(0, 0, 1);
    }

	// Use this for initialization
	void Start ()
    {
        if (!init) initialize();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The timers run in stages: delay first, then enter at twice real speed, so the grow-in
        // lasts 0.5 seconds, then inactive_time and lock_wait together.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
        else if (enter > 0)
        {
            enter -= Time.deltaTime * 2;
            if (enter <= 0)
                enter = 0;
        }
        else
        {
            if (inactive_time > 0)
                inactive_time -= Time.deltaTime;

            if (lock_wait > 0) lock_wait -= Time.deltaTime;
        }

        // Clamped copy of enter, eased by SmoothStep: enter 0.5 gives a scale factor of 0.5, and
        // enter 0.25 gives 1 - 0.156 = 0.84.
        float ent = enter;
        if (ent < 0) ent = 0;
        if (ent > 1) ent = 1;

        float r_scale = 1 - Mathf.SmoothStep(0, 1, ent);

        transform.localScale = new Vector3(r_scale * scale.x, r_scale * scale.y, scale.z);

        // Taps are read only once all three of these timers are done; lock_wait does not block
        // them.
        if (enter <= 0 && inactive_time <= 0 && delay <= 0)
        {
            if (!input_class.get_click(0))
            {
                click_enabled = true;
            }

            if (click_enabled)
                if (input_class.get_click(0))
            {
               
                Vector2 cpos = input_class.get_click_pos();
                Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(cpos.x, cpos.y, 0));

                // Makes the click relative to the tab's world position; the checks below use half
                // of the tab's local scale as the hit area's half width and half height.
                pos.x -= tab.transform.position.x;
                pos.y -= tab.transform.position.y;

                // Tips 4, 5, 6, 11 to 14 and 19 to 21 never take a tap here, whatever is clicked.
                if (__tip != 4 && __tip != 5 && __tip != 6 && __tip != 11 && __tip != 12 && __tip != 13 && __tip != 14 && __tip != 19 && __tip != 20 && __tip != 21)
                    if (Mathf.Abs(pos.x) < tab.transform.localScale.x / 2.0f)
                        if (Mathf.Abs(pos.y) < tab.transform.localScale.y / 2.0f)
                        {
                            // Only the first two slots are set; tips not listed in the switch,
                            // such as 10, send code 0.
                            int[] back_msg = new int[4];

                            bool not_close_buy_now = false;

                            switch (__tip)
                            {
                                // With no tip shown, the tap sends 300 and leaves the popup open.
                                case 255:
                                    back_msg[0] = 300;
                                    back_msg[1] = 0;
                                    not_close_buy_now = true;
                                    break;
                                // Like the no-tip case, tip 0 leaves the popup open after sending
                                // its code.
                                case 0:
                                    back_msg[0] = 32;
                                    not_close_buy_now = true;
                                    break;
                                case 1:
                                    back_msg[0] = 29;
                                    break;
                                case 2:
                                    back_msg[0] = 26;
                                    break;
                                case 3:
                                    back_msg[0] = 18;
                                    break;
                                case 7:
                                    back_msg[0] = 22;
                                    break;
                                case 8:
                                    back_msg[0] = 21;
                                    break;
                                case 11:
                                    back_msg[0] = 500;
                                    break;
                                case 15:
                                case 16:
                                    back_msg[0] = 700;
                                    break;
                                case 17:
                                case 22:
                                    back_msg[0] = 800;
                                    break;
                                case 18: back_msg[0] = 900; break;
                                
                            }

                            back_msg[1] = 0; // ONE SHOT

                            if (_game) _game.gameObject.SendMessage("button_click", back_msg);

                            // Every other tap closes the tip through the game's hud after the
                            // message is sent.
                            if (!not_close_buy_now)
                            {
                                _game.get_hud().tip_off();
                                _game.get_hud().tip_ask_off();
                                _game.get_hud().tip_first_off();
                            }
                        }
            }
        }
	}
}
