/*
 * Field tag for the editor that only stores the type passed when it is placed.
 */
using UnityEngine;


[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class MultiEnumAttribute : PropertyAttribute
{
    public System.Type targetType;
    public MultiEnumAttribute(System.Type TargetType)
    {
        this.targetType = TargetType;
    }
}
