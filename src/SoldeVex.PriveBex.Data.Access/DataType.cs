/*
 * Two value kinds for update fields; typeText and typeNumeric are aliases.
 */
namespace SoldeVex.PriveBex.Data.Access
{
    public enum DataType
    {
        String,
        typeText = String,
        Double,
        typeNumeric = Double
    }
}
