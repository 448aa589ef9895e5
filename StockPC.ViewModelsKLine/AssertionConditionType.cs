namespace StockPC.ViewModelsKLine
{
    /// <summary>   Specifies the condition that the assertion must conform to. </summary>
    public enum AssertionConditionType
    {
        /// <summary>   Gets a value indicating whether is true. </summary>
        IS_TRUE,

        /// <summary>   Gets a value indicating whether is false. </summary>
        IS_FALSE,

        /// <summary>   Gets a value indicating whether is null. </summary>
        IS_NULL,

        /// <summary>
        ///     Gets a value indicating whether is not null.
        /// </summary>
        IS_NOT_NULL
    }
}
