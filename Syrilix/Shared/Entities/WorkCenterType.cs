/*
 * Four work center kinds numbered 1 to 4; the default value 0 names none.
 */
namespace Syrilix.Shared.Entities
{
    public enum WorkCenterType
    {
        Machine = 1,
        AssemblyLine = 2,
        ManualStation = 3,
        Outsource = 4
    }
}
