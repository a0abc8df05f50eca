/*
 * Carries the employee ID of a workflow login in emp_id.
 */
namespace SoldeVex.PriveBex.Service.Data.Contract.Workflow
{
    public class WfUserLogin
    {
        public string emp_id { get; set; }
    }
}
