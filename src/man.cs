/*
 * A hanging figure joined by a CharacterJoint to attached_to's rigidbody and drawn from an atlas
 * by a random body column and its _id row. Once dead its joint gets a tiny break force, and each
 * frame it casts rays from z -20 into the scene and reads the texture from get_col_tiles at each
 * hit; on an opaque pixel it freezes and drops a skull once.
 */
using UnityEngine;

public class man : MonoBehaviour {

  private game _game;
  private game_data _gamedata;

  public int _id;
  private int _body;
  
  public float _alpha = 0.5f;

  public bool alive = true;
  private bool ground = false;

  public Transform attached_to;

  private GameObject skull_prefab;

  void Start () {
    _game = GameObject.Find("game").GetComponent<game>();
    _gamedata = game_data.Instance();
    gameObject.GetComponent<CharacterJoint>().connectedBody = attached_to.gameObject.GetComponent<Rigidbody>();
    skull_prefab = (GameObject)Resources.Load("prefabs/skull");
    // Floors Random.value times 3, e.g. 0.7 gives 2; each column is 0.25 wide, and each _id row
    // 0.125 lower from 0.875.
    _body = Mathf.FloorToInt(Random.value * 3.0f);
  }

  void Update () {
    GetComponent<Renderer>().material.color = new Color(1, 1, 1, _alpha);
    GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0 + 0.25f * _body, 0.875f - 0.125f * _id);
    if (!alive && gameObject.GetComponent<CharacterJoint>()) {
      gameObject.GetComponent<CharacterJoint>().breakForce = 0.0001f;
    }

    if (gameObject.GetComponent<CharacterJoint>()) {
      gameObject.GetComponent<CharacterJoint>().anchor = new Vector3(0, (_alpha - 0.5f) * 0.45f, 0);
      // Higher ids hang further down: at _alpha 0.5, _id 0 gives -0.1125 and _id 1 gives -0.225.
      gameObject.GetComponent<CharacterJoint>().connectedAnchor = new Vector3(0, - (_id + 1) * _alpha * 0.45f / 2.0f, 0);
    }

    // Restored every frame, so the full freeze below lasts only while a hit still lands on an
    // opaque pixel.
    gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

    Texture2D tex = _game.get_map().get_col_tiles() as Texture2D;

    if (_alpha > 0.0f && !alive && tex) {

      Vector3 p0 = transform.position;
      p0.z = -20;

      Ray vert = new Ray(p0, new Vector3(0.0f, 0.0f, 1.0f));
      RaycastHit[] hit = Physics.RaycastAll(vert, 100);

      foreach (RaycastHit h in hit) {

        Material mat = h.collider.gameObject.GetComponent<Renderer>().material;
        // The second uv set is mapped through the hit material's tiling and offset into pixel
        // coordinates of the texture; alpha above 0.5 counts as solid.
        Vector2 uv = h.textureCoord2;
        uv.Scale(mat.mainTextureScale);
        uv += mat.mainTextureOffset;
        Color px = tex.GetPixel(
          (int)(uv.x * (float)tex.width),
          (int)(uv.y * (float)tex.height)
        );
        if (px.a > 0.5f) {
          gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
          if (!ground) {
            Vector3 pp = transform.position;
            pp.z -= 1;
            Instantiate(skull_prefab, pp, new Quaternion(0, 0, 0, 0));
            ground = true;
          }
        }
      }
    }
	}
}
