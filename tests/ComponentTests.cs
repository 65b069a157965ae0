/*
 * Runs single components in an empty scene at 30 frames a second. A Rotator turns its cube about Y
 * by its speed in degrees each second, and ScrollingUVs moves the main texture offset by its rate
 * each second. Punch sets the DoPunch animator flag after a trigger exit and clears it once the
 * Hit state plays.
 */
using UnityEngine;
using Xunit;

public class ComponentTests {
	[Fact]
	public void RotatorTurnsAboutYByItsSpeed() {
		Play play = new Play("Empty");
		GameObject cube = new GameObject("cube");
		cube.AddComponent<Rotator>().rotateSpeed = 90f;
		play.Seconds(1);
		// 90 degrees about Y: (0, sin 45, 0, cos 45).
		Assert.Equal(0.7071, cube.transform.rotation.y, 2);
		Assert.Equal(0.7071, cube.transform.rotation.w, 2);
	}

	[Fact]
	public void ScrollingUVsKeepsGrowingWhileHidden() {
		Play play = new Play("Empty");
		GameObject plane = new GameObject("plane");
		Renderer r = plane.AddComponent<MeshRenderer>();
		plane.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.5f, 0f);
		play.Seconds(1);
		Assert.Equal(0.5, r.material.GetTextureOffset("_MainTex").x, 3);
		r.enabled = false;
		play.Seconds(1);
		Assert.Equal(0.5, r.material.GetTextureOffset("_MainTex").x, 3);
		r.enabled = true;
		play.Frames(1);
		// Two seconds at 0.5 a second give 1.0, and one more frame adds 0.5 / 30 = 1/60. The
		// offset went on growing while the renderer was off and is written again once the renderer
		// is on.
		Assert.Equal(1.0 + 1 / 60.0, r.material.GetTextureOffset("_MainTex").x, 3);
	}

	[Fact]
	public void PunchIsRequestedOnTriggerExitAndClearedInHit() {
		Play play = new Play("Empty");
		GameObject fighter = new GameObject("fighter");
		Animator anim = fighter.AddComponent<Animator>();
		fighter.AddComponent<Punch>();
		play.Frames(1);
		fighter.SendMessage("OnTriggerExit", fighter.AddComponent<Collider>());
		play.Frames(1);
		Assert.True(anim.GetBool(Animator.StringToHash("DoPunch")));
		// Entering the Hit state is what clears the flag.
		anim.Play("Hit");
		play.Frames(1);
		Assert.False(anim.GetBool(Animator.StringToHash("DoPunch")));
	}
}
