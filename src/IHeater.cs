/*
 * Something that heats what it holds; Heat is its current heat.
 */
public interface IHeater
{
    float Heat { get; }
}
