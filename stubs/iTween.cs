// Stand-in for iTween (the tween library): FadeTo and MoveTo bring the target's alpha or position
// to the value given over the time given, in game time. A destroyed target is left alone.
using UnityEngine;

public class iTween : MonoBehaviour {
	GUITexture fadeTexture;
	Material fadeMaterial;
	float fromAlpha, toAlpha;
	bool fading;
	Vector3 from, to;
	float duration, elapsed;

	public static void FadeTo(GameObject target, float alpha, float time) {
		if (target == null) {
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.fading = true;
		tween.fadeTexture = target.guiTexture;
		tween.fadeMaterial = tween.fadeTexture == null && target.renderer != null ? target.renderer.material : null;
		tween.fromAlpha = tween.fadeTexture != null ? tween.fadeTexture.color.a : tween.fadeMaterial != null ? tween.fadeMaterial.color.a : alpha;
		tween.toAlpha = alpha;
		tween.duration = time;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		if (target == null) {
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = position;
		tween.duration = time;
	}

	void Update() {
		elapsed += Time.deltaTime;
		// Progress here is linear in time; iTween itself eases by default with easeOutExpo, so
		// values part way through differ from the library's.
		float t = duration <= 0 || elapsed >= duration ? 1f : elapsed / duration;
		if (fading) {
			float a = fromAlpha + (toAlpha - fromAlpha) * t;
			if (fadeTexture != null) {
				Color c = fadeTexture.color;
				c.a = a;
				fadeTexture.color = c;
			} else if (fadeMaterial != null) {
				fadeMaterial.color = new Color(fadeMaterial.color.r, fadeMaterial.color.g, fadeMaterial.color.b, a);
			}
		} else {
			transform.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}
		if (t >= 1f) {
			Destroy(this);
		}
	}
}
