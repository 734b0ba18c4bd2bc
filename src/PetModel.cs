using UnityEngine;

/// <summary>
/// A pet's model; plays its motions.
/// </summary>
public class PetModel : MonoBehaviour
{
    public Animator animator;

    public void PlayHappyMotion()
    {
        animator.Play("happy");
    }
}
