/*
 * Holds one named text value passed to a step.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    public class Variable
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
