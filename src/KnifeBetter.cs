/*
 * The knife that cuts sushi products.
 */
public class KnifeBetter : MelteNix.Kitchen.Interactive.Tool
{
}
