/*
 * Watches for the game's plane inside this object's BoxCollider2D rectangle. On entry it switches
 * on and activates its linked objects, or destroys them when kill is set, and it may change the
 * tile set. The box test is done by hand each frame in local space rather than through physics
 * callbacks. After firing, the trigger stays off until reset, except that a trigger with a tile
 * set re-arms once the plane leaves the box. An optional delay postpones the linked objects but
 * not the tile-set change.
 */
using UnityEngine;

public class trigger : MonoBehaviour {

    private game_data _gamedata;
    private game _game;

    public Transform[] linked_objects;
    public bool kill = false;
    public float delay;
    /// <summary>
    /// Tile set index to switch to on entry; a negative value means none and also turns off
    /// re-arming on exit.
    /// </summary>
    public int tile_set = -1;

    public bool visible = true; // if visible object can be made visible after by another trigger
    private bool _active = true;

    public bool do_once = false;
    private bool done_once = false;

    /// <summary>
    /// Countdown copied from delay on entry; it runs in scaled time while the trigger is off.
    /// </summary>
    private float activation_delay = 0;

    private BoxCollider2D box;

	// Use this for initialization
	void Start ()
    {
        box = gameObject.GetComponent<BoxCollider2D>();

        _gamedata = game_data.Instance();

        GameObject g_game = GameObject.Find("game");
        if (g_game) _game = g_game.GetComponent<game>();

        // Hidden linked objects appear only when the trigger fires; kill triggers leave their
        // objects as placed.
        if (!visible && !kill)
        {
            for (int i = 0; i < linked_objects.Length; i++)
            {
                if (linked_objects[i] != null)
                {
                    linked_objects[i].gameObject.SetActive(false);
                }
            }
        }
	}

    /// <summary>
    /// Restores linked objects for a replay. Each dynamic_object gets this trigger's do_once and is
    /// reset, unless a do_once trigger has already fired. Objects are hidden if the trigger is
    /// invisible or is a do_once trigger that has fired. Kill triggers touch no objects. Last,
    /// every trigger without do_once is re-armed.
    /// </summary>
    public void reset()
    {
        if (!kill)
            for (int i = 0; i < linked_objects.Length; i++)
            {
                if (linked_objects[i] != null)
                {
                    if (linked_objects[i].gameObject.GetComponent<dynamic_object>() != null)
                    {
                        linked_objects[i].gameObject.GetComponent<dynamic_object>().do_once = do_once;

                        if (_active == true || do_once == false)
                        {
                            linked_objects[i].gameObject.GetComponent<dynamic_object>().reset(true);
                        }
                    }

                    if (visible == false || (_active == false && do_once))
                        linked_objects[i].gameObject.SetActive(false);
                   
                }
            }

        if (do_once == false)
            _active = true;
    }

	// Update is called once per frame
	void Update () {

        if (_game == null) return;

	  Vector3 pos = _game.get_plane_real_pos();

      // Plane position in this object's local space, compared with the collider's offset and size,
      // so the box follows this object's position, rotation and scale.
      Vector3 pos_local = transform.InverseTransformPoint(pos);

      if (_active)
      {
          // Nothing fires while the game state is 999.
          if (_game.get_game_state() != 999)
          {
              if (pos_local.x > box.offset.x - box.size.x / 2.0f)
                  if (pos_local.x < box.offset.x + box.size.x / 2.0f)
                      if (pos_local.y > box.offset.y - box.size.y / 2.0f)
                          if (pos_local.y < box.offset.y + box.size.y / 2.0f)
                          {
                              // With a delay of 2, for example, the objects come on about two
                              // seconds after entry, even if the plane has left the box by then.
                              activation_delay = delay;

                              if (delay <= 0)
                                  for (int i = 0; i < linked_objects.Length; i++)
                                  {
                                      if (linked_objects[i] != null)
                                      {
                                          if (kill == false)
                                          {
                                              linked_objects[i].gameObject.SetActive(true);

                                              if (linked_objects[i].gameObject.GetComponent<dynamic_object>() != null)
                                              {
                                                  linked_objects[i].gameObject.GetComponent<dynamic_object>().activate();
                                              }
                                          }
                                          else
                                          {
                                              Destroy(linked_objects[i].gameObject);
                                              linked_objects[i] = null;
                                          }
                                      }
                                  }

                              // The tile-set change and the disarming happen at once on entry,
                              // whatever the delay.
                              if (tile_set >= 0)
                                  _game._change_tile_set(tile_set);

                              _active = false;
                          }
          }
      }
      else
      {
          // Delayed activation runs the same switch-on or destroy pass as on entry, once, when the
          // countdown crosses zero.
          if (activation_delay > 0)
          {
              activation_delay -= Time.deltaTime;
              if (activation_delay <= 0)
                  for (int i = 0; i < linked_objects.Length; i++)
                  {
                      if (linked_objects[i] != null)
                      {
                          if (kill == false)
                          {
                              linked_objects[i].gameObject.SetActive(true);

                              if (linked_objects[i].gameObject.GetComponent<dynamic_object>() != null)
                              {
                                  linked_objects[i].gameObject.GetComponent<dynamic_object>().activate();
                              }
                          }
                          else
                          {
                              Destroy(linked_objects[i].gameObject);
                              linked_objects[i] = null;
                          }
                      }
                  }
          }

          // Only tile-set triggers re-arm, and only once the plane is fully outside the box, so
          // one pass through the box fires once.
          if (tile_set >= 0 && _game.get_game_state() != 999)
              if (pos_local.x < box.offset.x - box.size.x / 2.0f ||
                  pos_local.x > box.offset.x + box.size.x / 2.0f ||
                  pos_local.y < box.offset.y - box.size.y / 2.0f ||
                  pos_local.y > box.offset.y + box.size.y / 2.0f)
              {
                  _active = true;
              }
      }
	
	}
}
