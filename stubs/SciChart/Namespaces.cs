/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * The project's files import these namespaces without using a type from them; an empty namespace
 * is not kept in the assembly, so each holds one internal placeholder.
 */
namespace Abt.Controls.SciChart.Example.Drawing
{
    internal static class Placeholder
    {
    }
}

namespace Abt.Controls.SciChart.Example.Tutorial
{
    internal static class Placeholder
    {
    }
}

namespace Abt.Controls.SciChart.Example.ViewModelFiles
{
    internal static class Placeholder
    {
    }
}

namespace Abt.Controls.SciChart.Example.Viewmodels.SciChart2DExample
{
    internal static class Placeholder
    {
    }
}

namespace Abt.Controls.SciChart.Visuals.Annotations
{
    internal static class Placeholder
    {
    }
}

namespace Abt.Controls.SciChart.Visuals.Webcontrols
{
    internal static class Placeholder
    {
    }
}
