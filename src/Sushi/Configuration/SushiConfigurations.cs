/*
 * The sushi configuration (Game.Configurations.Sushi), read from the JSON files of the data
 * folder's Sushi subfolder. Recipes load first, since the other parts refer to its sets and recipes.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace Sushi.Configuration
{
    public class SushiConfigurations
    {
        public SushiRecipesConfiguration Recipes { get; } = new SushiRecipesConfiguration();
        public SushiProgressionConfiguration Progression { get; } = new SushiProgressionConfiguration();
        public SushiCustomersConfiguration Customers { get; } = new SushiCustomersConfiguration();
        public SushiOrdersConfiguration Orders { get; } = new SushiOrdersConfiguration();
        public SushiCutProductsConfiguration SushiCutProducts { get; } = new SushiCutProductsConfiguration();

        public void Load(string dataFolder)
        {
            JObject Read(string name) => JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "Sushi", name)));

            Recipes.Load(Read("recipes.json"));
            Progression.Load(Read("progression.json"));
            Customers.Load(Read("customers.json"));
            Orders.Load(Read("orders.json"));
            SushiCutProducts.Load(Read("cutProducts.json"));
        }
    }
}
