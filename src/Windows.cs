/*
 * Returns the first loaded object of type T, inactive ones included.
 */
using UnityEngine;

 public class Windows {
	public static T GetWindow<T>() where T : Object {
		T[] windows = Resources.FindObjectsOfTypeAll(typeof(T)) as T[];
		return windows[0];
	}
}
