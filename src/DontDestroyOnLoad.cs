using UnityEngine;

/* Must be attached to components that should live between scene loads */
public class DontDestroyOnLoad : MonoBehaviour {
	/* Awake, called before Start */
	void Awake () {
		// Applies to the whole GameObject, so all of its components and children survive scene
		// loads.
		DontDestroyOnLoad(gameObject);
	}
}
