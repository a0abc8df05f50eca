/*
 * Provider-neutral name and value pair that DbAccess copies into the provider's own parameters.
 */
namespace SoldeVex.PriveBex.Data.Access
{
    public class DbParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
