/*
 * Each frame, shows the price of the product whose SKU equals android_sku on the "price" child's
 * text. The text stays unchanged until game_data holds a matching product.
 */
using UnityEngine;

public class set_price : MonoBehaviour {
	public string android_sku;
	public string ios_sku;
	
	private game_data _gamedata;
	private Transform pr;
	
	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		pr = transform.FindChild("price");
	}
	
	void OnEnable () {
	}
	
	void Update () {
		if(pr != null && _gamedata.products_list != null)
		{
			for(int i = 0; i < _gamedata.products_list.Count; i++)
			{
				GoogleProductTemplate p = _gamedata.products_list[i];
				if(string.Compare(p.SKU, android_sku) == 0) {
					pr.gameObject.GetComponent<TextMesh>().text = p.price;
					break;
				}
			}
		}
	}
}
