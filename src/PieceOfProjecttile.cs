/*
 * Adds nothing to EnemyProjecttile; it gives pooled fragments their own component type.
 */
using UnityEngine;

public class PieceOfProjecttile : EnemyProjecttile
{
}
