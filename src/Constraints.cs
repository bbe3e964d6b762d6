/// <summary>
/// Three choices, none, horizontal or vertical; None is the zero default.
/// </summary>
public enum Constraints
{
    None,
    Horizontal,
    Vertical
}
