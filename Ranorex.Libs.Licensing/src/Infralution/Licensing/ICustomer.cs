namespace Infralution.Licensing {
    /// <summary>
    /// Interface for objects that describe a customer
    /// </summary>
    internal interface ICustomer {
        /// <summary>
        /// Customer last name
        /// </summary>
        string LastName { get; }

        /// <summary>
        /// Customer first name
        /// </summary>
        string FirstName { get; }

        /// <summary>
        /// Customer salutation
        /// </summary>
        string Salutation { get; }

        /// <summary>
        /// Customer Email address
        /// </summary>
        string Email { get; }

        /// <summary>
        /// Customer Company
        /// </summary>
        string Company { get; }

        /// <summary>
        /// Customer Street address
        /// </summary>
        string Street { get; }

        /// <summary>
        /// Customer City
        /// </summary>
        string City { get; }

        /// <summary>
        /// Customer State / Province
        /// </summary>
        string State { get; }

        /// <summary>
        /// Customer ZIP / Postal code
        /// </summary>
        string ZIP { get; }

        /// <summary>
        /// Customer Country
        /// </summary>
        string Country { get; }

        /// <summary>
        /// Customer Fax number
        /// </summary>
        string Fax { get; }

        /// <summary>
        /// Customer Phone number
        /// </summary>
        string Phone { get; }

        /// <summary>
        /// Any other user comments
        /// </summary>
        string Comments { get; }
    }
}
