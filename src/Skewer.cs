/*
 * A tool that picks products in a range, like a container.
 */
public class Skewer : MelteNix.Kitchen.Interactive.Tool
{
}
