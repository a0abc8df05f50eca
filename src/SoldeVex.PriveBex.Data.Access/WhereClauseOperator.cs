/*
 * The four comparisons DbAccess can write; every extra name is an alias with the same value, so
 * switches see only four cases.
 */
namespace SoldeVex.PriveBex.Data.Access
{
    public enum WhereClauseOperator
    {
        EqualTo,
        Equal = EqualTo,
        OP_EQUAL = EqualTo,
        OP_NOT_EQUAL,
        LessThanOrEqualTo,
        LessThanOrEqual = LessThanOrEqualTo,
        EqualsLessThan = LessThanOrEqualTo,
        GreaterThanOrEqualTo,
        GreaterThanOrEqual = GreaterThanOrEqualTo,
        EqualsMoreThan = GreaterThanOrEqualTo
    }
}
