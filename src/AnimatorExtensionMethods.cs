/*
 * Animator extension methods that fire a trigger only when the controller declares a parameter
 * with exactly that name; otherwise they log the animator's name and the missing trigger instead
 * of firing.
 */
using UnityEngine;

public static class AnimatorExtensionMethods
{
    public static void TSsetTrigger(this Animator animator, string triggerString)
    {
        //關鍵的部分 使用extension與static確保方法可以直接使用在物件上
        //也可以不使用extension static 這是在應用在unity目前唯一有用到extension的地方
        AnimatorControllerParameter[] parameters = animator.parameters;
        for (int idx = 0; idx < parameters.Length; ++idx)
        {
            if (triggerString == parameters[idx].name)
            {
                animator.SetTrigger(triggerString);
                return;
            }
        }
        Debug.Log(animator.name+" cant find trigger" + triggerString);
    }

    public static void TSsetTrigger(this Animator animator, TSArtEnums.HumanAct triggerEnum)
    {
        // The enum member's name is the trigger name, e.g. HumanAct.WALK looks for a parameter
        // called "WALK".
        string triggerString = triggerEnum.ToString();
        //關鍵的部分 使用extension與static確保方法可以直接使用在物件上
        //也可以不使用extension static 這是在應用在unity目前唯一有用到extension的地方
        for (int idx = 0; idx < animator.parameterCount; ++idx)
        {
            if (triggerString == animator.parameters[idx].name)
            {
                animator.SetTrigger(triggerString);
                return;
            }
        }
        Debug.Log(animator.name + " cant find trigger" + triggerString);
    }
}
