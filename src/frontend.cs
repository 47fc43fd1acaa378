/*
 * Runs a title screen in phases driven by Update. Start picks a random sky, fills the stat
 * counters from the saved game data and places the side panels against the screen edges. Update
 * first plays an intro that fades the main logo and load bar and starts the music. It then scrolls
 * the camera and waits for a click. A click fades to white, then either starts the game or plays a
 * cutscene that ends through endcut. Timing is shared with other code through _gamedata.fade_white
 * and _game.locked_time.
 */
using UnityEngine;

public class frontend : MonoBehaviour {
  public AudioClip music;
  public AudioClip cutscene_music;
  private game _game;
  private input input_class;
  private game_data _gamedata;
  bool exit;
  float offset;
  Transform map_sky;
  public Transform [] skies_prefabs;
  public string [] skies_files;
  Transform cut;
  bool doingcut;
  bool endingcut;
  int counter = 3;
  bool skipcut;
  Transform restore;
  Transform coins;
  Transform stars;
  Transform mails;
  Transform checkpoints;
  Transform retries;
  Transform broom;
  Transform mainlogo;
  Transform bar_up;
  Transform bar_down;
  public float wait_time = 2f;
  float locked_time = 0.25f;
  float main_logo_enter = 1f;
  bool play_music;
  
  /// <summary>
  /// True while main_logo_enter is above 0.75, that is during the whole wait_time and the first
  /// quarter second of the logo fade.
  /// </summary>
  public bool get_lock() {
    if(main_logo_enter > 0.75f) {
      return true;
    }
    return false;
  }
  void Start () {
    _game = GameObject.Find("game").GetComponent<game>();
    input_class = gameObject.GetComponent<input>();
    _gamedata = game_data.Instance();
    // With wait_time 2, the countdown starts at 3. Alpha is clamped to 1 for two seconds, then
    // fades out over the last second, and music starts when the countdown reaches 1.
    main_logo_enter = 1f + wait_time;
    cut = Camera.main.transform.FindChild("cutscene");
    // Random.value times 10, floored, gives 0 to 10. Modulo 7 then gives 0 to 6, and 1 is bumped
    // to 2, so index 1 is never used (8 becomes 1, then 2). skies_prefabs and skies_files need at
    // least seven entries.
    int file_n = Mathf.FloorToInt(Random.value * 10f);
	  file_n = file_n%7;
    if(file_n == 1) {
      file_n++;
    }
    if(skies_prefabs[file_n]) {
      // Each child carrying a skypiece gets the file name at the same index as the chosen prefab.
      map_sky = Instantiate(skies_prefabs[file_n],new Vector3(0f,0f,0f),new Quaternion(0f,0f,0f,0f)) as Transform;
      map_sky.transform.parent = transform;
      map_sky.transform.localPosition = new Vector3(0f,0f,100f);
      for(int i = 0;i < map_sky.childCount;i++) {
        skypiece sky = map_sky.transform.GetChild(i).GetComponent<skypiece>();
        if(sky) {
          sky.sky_file = skies_files[file_n];
        }
      }
    }
 		int stars_count = _gamedata.count_stars();
    // The cutscene plays only when current_level is not 0 and no star has been earned yet.
    if(_gamedata.current_level == 0 || stars_count >= 1) {
      skipcut = true;
    }
    mainlogo = Camera.main.transform.FindChild("MainLogo");
    bar_up = Camera.main.transform.FindChild("load_bar_up");
    bar_down = Camera.main.transform.FindChild("load_bar_dwn");
    restore = Camera.main.transform.FindChild("btn_restore");
    coins = Camera.main.transform.FindChild("coins");
    mails = Camera.main.transform.FindChild("mails");
    stars = Camera.main.transform.FindChild("stars");
    checkpoints = Camera.main.transform.FindChild("checkpoints");
    retries = Camera.main.transform.FindChild("retries");
    broom = Camera.main.transform.FindChild("distance");
    // Every looked-up panel needs a child named num with a TextMesh; a missing one throws here.
    retries.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.total_retries.ToString();
    coins.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.coins.ToString();
    mails.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.total_mails_delivered().ToString();
    stars.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.count_stars().ToString();
    broom.FindChild("num").gameObject.GetComponent<TextMesh>().text = ((int)_gamedata.total_broom_used).ToString();
    checkpoints.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.total_owned_checkpoints.ToString();
    restore.gameObject.SetActive(false);
    // up is the top-right corner in world space. restore always sits 1 unit inside the right edge.
    // On first_time, di becomes -5, which places the other right panels 5 units past the edge.
    Vector3 up = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0f));
    Vector3 tmp;
    float di = 1f;
    tmp = restore.localPosition;
    tmp.x = up.x - di;
    restore.localPosition = tmp;
    if(_gamedata.first_time) {
      di = -5f;
    }
    tmp = retries.localPosition;
    tmp.x = up.x - di;
    retries.localPosition = tmp;
    tmp = broom.localPosition;
    tmp.x = up.x - di;
    broom.localPosition = tmp;
    tmp = checkpoints.localPosition;
    tmp.x = up.x - di;
    checkpoints.localPosition = tmp;
    tmp = mails.localPosition;
    tmp.x = up.x - di;
    mails.localPosition = tmp;
    // The left edge at mid height is used the same way, so a di of -5 pushes coins and stars 5
    // units left of the screen.
    up = Camera.main.ScreenToWorldPoint(new Vector3(
    0,Screen.height/2,0f));
    tmp = coins.localPosition;
    tmp.x = up.x + di;
    coins.localPosition = tmp;
    tmp = stars.localPosition;
    tmp.x = up.x + di;
    stars.localPosition = tmp;
  }
  /// <summary>
  /// Forces full white and lets Update finish the cutscene on the following frames.
  /// </summary>
  void endcut() {
    endingcut = true;
    _gamedata.fade_white = 1f;
  }
  void Update () {
    // This returns early, so there is no scrolling or input until the intro countdown is done.
    if(main_logo_enter > 0f) {
      main_logo_enter -= Time.deltaTime;
      if(!play_music && main_logo_enter <= 1f) {
        _gamedata.set_music(music,true);
        play_music = true;
      }
      float alpha = main_logo_enter;
      if(alpha < 0f) { alpha = 0f; }
      if(alpha > 1f) { alpha = 1f; }
      mainlogo.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,alpha);
      bar_up.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,alpha);
      bar_down.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,alpha);
      // scaleup runs from 0 to 1. The x position keeps the left edge at -1.5; for example, at 0.5
      // the width is 1.5 and the centre is -0.75.
      float scaleup = 1f - (main_logo_enter/(1f + wait_time));
      bar_up.transform.localScale = new Vector3(scaleup*3f,0.5f,1f);
      bar_up.transform.localPosition = new Vector3((1f - scaleup)*-1.5f,-4.75f,-100f);
      bar_up.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleup,0.5f);
      return;
    }
    if(doingcut) {
      if(endingcut) {
        // counter starts at 3, so white is held for three frames before this object's parent is
        // hidden and the game starts.
        if(counter > 0) {
          _gamedata.fade_white = 1f;
          counter--;
        } else {
          transform.parent.transform.gameObject.SetActive(false);
          _game.startup();
        }
      }
      return;
    }
    // The camera scrolls left at 4 units per second without a bound.
    offset -= 4f*Time.deltaTime;
    Camera.main.transform.position = new Vector3(offset,0f,0f);
    if(Input.GetKeyDown(KeyCode.Escape)) {
      Application.Quit();
    }
    if(exit) {
      // Fading to white at 3 per second takes about a third of a second. Only then is the sky
      // destroyed and the next phase chosen.
      if(_gamedata.fade_white < 1f) {
        _gamedata.fade_white += Time.deltaTime*3f;
        if(_gamedata.fade_white >= 1f) {
          _gamedata.fade_white = 1f;
          Destroy(map_sky.gameObject);
          if(skipcut) {
            transform.parent.transform.gameObject.SetActive(false);
            _game.startup();
          } else {
            exit = false;
            doingcut = true;
            _gamedata.fade_white = 0f;
            cut.gameObject.SetActive(true);
            _gamedata.set_music(cutscene_music,false);
          }
        }
      }
    } else {
      if(_game.locked_time > 0f) { _game.locked_time -= Time.deltaTime; }
      if(_gamedata.fade_white > 0f) {
        _gamedata.fade_white -= Time.deltaTime*3f;
        if(_gamedata.fade_white <= 0f) {
          _gamedata.fade_white = 0f;
        }
      }
      // A click counts only after the white fade-out and the shared lock have both reached zero.
      if(_gamedata.fade_white <= 0f && _game.locked_time <= 0f) {
        if(input_class.get_click(0)) {
          exit = true;
        }
      }
    }
  }
}
