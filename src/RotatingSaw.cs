/*
 * Once active, spins each listed root transform about the z axis by its own rotationSpeed degrees
 * per second; until then it polls CheckCondition each frame.
 */
using UnityEngine;

[SelectionBase]
public class RotatingSaw : MoveableTrap
{
    public RotatingTrap[] rotatingTraps;

    private void Update()
    {
        if(active)
        {
            for (int i = 0; i < rotatingTraps.Length; i++)
            {
                rotatingTraps[i].rootTransform.Rotate(new Vector3(0, 0, rotatingTraps[i].rotationSpeed * Time.deltaTime));
            }
        }
        else
        {
            CheckCondition();
        }
    }
}

[System.Serializable]
public class RotatingTrap
{ 
    public Transform rootTransform;
    public float rotationSpeed;
}
