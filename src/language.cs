/*
 * Loads the language_pack resource as a JSON array whose element 0 is the entry count. It then
 * broadcasts init_language_strings with count*6+10, followed by one add_language_string per entry.
 */
using UnityEngine;
using System.Collections;

public class language : MonoBehaviour {
	string[] array;
	string json_output;
	ArrayList str_array;
	// Use this for initialization
	void Start () {

		object load_object = Resources.Load ("language_pack");

		if (load_object != null) {
			string jsonData = load_object.ToString ();

			ArrayList jarray = (ArrayList)MiniJSON.jsonDecode (jsonData);

			int num = int.Parse (jarray [0].ToString ());

			int items_per_entry = 6;
			// Entries begin at index 6, so a count of 2 reads indices 6–11 and 12–17.
			int offset = items_per_entry;
			
			BroadcastMessage ("init_language_strings", num * items_per_entry + 10);

			for (int l = 0; l < num; l++)
			{
				// Only the first six of the nine slots are overwritten; the last three keep these
				// placeholders.
				string[] strarray = new string[]{"a", "b", "c", "d", "e", "f", "g", "h", "i"};

				for (int i = 0; i < items_per_entry; i++)
				{
					strarray[i] = jarray[offset + l * items_per_entry + i].ToString ();
				}
				BroadcastMessage ("add_language_string", strarray);	
			}
		} else {
			Debug.Log("missing language_pack !!");
		}
	}
}
