/*
 * Keeps the cannon gift item's Animator off until the attack cannon prefab loads from Resources.
 * Its Animation child is then moved under this object, and OnAnimComplete plays that animation's
 * "Shoot" clip.
 */
using UnityEngine;
using System.Collections;

public class GiftItemCannon : MonoBehaviour
{
	private Animator animator;
	private Animation animation;

	IEnumerator Start()
	{
		animator = GetComponent<Animator>();
		animator.enabled = false;

		ResourceRequest request = Resources.LoadAsync<GameObject> ("Prefabs/Island/AttackCannon");
		yield return request;
		GameObject go = Instantiate(request.asset as GameObject) as GameObject;		
		animation = go.GetComponentInChildren<Animation>();
		// Passing false keeps the child's local transform, and the prefab shell is destroyed once
		// the child has been moved out of it.
		animation.transform.SetParent (transform, false);
		Destroy (go);

		animator.enabled = true;
	}

	public void OnAnimComplete()
	{
		animation.Play("Shoot");
	}
}
