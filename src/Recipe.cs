/*
 * A kitchen recipe: its name and the products it needs, kept as a JSON file.
 */
using System.Collections.Generic;

public class Recipe : JsonSerializable
{
    public override string JsonPrefix => "Recipe";

    public string Name;

    public List<int> ProductIds = new List<int>();
}
