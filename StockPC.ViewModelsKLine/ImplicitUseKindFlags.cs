using System;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    ///     Specify what is considered to be used implicitly when marked
    ///     with <see cref="ImplicitUseKindFlags.Access" /> or
    ///     <see cref="ImplicitUseKindFlags.Assign" />
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and fixed-signature instantiation into 7; it is declared
        /// before those members, which the compiler allows.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>   Gets a value indicating whether this object is access. </summary>
        Access = 1,

        /// <summary>   Gets a value indicating whether the assign is. </summary>
        Assign = 2,

        /// <summary>   Gets a value indicating whether this object is instantiated with fixed constructor signature. </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>   Gets a value indicating whether this object is instantiated no fixed constructor signature. </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
