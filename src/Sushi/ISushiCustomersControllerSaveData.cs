/*
 * Marks a customers controller's save data; each controller reads back only its own kind.
 */
namespace Sushi
{
    public interface ISushiCustomersControllerSaveData
    {
    }
}
