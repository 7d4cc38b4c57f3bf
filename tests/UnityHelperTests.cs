// The project's Unity helpers (UnityEx, the Toggle.Set extension) on the engine stand-in.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UnityHelperTests : Stage
{
	[Fact]
	public void CreateAddChildPutsACloneUnderTheParent()
	{
		GameObject parent = new GameObject("Parent");
		parent.layer = 5;
		GameObject prefab = new GameObject("Cell");
		prefab.transform.localPosition = new Vector3(3f, 4f, 0f);

		GameObject kept = parent.CreateAddChild(prefab);
		GameObject cleared = parent.CreateAddChild(prefab, true);

		Assert.Same(parent.transform, kept.transform.parent);
		Assert.Equal(5, kept.layer);
		Assert.Equal(new Vector3(3f, 4f, 0f), kept.transform.localPosition);
		Assert.Equal(Vector3.zero, cleared.transform.localPosition);
		Assert.Equal(2, parent.transform.childCount);
	}

	[Fact]
	public void AnimationEndsSomeFramesAfterPlay()
	{
		Animator animator = new GameObject("Dialog").AddComponent<Animator>();
		animator.Play("Open");
		Assert.False(animator.IsAnimationEnd());
		Assert.True(PlayerLoop.RunUntil(() => animator.IsAnimationEnd(0), 60));
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));

		animator.Play("Open", 0, 0f);
		Assert.False(animator.IsAnimationEnd());
	}

	[Fact]
	public void ToggleSetNotifiesOnlyWhenAsked()
	{
		Toggle toggle = new GameObject("Filter").AddComponent<Toggle>();
		int calls = 0;
		toggle.onValueChanged.AddListener(on => calls++);

		toggle.Set(true, false);
		Assert.True(toggle.isOn);
		Assert.Equal(0, calls);

		toggle.Set(false, true);
		Assert.False(toggle.isOn);
		Assert.Equal(1, calls);
	}
}
