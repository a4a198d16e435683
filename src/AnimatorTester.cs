/*
 * Each time the component is enabled, fills statesName with the names of the sibling Animator's
 * parameters, which are parameter names, not state names.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Animator))]
public class AnimatorTester : MonoBehaviour {

    [HideInInspector]
    public List<string> statesName = new List<string>();

    void OnEnable()
    {
        GetAllStateInAnimator();
    }

    public void GetAllStateInAnimator()
    {
        // Cleared first so repeated enables don't append duplicates.
        statesName.Clear();
        Animator animator = GetComponent<Animator>();
        AnimatorControllerParameter[] parameters = animator.parameters;
        for (int idx = 0; idx < parameters.Length; ++idx)
        {
            statesName.Add(parameters[idx].name);
        }
    }
}
