/*
 * The outcome of serving a special customer's order; a customer holds one once its dish is served.
 */
using System;

namespace Sushi
{
    [Serializable]
    public class OrderDishServeResult
    {
    }
}
