using UnityEngine;

/// <summary>
/// A slime's pupil: sits at a small radius from its parent, the eye, toward objectiveStatic.
/// </summary>
public class LookingEye : MonoBehaviour {
	public static GameObject objectiveStatic;
	public float radius = 0.05f;

	// Update is called once per frame
	void Update () {
		if (objectiveStatic == null) {
			return;
		}
		Vector2 toObjective = objectiveStatic.transform.position - transform.parent.position;
		transform.position = (Vector2)transform.parent.position + toObjective.normalized * radius;
	}
}
