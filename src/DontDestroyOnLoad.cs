/*
 * Keeps one object per tag alive across scene loads and destroys any later duplicates.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		if (GameObject.FindGameObjectsWithTag(this.gameObject.tag).Length > 1)
		{
			GameObject.Destroy(this.gameObject);
		}

		GameObject.DontDestroyOnLoad(this.gameObject);
	}
}
