/*
 * Attribute holding the lower and upper limits for a min/max range field.
 */
using UnityEngine;


public class MinMaxRangeAttribute : PropertyAttribute
{
    public float minLimit;
    public float maxLimit;

    public MinMaxRangeAttribute(float minLimit, float maxLimit)
    {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
    }
}
