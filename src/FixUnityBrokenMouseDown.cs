using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class FixUnityBrokenMouseDown : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Look for all object under the mouse cursor
            List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(ray));

            // Sort them from the closest to the furthest
            hits.Sort((h1, h2) => h1.distance.CompareTo(h2.distance));

            bool invoked = false;

            foreach (RaycastHit hit in hits)
            {
                if (invoked)
                    break;

                // Go up the hierarchy to find FixedOnMouseDown
                ComponentWithMethod hasOnMouseDown = ComponentThatCanReceiveMethod(hit.collider.gameObject, "FixedOnMouseDown");

                // Found one, invoke the method
                if (hasOnMouseDown.component != null)
                {
                    object result = hasOnMouseDown.method.Invoke(hasOnMouseDown.component, null);

                    // A method returning false lets the click pass on to the next hit;
                    // otherwise later (outermost) methods with the same name are not invoked.
                    bool cont = result == null ? true : ((bool)result);

                    if (!cont)
                        continue;

                    invoked = true;
                    break;
                }
            }
        }
    }

    private ComponentWithMethod ComponentThatCanReceiveMethod(GameObject go, string methodName)
    {
        // Go through all components on this gameobject, including MonoBehaviour
        // checking to see if it has the method on it.
        foreach (Component component in go.GetComponents(typeof(Component)))
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);

            if (method != null)
            {
                ComponentWithMethod c = new ComponentWithMethod();
                c.component = component;
                c.method = method;

                return c;
            }
        }

        // Recurse up through the parents and look for another valid object
        if (go.transform.parent != null)
            return ComponentThatCanReceiveMethod(go.transform.parent.gameObject, methodName);

        return new ComponentWithMethod();
    }

    private struct ComponentWithMethod
    {
        public Component component;
        public MethodInfo method;
    }
}
