/*
 * Declares the contract that maps a signed-in user to a workflow login record.
 */
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Service.Data.Contract.Workflow;

namespace SoldeVex.PriveBex.Business.WorkFlow
{
    public interface IWorkFlow
    {
        WfUserLogin GetUserLogin(UserData user);
    }
}
