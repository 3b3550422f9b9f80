/*
 * Holds a sprite renderer and an animator, both assignable in the Inspector.
 */
using UnityEngine;

public class EnemyForm : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
}
