// Stand-in for Unity's AnimatorControllerParameterType (UnityEngine): the type of an Animator parameter.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
}
