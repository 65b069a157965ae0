using UnityEngine;

public class AI : MonoBehaviour {
	static int Decision;				// Decision made by AI
	public static int aibullets; 		// number of AI bullets
	static GameObject EnemyRepr;		// Enemy game character representative
	
	// Use this for initialization
	void Awake () {
		EnemyRepr = GameObject.Find("Enemy"); // gameobject representative of enemy
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// Perform a move
	public static void Play() {
		// Random.Range with int arguments excludes the upper bound, so Decision is 1, 2 or 3.
		Decision = Random.Range(1, 4);	// randomly choose decision
		// perform actions depending on the is the action being performed is possible
		if (Decision == 1) {
			// Shooting needs a bullet, and the bullet is spent now, before Game.Compare resolves
			// the round.
			if (aibullets > 0) {	// check if action is valid 
				Game.AIDecision = "Shoot";
				aibullets--;	// update current num bullets
				EnemyRepr.animation.Play("soldierIdle");
 				EnemyRepr.animation.CrossFade("soldierIdleRelaxed", 0.5f);
			} else { Play(); }	// if action is not valid, randomly select again
		} else if (Decision == 2) {
			// Loading is refused at three bullets, which caps aibullets at 3. The retries always
			// end, because Block never fails.
			if (aibullets != 3) {	// check if action is valid
				Game.AIDecision = "Load";
				EnemyRepr.animation.Play("soldierHitFront");
 				EnemyRepr.animation.CrossFade("soldierIdleRelaxed", 0.5f);
			} else { Play(); }	// if action is not valid, randomly select again
		} else if (Decision == 3) {	// block action is always valid
			Game.AIDecision = "Block";
			EnemyRepr.animation.Play("soldierCrouch");
 			EnemyRepr.animation.CrossFade("soldierIdleRelaxed", 0.5f);
		}
	}
}
