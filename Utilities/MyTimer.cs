/*
 * Only declared as a field type by RealTimeChartDataModel; nothing creates or calls it.
 */
namespace Utilities
{
    public class MyTimer
    {
    }
}
