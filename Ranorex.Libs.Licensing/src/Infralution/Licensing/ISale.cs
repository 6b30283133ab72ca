using System;

namespace Infralution.Licensing {
    /// <summary>
    /// Interface for information describing a sales transaction by a distributor
    /// </summary>
    internal interface ISale {
        /// <summary>
        /// Name of the Product
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Name of the Distributor
        /// </summary>
        string DistributorName { get; }

        /// <summary>
        /// Date of sale
        /// </summary>
        DateTime Date { get; }

        /// <summary>
        /// Sales Reference (e.g. SO number)
        /// </summary>
        string Reference { get; }

        /// <summary>
        /// Quantity of licenses included in this sale
        /// </summary>
        short Quantity { get; }

        /// <summary>
        /// Any other user comments
        /// </summary>
        string Comments { get; }
    }
}
