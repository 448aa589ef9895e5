using System;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    ///     Should be used on attributes and causes ReSharper
    ///     to not mark symbols marked with such attributes
    ///     as unused (as well as by other usage inspections)
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself, so only the marked symbol and not its members is considered used.
        /// </summary>
        Default = Itself,

        /// <summary>   Gets a value indicating whether this object is itself. </summary>
        Itself = 1,

        /// <summary>   Gets a value indicating whether the. </summary>
        Members = 2,

        /// <summary>   Gets a value indicating whether the with member. </summary>
        WithMembers = Itself | Members
    }
}
