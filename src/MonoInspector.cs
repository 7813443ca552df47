/*
 * Defines two Unity property attributes holding tooltip text, one also holding a min and max, plus
 * a class that wraps a string and returns it from ToString.
 */
using UnityEngine;

public class RangedTooltipAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;
    public readonly string text;
    /// <summary>
    /// The arguments are stored as given, with no check that min is at most max.
    /// </summary>
    public RangedTooltipAttribute( string text, float min, float max )
    {
        this.text = text;
        this.min = min;
        this.max = max;
    }
}

public class TooltipAttribute : PropertyAttribute
{

    public readonly string text;

    public TooltipAttribute( string text )
    {
        this.text = text;
    }
}

public class Field
{
    private readonly string parameter;

    public Field( string parameter )
    {
        this.parameter = parameter;
    }

    public override string ToString()
    {
        return parameter;
    }
}
