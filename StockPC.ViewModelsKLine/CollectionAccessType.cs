using System;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// When applied to a collection parameter, indicates that this method accesses collection
    /// element and could count on the collection being not empty.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>   No access. </summary>
        None = 0, 

        /// <summary>
        /// UpdatedContent includes ModifyExistingContent, because 6 is ModifyExistingContent plus 4.
        /// </summary>
        Read = 1,	// Method does something with the collection itself, like read 'Count' property or pass the collection to another method
        ModifyExistingContent = 2,	// Method modifies the existing collection content
        UpdatedContent = 6	// Method can change collection content
    }
}
