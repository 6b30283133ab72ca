using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

using NLog;
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Core;

namespace Ranorex
{
    /// <summary>Provides functionality for validating conditions and throwing an exception if they aren't fulfilled</summary>
    public static class Validate
    {
        private const string ReportCategory = "Validation";

        /// <summary>
        /// DEPRECATED! Holds the default validation messages that will be used if no explicit message is specified.<br/>
        /// If it is set to <c>null</c> or an empty string,<br/>
        /// the message for the respective validation operation is provided by the framework.
        /// </summary>
        public static readonly string DefaultMessage; // not used anymore

        internal static readonly System.Drawing.Color IgnoreColor = System.Drawing.Color.FromArgb(40, 171, 102, 165);

        internal static readonly string NullString = "(null)";
        internal static readonly string NotRetrievedString = "(not retrieved)";

        internal static readonly string ItemInfoNullString = " (itemInfo is null)";
        internal static readonly string ElementNullString = " (element is null)";
        internal static readonly string ElementNotValidString = " (element is not valid)";

        internal static readonly string DefaultMessageForAttributeEqualWithItemInfoWithRegex                = "Attribute '{1}' of element for item '{0}' does @ValidateNOT@match the specified RegEx@Validate.AttributeREASON@.";
        internal static readonly string DefaultMessageForAttributeEqualWithElementWithRegex                = "Attribute '{1}' of element '{0}' does @ValidateNOT@match the specified RegEx@Validate.AttributeREASON@.";

        internal static readonly string DefaultMessageForAttributeEqualWithItemInfoWithObject              = "Attribute '{1}' of element for item '{0}' does @ValidateNOT@match the specified value@Validate.AttributeREASON@.";
        internal static readonly string DefaultMessageForAttributeNotEqualWithItemInfoWithObject           = "Attribute '{1}' of element for item '{0}' does @ValidateTRUENOT@match the specified value@Validate.AttributeREASON@.";

        internal static readonly string DefaultMessageForAttributeContainsWithItemInfo                     = "Attribute '{1}' of element for item '{0}' @ValidateNOTCONTAINS@@Validate.AttributeREASON@.";
        internal static readonly string DefaultMessageForAttributeContainsWithElement                      = "Attribute '{1}' of element '{0}' @ValidateNOTCONTAINS@@Validate.AttributeREASON@.";
        internal static readonly string DefaultMessageForAttributeNotContainsWithItemInfo                  = "Attribute '{1}' of element for item '{0}' @ValidateTRUENOTCONTAINS@@Validate.AttributeREASON@.";
        internal static readonly string DefaultMessageForAttributeNotContainsWithElement                   = "Attribute '{1}' of element '{0}' @ValidateTRUENOTCONTAINS@@Validate.AttributeREASON@.";

        internal static readonly string AttributeEqualReasonWithObjectString                                = String.Concat(new string[]{" (actual='", "{2}", "', expected='", "{3}", "')"});
        internal static readonly string AttributeNotEqualReasonWithObjectString                             = " (actual='{2}', expected!='{3}')";
        internal static readonly string AttributeEqualReasonWithRegexString                                 = " (actual='{2}', regex='{3}')";

        /// <summary>
        /// <para>Determines whether the reporting of validation calls is enabled or disabled.</para>
        /// <para>Default value is <c>true</c>.</para>
        /// </summary>
        public static bool EnableReport { get; set; } = true;

#region Validate.AreEqual

        #region Object/Object

        /// <summary>Determines whether the specified objects are equal.</summary>
        /// <param name="actual">The actual object (that should be tested).</param>
        /// <param name="expected">The expected object.</param>
        /// <seealso cref="AreEqual(object,object,string,bool)">Validate.AreEqual with additional parameters</seealso>
        public static void AreEqual(object actual, object expected)
        {
            AreEqual(actual, expected, null, true);
        }

        /// <summary>Determines whether the specified objects are equal.</summary>
        /// <param name="actual">The actual object (that should be tested).</param>
        /// <param name="expected">The expected object.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="AreEqual(object,object,string,bool)">Validate.AreEqual with additional parameters</seealso>
        public static void AreEqual(object actual, object expected, string message)
        {
            AreEqual(actual, expected, message, true);
        }

        /// <summary>Determines whether the specified objects are equal.</summary>
        /// <param name="actual">The actual object (that should be tested).</param>
        /// <param name="expected">The expected object.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the objects are not equal;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the objects are equal; otherwise, <c>false</c>.</returns>
        public static bool AreEqual(object actual, object expected, string message, bool exceptionOnFail)
        {
            return AreEqual(actual, expected, message, new Options(exceptionOnFail));
        }

        /// <summary>Determines whether the specified objects are equal.</summary>
        /// <param name="actual">The actual object (that should be tested).</param>
        /// <param name="expected">The expected object.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the objects are equal; otherwise, <c>false</c>.</returns>
        public static bool AreEqual(object actual, object expected, string message, Validate.Options options)
        {
            if (message == null) message = "Objects are @ValidateNOT@equal (actual='{0}', expected='{1}').";

            object actualRepl = ReturnReplacedObjectToString(actual);
            object expectedRepl = ReturnReplacedObjectToString(expected);
            message = string.Format(message, actualRepl ?? NullString, expectedRepl ?? NullString);

            return IsTrueInternal(
                (actual == null) ? (expected == null) : actual.Equals(expected),
                message,
                options,
                null,
                null);
        }

        #endregion

        #region String/RegEx

        /// <summary>Tests whether the specified string matches a specified regular expression.</summary>
        /// <param name="actual">The actual string.</param>
        /// <param name="regex">The regular expression.</param>
        /// <seealso cref="AreEqual(string,Regex,string,bool)">Validate.AreEqual with additional parameters</seealso>
        public static void AreEqual(string actual, Regex regex)
        {
            AreEqual(actual, regex, null, true);
        }

        /// <summary>Tests whether the specified string matches a specified regular expression.</summary>
        /// <param name="actual">The actual string.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="AreEqual(string,Regex,string,bool)">Validate.AreEqual with additional parameters</seealso>
        public static void AreEqual(string actual, Regex regex, string message)
        {
            AreEqual(actual, regex, message, true);
        }

        /// <summary>Tests whether the specified string matches a specified regular expression.</summary>
        /// <param name="actual">The actual string.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the string does not match the regular expression;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the specified string matches the regular expression; otherwise, <c>false</c>.</returns>
        public static bool AreEqual(string actual, Regex regex, string message, bool exceptionOnFail)
        {
            return AreEqual(actual, regex, message, new Options(exceptionOnFail));
        }

        /// <summary>Tests whether the specified string matches a specified regular expression.</summary>
        /// <param name="actual">The actual string.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the specified string matches the regular expression; otherwise, <c>false</c>.</returns>
        public static bool AreEqual(string actual, Regex regex, string message, Options options)
        {
            if( regex == null )
                throw new ArgumentNullException("regex");

            if (message == null) message = "String '{0}' does @ValidateNOT@match regex '{1}'.";

            bool actualResult;
            if (actual == null)
            {
                actual = NullString;
                actualResult = false;
            }
            else
            {
                actualResult = regex.IsMatch(actual);
            }
            message = string.Format(message, actual, regex);

            return IsTrueInternal(actualResult, message, options, null, null);
        }

        #endregion

#endregion

#region Validate.Attribute

        #region Equal/NotEqual

        #region RepoItemInfo

        #region Object/Object

        /// <summary>
        /// <para>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </para>
        /// <para>Note: Use this only for non String attributes, if string is meant. Use AttributeEqual or AttributeContains instead.</para>
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Repository.RepoItemInfo,string,object,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Repository.RepoItemInfo itemInfo, string name, object value)
        {
            Attribute(itemInfo, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Repository.RepoItemInfo,string,object,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message)
        {
            Attribute(itemInfo, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the item's element and the specified value are not equal;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, bool exceptionOnFail)
        {
            return Attribute(itemInfo, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeEqualWithItemInfoWithObject;

            return AttributeEqualInternal(itemInfo, name, value, message, options);
        }

        #endregion

        #region String/RegEx

        /// <summary>
        /// Determines whether the attributes of the item's elements matches the specified regular expression.<br/>
        /// If the attribute has more than one value the regular expression is tested against each attribute value,<br/>
        /// until the expression succeeds or the end is reached.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Repository.RepoItemInfo,string,Regex,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex)
        {
            Attribute(itemInfo, name, regex, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Repository.RepoItemInfo,string,Regex,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message)
        {
            Attribute(itemInfo, name, regex, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the attribute of the item's element does not match the specified regular expression;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the attribute of the item's element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message, bool exceptionOnFail)
        {
            return Attribute(itemInfo, name, regex, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the attribute of the item's element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message, Options options)
        {
            if (message == null)
                message = DefaultMessageForAttributeEqualWithItemInfoWithRegex;

            return AttributeRegexInternal(itemInfo, name, regex, message, options);
        }

        #endregion

        #endregion

        #region Element

        #region Object/Object

        /// <summary>
        /// <para>
        /// Determines whether the value of the element is equal to the specified value.
        /// </para>
        /// <para>Note: Use this only for non String attributes, if string is meant. Use AttributeEqual or AttributeContains instead.</para>
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Element,string,object,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Element element, string name, object value)
        {
            Attribute(element, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Element,string,object,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Element element, string name, object value, string message)
        {
            Attribute(element, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the element and the specified value are not equal;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Element element, string name, object value, string message, bool exceptionOnFail)
        {
            return Attribute(element, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Element element, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeEqualWithItemInfoWithObject;

            return AttributeEqualInternal(element, name, value, message, options, null);
        }

        #endregion

        #region String/RegEx

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.<br/>
        /// If the attribute has more than one value the regular expression is tested against each attribute value,<br/>
        /// until the expression succeeds or the end is reached.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Element,string,Regex,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Element element, string name, Regex regex)
        {
            Attribute(element, name, regex, null, true);
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.<br/>
        /// If the attribute has more than one value the regular expression is tested against each attribute value,<br/>
        /// until the expression succeeds or the end is reached.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="Attribute(Ranorex.Core.Element,string,Regex,string,bool)">Validate.Attribute with additional parameters</seealso>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Attribute(Core.Element element, string name, Regex regex, string message)
        {
            Attribute(element, name, regex, message, true);
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.<br/>
        /// If the attribute has more than one value the regular expression is tested against each attribute value,<br/>
        /// until the expression succeeds or the end is reached.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the attribute of the element does not match the specified regular expression;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the attribute of the element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Element element, string name, Regex regex, string message, bool exceptionOnFail)
        {
            return Attribute(element, name, regex, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.<br/>
        /// If the attribute has more than one value the regular expression is tested against each attribute value,<br/>
        /// until the expression succeeds or the end is reached.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the attribute of the element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Attribute(Core.Element element, string name, Regex regex, string message, Options options)
        {
            if (message == null)
                message = DefaultMessageForAttributeEqualWithElementWithRegex;

            return AttributeRegexInternal(element, name, regex, message, options, null);
        }

        #endregion

        #endregion

        #region internal

        internal static void Attribute(Core.IElement element, string name, object value)
        {
            Attribute(element, name, value, null, true);
        }

        internal static void Attribute(Core.IElement element, string name, object value, string message)
        {
            Attribute(element, name, value, message, true);
        }

        internal static bool Attribute(Core.IElement element, string name, object value, string message, bool exceptionOnFail)
        {
            return Attribute(element, name, value, message, new Options(exceptionOnFail));
        }

        internal static bool Attribute(Core.IElement element, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeEqualWithItemInfoWithObject;

            return AttributeEqualInternal(element, name, value, message, options, null);
        }

        internal static void Attribute(Core.IElement element, string name, Regex regex)
        {
            Attribute(element, name, regex, null, true);
        }

        internal static void Attribute(Core.IElement element, string name, Regex regex, string message)
        {
            Attribute(element, name, regex, message, true);
        }

        internal static bool Attribute(Core.IElement element, string name, Regex regex, string message, bool exceptionOnFail)
        {
            return Attribute(element, name, regex, message, new Options(exceptionOnFail));
        }

        internal static bool Attribute(Core.IElement element, string name, Regex regex, string message, Options options)
        {
            if (message == null)
                message = DefaultMessageForAttributeEqualWithElementWithRegex;

            return AttributeRegexInternal(element, name, regex, message, options, null);
        }

        #endregion

        #endregion

        #region Contains/NotContains

        #region RepoItemInfo

        /// <summary>
        /// Determines whether the value of the item's element contains the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <seealso cref="AttributeContains(Core.Repository.RepoItemInfo,string,string,string,bool)">Validate.AttributeContains with additional parameters</seealso>
        public static void AttributeContains(Core.Repository.RepoItemInfo itemInfo, string name, string value)
        {
            AttributeContains(itemInfo, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element contains the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="AttributeContains(Core.Repository.RepoItemInfo,string,string,string,bool)">Validate.AttributeContains with additional parameters</seealso>
        public static void AttributeContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message)
        {
            AttributeContains(itemInfo, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element contains the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the item's element does not contain the specified value<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, bool exceptionOnFail)
        {
            return AttributeContains(itemInfo, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element contains the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeContainsWithItemInfo;

            return AttributeContainsInternal(itemInfo, name, value, message, options);
        }

        /// <summary>
        /// Determines whether the value of the item's element does not contain the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        public static void AttributeNotContains(Core.Repository.RepoItemInfo itemInfo, string name, string value)
        {
            AttributeNotContains(itemInfo, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element does not contain the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        public static void AttributeNotContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message)
        {
            AttributeNotContains(itemInfo, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element does not contain the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the item's element contains the specified value<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the item's element does not contain the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, bool exceptionOnFail)
        {
            return AttributeNotContains(itemInfo, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element does not contain the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the item's element does not contain the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotContains(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeNotContainsWithItemInfo;

            return AttributeNotContainsInternal(itemInfo, name, value, message, options);
        }

        #endregion

        #region Element

        /// <summary>
        /// Determines whether the value of the element contains the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <seealso cref="AttributeContains(Ranorex.Core.IElement,string,string,string,bool)">Validate.AttributeContains with additional parameters</seealso>
        public static void AttributeContains(Core.IElement element, string name, string value)
        {
            AttributeContains(element, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the element contains the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="AttributeContains(Ranorex.Core.IElement,string,string,string,bool)">Validate.AttributeContains with additional parameters</seealso>
        public static void AttributeContains(Core.IElement element, string name, string value, string message)
        {
            AttributeContains(element, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the element contains the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the element does not contain the specified value<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeContains(Core.IElement element, string name, string value, string message, bool exceptionOnFail)
        {
            return AttributeContains(element, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the element contains the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected value to be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeContains(Core.IElement element, string name, string value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeContainsWithElement;

            return AttributeContainsInternal(element, name, value, message, options, null);
        }

        /// <summary>
        /// Determines whether the value of the element does not contain the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        public static void AttributeNotContains(Core.IElement element, string name, string value)
        {
            AttributeNotContains(element, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the element does not contain the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        public static void AttributeNotContains(Core.IElement element, string name, string value, string message)
        {
            AttributeNotContains(element, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the element does not contain the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the element contains the specified value<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the element does not contain the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotContains(Core.IElement element, string name, string value, string message, bool exceptionOnFail)
        {
            return AttributeNotContains(element, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the element does not contain the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The value that should not be contained.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the element does not contain the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotContains(Core.IElement element, string name, string value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeNotContainsWithElement;

            return AttributeNotContainsInternal(element, name, value, message, options, null);
        }

        #endregion

        #endregion

        #region Equal/NotEqual

        #region RepoItemInfo

        #region Object/Object

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <seealso cref="AttributeEqual(Core.Repository.RepoItemInfo,string,object,string,bool)">Validate.AttributeEqual with additional parameters</seealso>
        public static void AttributeEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value)
        {
            AttributeEqual(itemInfo, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="AttributeEqual(Core.Repository.RepoItemInfo,string,object,string,bool)">Validate.AttributeEqual with additional parameters</seealso>
        public static void AttributeEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message)
        {
            AttributeEqual(itemInfo, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the item's element is not equal to the specified value;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, bool exceptionOnFail)
        {
            return AttributeEqual(itemInfo, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element is equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the item's element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeEqualWithItemInfoWithObject;

            return AttributeEqualInternal(itemInfo, name, value, message, options);
        }

        /// <summary>
        /// Determines whether the value of the item's element is not equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        public static void AttributeNotEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value)
        {
            AttributeNotEqual(itemInfo, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is not equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        public static void AttributeNotEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message)
        {
            AttributeNotEqual(itemInfo, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the item's element is not equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the item's element is equal to the specified value;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the item's element is not equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, bool exceptionOnFail)
        {
            return AttributeNotEqual(itemInfo, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the item's element is not equal to the specified value.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the item's element is not equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotEqual(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeNotEqualWithItemInfoWithObject;

            return AttributeNotEqualInternal(itemInfo, name, value, message, options);
        }

        #endregion

        #endregion

        #region Element

        #region Object/Object

        /// <summary>
        /// <para>
        /// Determines whether the value of the element is equal to the specified value.
        /// </para>
        /// <para>Note: Use this only for non String attributes, if string is meant. Use AttributeEqual or AttributeContains instead.</para>
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <seealso cref="AttributeEqual(Ranorex.Core.IElement,string,object,string,bool)">Validate.AttributeEqual with additional parameters</seealso>
        public static void AttributeEqual(Core.IElement element, string name, object value)
        {
            AttributeEqual(element, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <seealso cref="AttributeEqual(Ranorex.Core.IElement,string,object,string,bool)">Validate.AttributeEqual with additional parameters</seealso>
        public static void AttributeEqual(Core.IElement element, string name, object value, string message)
        {
            AttributeEqual(element, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the element is not equal to the specified value;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeEqual(Core.IElement element, string name, object value, string message, bool exceptionOnFail)
        {
            return AttributeEqual(element, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the element is equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The expected attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the element is equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeEqual(Core.IElement element, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeEqualWithItemInfoWithObject;

            return AttributeEqualInternal(element, name, value, message, options, null);
        }

        /// <summary>
        /// Determines whether the value of the element is not equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        public static void AttributeNotEqual(Core.IElement element, string name, object value)
        {
            AttributeNotEqual(element, name, value, null, true);
        }

        /// <summary>
        /// Determines whether the value of the element is not equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        public static void AttributeNotEqual(Core.IElement element, string name, object value, string message)
        {
            AttributeNotEqual(element, name, value, message, true);
        }

        /// <summary>
        /// Determines whether the value of the element is not equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the value of the element is equal to the specified value;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the value of the element is not equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotEqual(Core.IElement element, string name, object value, string message, bool exceptionOnFail)
        {
            return AttributeNotEqual(element, name, value, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the value of the element is not equal to the specified value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the value of the element is not equal to the specified value; otherwise, <c>false</c>.</returns>
        public static bool AttributeNotEqual(Core.IElement element, string name, object value, string message, Options options)
        {
            if (message == null) message = DefaultMessageForAttributeNotEqualWithItemInfoWithObject;

            return AttributeNotEqualInternal(element, name, value, message, options, null);
        }

        #endregion

        #endregion

        #region internal

        private static bool AttributeEqualInternal(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, Options options)
        {
            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);
            if (string.IsNullOrEmpty(errorReason))
                return AttributeEqualInternal(adapter.Element, name, value, message, options, itemInfo);

            message = message.Replace("@Validate.AttributeREASON@", errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo.ToString() : NullString,
                name ?? NullString,
                NotRetrievedString,
                value ?? NullString);

            return IsTrueInternal(
                false,
                message,
                options,
                itemInfo,
                innerException);
        }

        private static bool AttributeEqualInternal(Core.IElement element, string name, object value, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            var match = new Core.Controls.MaintenanceMode.Match(name, value, Core.Controls.MaintenanceMode.MatchType.AttributeEqual);
            return Execute(element,
                match,
                message,
                options,
                itemInfo,
                (object v, object p) => v.Equals(p),
                AttributeEqualReasonWithObjectString);
        }

        private static bool AttributeNotEqualInternal(Core.Repository.RepoItemInfo itemInfo, string name, object value, string message, Options options)
        {
            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);
            if (string.IsNullOrEmpty(errorReason))
                return AttributeNotEqualInternal(adapter.Element, name, value, message, options, itemInfo);

            message = message.Replace("@Validate.AttributeREASON@", errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo.ToString() : NullString,
                name ?? NullString,
                NotRetrievedString,
                value ?? NullString);

            return IsTrueInternal(
                false,
                message,
                options,
                itemInfo,
                innerException);
        }

        private static bool AttributeNotEqualInternal(Core.IElement element, string name, object value, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            var match = new Core.Controls.MaintenanceMode.Match(name, value, Core.Controls.MaintenanceMode.MatchType.AttributeNotEqual);
            return Execute(element,
                match,
                message,
                options,
                itemInfo,
                (object v, object p) => !v.Equals(p),
                AttributeNotEqualReasonWithObjectString);
        }

        #endregion

        #endregion

        #region Contains/NotContains

        #region RepoItemInfo

        private static bool AttributeContainsInternal(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, Options options)
        {
            value.CheckNotNull(nameof(value));

            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);
            if (string.IsNullOrEmpty(errorReason))
                return AttributeContainsInternal(adapter.Element, name, value, message, options, itemInfo);

            message = message.Replace("@ValidateTRUENOTCONTAINS@", "can not be evaluated");
            message = message.Replace("@ValidateNOTCONTAINS@", "can not be evaluated");
            message = message.Replace("@Validate.AttributeREASON@", errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo.ToString() : NullString,
                name ?? NullString,
                NotRetrievedString,
                value);

            return IsTrueInternal(
                false,
                message,
                options,
                itemInfo,
                innerException);
        }

        private static bool AttributeContainsInternal(Core.IElement element, string name, string value, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            value.CheckNotNull(nameof(value));

            var match = new Core.Controls.MaintenanceMode.Match(name, value, Core.Controls.MaintenanceMode.MatchType.AttributeContains);
            return Execute(element,
                match,
                message,
                options,
                itemInfo,
                (string v, string p) => v.Contains(p),
                AttributeEqualReasonWithObjectString);
        }

        private static bool AttributeNotContainsInternal(Core.Repository.RepoItemInfo itemInfo, string name, string value, string message, Options options)
        {
            value.CheckNotNull(nameof(value));

            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);
            if (string.IsNullOrEmpty(errorReason))
                return AttributeNotContainsInternal(adapter.Element, name, value, message, options, itemInfo);

            message = message.Replace("@ValidateTRUENOTCONTAINS@", "can not be evaluated");
            message = message.Replace("@ValidateNOTCONTAINS@", "can not be evaluated");
            message = message.Replace("@Validate.AttributeREASON@", errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo.ToString() : NullString,
                name ?? NullString,
                NotRetrievedString,
                value);

            return IsTrueInternal(
                false,
                message,
                options,
                itemInfo,
                innerException);
        }

        private static bool AttributeNotContainsInternal(Core.IElement element, string name, string value, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            value.CheckNotNull(nameof(value));

            var match = new Core.Controls.MaintenanceMode.Match(name, value, Core.Controls.MaintenanceMode.MatchType.AttributeNotContains);
            return Execute(element,
                match,
                message,
                options,
                itemInfo,
                (string v, string p) => !v.Contains(p),
                AttributeNotEqualReasonWithObjectString);
        }

        #endregion

        #endregion

        #region RegEx

        #region RepoItemInfo

        /// <summary>
        /// Determines whether the attribute of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        public static void AttributeRegex(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex)
        {
            AttributeRegex(itemInfo, name, regex, null, true);
        }

        /// <summary>
        /// Determines whether the attribute of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        public static void AttributeRegex(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message)
        {
            AttributeRegex(itemInfo, name, regex, message, true);
        }

        /// <summary>
        /// Determines whether the attribute of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the attribute of the item's element does not match the specified regular expression;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the attribute of the item's element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        public static bool AttributeRegex(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message, bool exceptionOnFail)
        {
            return AttributeRegex(itemInfo, name, regex, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the attribute of the item's element matches the specified regular expression.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the attribute of the item's element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        public static bool AttributeRegex(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message, Options options)
        {
            if (message == null)
                message = DefaultMessageForAttributeEqualWithItemInfoWithRegex;

            return AttributeRegexInternal(itemInfo, name, regex, message, options);
        }

        private static bool AttributeRegexInternal(Core.Repository.RepoItemInfo itemInfo, string name, Regex regex, string message, Options options)
        {
            regex.CheckNotNull(nameof(regex));

            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);
            if (string.IsNullOrEmpty(errorReason))
                return AttributeRegexInternal(adapter.Element, name, regex, message, options, itemInfo);

            message = message.Replace("@Validate.AttributeREASON@", errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo.ToString() : NullString,
                name ?? NullString,
                NotRetrievedString,
                regex);

            return IsTrueInternal(
                false,
                message,
                options,
                itemInfo,
                innerException);
        }

        #endregion

        #region Element

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        public static void AttributeRegex(Core.IElement element, string name, Regex regex)
        {
            AttributeRegex(element, name, regex, null, true);
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        public static void AttributeRegex(Core.IElement element, string name, Regex regex, string message)
        {
            AttributeRegex(element, name, regex, message, true);
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the attribute of the element does not match the specified regular expression;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the attribute of the element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        public static bool AttributeRegex(Core.IElement element, string name, Regex regex, string message, bool exceptionOnFail)
        {
            return AttributeRegex(element, name, regex, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Determines whether the attribute of the element matches the specified regular expression.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="regex">The regular expression.</param>
        /// <param name="message">A custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the attribute of the element matches the specified regular expression; otherwise, <c>false</c>.</returns>
        public static bool AttributeRegex(Core.IElement element, string name, Regex regex, string message, Options options)
        {
            if (message == null)
                message = DefaultMessageForAttributeEqualWithElementWithRegex;

            return AttributeRegexInternal(element, name, regex, message, options, null);
        }

        private static bool AttributeRegexInternal(Core.IElement element, string name, Regex regex, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            regex.CheckNotNull(nameof(regex));

            var match = new Core.Controls.MaintenanceMode.Match(name, regex, Core.Controls.MaintenanceMode.MatchType.AttributeRegEx);
            return Execute(element,
                match,
                message,
                options,
                itemInfo,
                (v, p) => v.IsMatch(p),
                AttributeEqualReasonWithRegexString);
        }

        #endregion

        #endregion

        #region Helper

        private static bool Execute(Core.IElement element,
            Core.Controls.MaintenanceMode.IMatch match,
            string message,
            Options options,
            Core.Repository.RepoItemInfo itemInfo,
            Func<object, object, bool> comparisonFunc,
            string reasonPattern)
        {
            var attributeValidation = new Core.Controls.MaintenanceMode.AttributeValidation(element, itemInfo?.AbsolutePath, match, itemInfo);
            return Execute(attributeValidation,
                // note: we are reapplying the arguments here and using the updated element/value from the validation object
                () => AttributeCompareImpl(attributeValidation.Element, attributeValidation.Match.Name, attributeValidation.Match.Value, message, options, itemInfo, comparisonFunc, reasonPattern),
                options,
                itemInfo);
        }

        private static bool Execute(Core.IElement element,
            Core.Controls.MaintenanceMode.IMatch match,
            string message,
            Options options,
            Core.Repository.RepoItemInfo itemInfo,
            Func<string, string, bool> comparisonFunc,
            string reasonPattern)
        {
            var attributeValidation = new Core.Controls.MaintenanceMode.AttributeValidation(element, itemInfo?.AbsolutePath, match, itemInfo);
            return Execute(attributeValidation,
                // note: we are reapplying the arguments here and using the updated element/value from the validation object
                () => AttributeCompareImpl(attributeValidation.Element, attributeValidation.Match.Name, attributeValidation.Match.Value.ToString(), message, options, itemInfo, comparisonFunc, reasonPattern),
                options,
                itemInfo);
        }

        private static bool Execute(Core.IElement element,
            Core.Controls.MaintenanceMode.IMatch match,
            string message,
            Options options,
            Core.Repository.RepoItemInfo itemInfo,
            Func<Regex, string, bool> comparisonFunc,
            string reasonPattern)
        {
            var attributeValidation = new Core.Controls.MaintenanceMode.AttributeValidation(element, itemInfo?.AbsolutePath, match, itemInfo);
            return Execute(attributeValidation,
                // note: we are reapplying the arguments here and using the updated element/value from the validation object
                () => AttributeCompareImpl(attributeValidation.Element, attributeValidation.Match.Name, (Regex)attributeValidation.Match.Value, message, options, itemInfo, comparisonFunc, reasonPattern),
                options,
                itemInfo);
        }

        private static bool Execute(Core.Controls.MaintenanceMode.AttributeValidation attributeValidation,
          Func<bool> action,
          Options options,
          Core.Repository.RepoItemInfo itemInfo)
        {
            var isSuccess = false;

            try
            {
                var maintenanceModeService = BaseServices.MaintenanceMode;

                if (!maintenanceModeService.CanRetry || options.GracePeriod.Milliseconds <= 0)
                {
                    isSuccess = maintenanceModeService.HandleValidateAttribute(action, attributeValidation);
                }
                else
                {
                    // note: we force a validation exception during the retry loop
                    // and catch it to continue retrying

                    ValidationException retryException = null;
                    var exceptionOnFail = options.ExceptionOnFail;
                    options.ExceptionOnFail = true;

                    var stopWatch = SafeWatch.StartNew();
                    while (stopWatch.ElapsedMilliseconds < options.GracePeriod.Milliseconds)
                    {
                        try
                        {
                            isSuccess = maintenanceModeService.HandleValidateAttribute(action, attributeValidation);
                        }
                        catch (ValidationException ex)
                        {
                            retryException = ex;
                            isSuccess = false;
                        }

                        if (isSuccess)
                        {
                            retryException = null;
                            break;
                        }

                        // note: reaquire element maybe stale
                        if (attributeValidation.RepoItemInfo != null && attributeValidation.Element != null && !attributeValidation.Element.Valid)
                        {
                            var adapter = attributeValidation.RepoItemInfo.CreateAdapter<Adapter>(false, Duration.Zero);
                            if (adapter != null)
                            {
                                attributeValidation.UpdateElement(adapter.Element);
                            }
                        }

                        // note: we sleep for some epsilon timeout
                        Libs.Threading.ThreadOps.TracedSleep(ElementEngine.Instance.TimeoutEpsilon.Milliseconds);
                    }
                    options.ExceptionOnFail = exceptionOnFail;

                    // note: report and exception at once (but we deferred the exception from HandleValidateAttribute
                    // until we reach retry timeout)
                    if (retryException != null)
                    {
                        if (exceptionOnFail)
                            throw retryException;

                        ReportAndScreenshot(false, retryException.Message, options, itemInfo, retryException.InnerException as RanorexException);
                    }
                }
            }
            catch (Exception ex) when (!ProcessAbortListener.IsUserAbortException(ex))
            {
                ReportAndScreenshot(false, ex.Message, options, itemInfo, ex as RanorexException);
                throw;
            }

            return isSuccess;
        }

        private static bool AttributeCompareImpl(Core.IElement element, string name, object value, string message, Options options, Core.Repository.RepoItemInfo itemInfo, Func<object, object, bool> comparisonFunc, string reasonPattern)
        {
            string errorReason = ExistsInternal(element);

            object actual = null;

            if (string.IsNullOrEmpty(errorReason))
            {
                actual = element.GetAttributeValue(name);

                bool actualResult;

                if (actual == null)
                {
                    actualResult = value == null ? comparisonFunc(string.Empty, string.Empty) : comparisonFunc(value, actual);
                }
                else
                {
                    value = ConvertToSameObject(value, ref actual);
                    actualResult = comparisonFunc(value, actual);
                }

                if (!actualResult)
                    errorReason = reasonPattern;
            }
            else
            {
                actual = NotRetrievedString;
            }

            return ReportOrThrowIfFailed(errorReason, message, name, actual, value, element, itemInfo, options, null);
        }

        private static bool AttributeCompareImpl(Core.IElement element, string name, string value, string message, Options options, Core.Repository.RepoItemInfo itemInfo, Func<string, string, bool> comparisonFunc, string reasonPattern)
        {
            string errorReason = ExistsInternal(element);

            object actual = null;

            bool clientAvail = string.IsNullOrEmpty(errorReason);
            bool notContains = false;
            if (clientAvail)
            {
                actual = element.GetAttributeValue(name);

                bool actualResult;
                if (actual == null)
                {
                    actual = NullString;
                    actualResult = false;
                }
                else
                {
                    string actualString = ValueConverter.ToString(actual);
                    actual = actualString;
                    actualResult = comparisonFunc(actualString, value);
                    notContains = true;
                }

                if (!actualResult)
                    errorReason = reasonPattern;
            }
            else
            {
                actual = NotRetrievedString;
            }

            if (clientAvail && notContains)
            {
                message = message.Replace("@ValidateTRUENOTCONTAINS@", "does @ValidateTRUENOT@contain the specified value");
                message = message.Replace("@ValidateNOTCONTAINS@", "does @ValidateNOT@contain the specified value");
            }
            else
            {
                message = message.Replace("@ValidateTRUENOTCONTAINS@", "can not be evaluated");
                message = message.Replace("@ValidateNOTCONTAINS@", "can not be evaluated");
            }

            return ReportOrThrowIfFailed(errorReason, message, name, actual, value, element, itemInfo, options, null);
        }

        private static bool AttributeCompareImpl(Core.IElement element, string name, Regex regex, string message, Options options, Core.Repository.RepoItemInfo itemInfo, Func<Regex, string, bool> comparisonFunc, string reasonPattern)
        {
            string errorReason = ExistsInternal(element);

            object actual = null;

            if (string.IsNullOrEmpty(errorReason))
            {
                actual = element.GetAttributeValue(name);

                bool actualResult;

                if (actual == null)
                {
                    actual = NullString;
                    actualResult = false;
                }
                else
                {
                    string actualString = ValueConverter.ToString(actual);
                    actual = actualString;
                    actualResult = comparisonFunc(regex, actualString);
                }

                if (!actualResult)
                    errorReason = reasonPattern;
            }
            else
            {
                actual = NotRetrievedString;
            }

            return ReportOrThrowIfFailed(errorReason, message, name, actual, regex, element, itemInfo, options, null);
        }

        #endregion

#endregion

#region Validate.CompareImage

        #region RepoItemInfo

        /// <summary>
        /// Validates the image comparison of the current screenshot of the item's element with the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <seealso cref="CompareImage(Core.Repository.RepoItemInfo,Bitmap,Imaging.FindOptions,string,bool)">Validate.CompareImage with additional parameters</seealso>
        public static void CompareImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions)
        {
            CompareImage(itemInfo, image, findOptions, null, true);
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the item's element with the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="CompareImage(Core.Repository.RepoItemInfo,Bitmap,Imaging.FindOptions,string,bool)">Validate.CompareImage with additional parameters</seealso>
        public static void CompareImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message)
        {
            CompareImage(itemInfo, image, findOptions, message, true);
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the item's element with the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the image comparison of the current screenshot of the item's element
        /// with the specified bitmap failed, otherwise <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the image comparison succeeded, otherwise <c>false</c>.</returns>
        public static bool CompareImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message, bool exceptionOnFail)
        {
            return CompareImage(itemInfo, image, findOptions, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the item's element with the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the image comparison succeeded, otherwise <c>false</c>.</returns>
        public static bool CompareImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message, Options options)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (message == null) message = "Screenshot of item '{0}' does @ValidateNOT@match the specified image@ValidateREASON@.";

            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);

            if (!string.IsNullOrEmpty(errorReason))
                message = message.Replace("@ValidateREASON@", errorReason);

            message = string.Format(message, itemInfo != null ? itemInfo.ToString() : NullString);

            if (string.IsNullOrEmpty(errorReason))
                return CompareImage(adapter.Element, image, findOptions, message, options);

            return IsTrueInternal(
                 false,
                 message,
                 options,
                 itemInfo,
                 innerException);
        }

        #endregion

        #region Element

        /// <summary>
        /// Validates the image comparison of the current screenshot of the element with the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <seealso cref="CompareImage(Core.Element,Bitmap,Imaging.FindOptions,string,bool)">Validate.CompareImage with additional parameters</seealso>
        public static void CompareImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions)
        {
            CompareImage(element, image, findOptions, null, true);
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the element with the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="CompareImage(Core.Element,Bitmap,Imaging.FindOptions,string,bool)">Validate.CompareImage with additional parameters</seealso>
        public static void CompareImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message)
        {
            CompareImage(element, image, findOptions, message, true);
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the element with the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the image comparison of the current screenshot of the element
        /// with the specified bitmap failed, otherwise <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the image comparison succeeded, otherwise <c>false</c>.</returns>
        public static bool CompareImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message, bool exceptionOnFail)
        {
            return CompareImage(element, image, findOptions, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Validates the image comparison of the current screenshot of the element with the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be compared with the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the image comparison succeeded, otherwise <c>false</c>.</returns>
        public static bool CompareImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message, Options options)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (message == null) message = "Screenshot of element '{0}' does @ValidateNOT@match the specified image@ValidateREASON@.";

            return ValidateImage(Imaging.Compare, element, image, findOptions, message, options, null);
        }

        #endregion

        #region Bitmap-Bitmap

        /// <summary>
        /// Validates the image comparison of two bitmaps.
        /// </summary>
        /// <param name="expected">The expected bitmap.</param>
        /// <param name="current">The current bitmap.</param>
        /// <param name="findOptions">Options that specify how the image should be compared.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the image comparison succeeded, otherwise <c>false</c>.</returns>
        public static bool CompareImage(Bitmap expected, Bitmap current, Imaging.FindOptions findOptions, string message, Options options)
        {
            if (expected == null)
                throw new ArgumentNullException(nameof(expected));
            if (message == null)
                message = "Screenshot of element '{0}' does @ValidateNOT@match the specified image@ValidateREASON@.";

            return ValidateImage(Imaging.Compare, expected, current, findOptions, message, options, null);
        }

        #endregion

#endregion

#region Validate.ContainsImage

        #region RepoItemInfo

        /// <summary>
        /// Validates whether the current screenshot of the item's element contains the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        public static void ContainsImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions)
        {
            ContainsImage(itemInfo, image, findOptions, null, true);
        }

        /// <summary>
        /// Validates whether the current screenshot of the item's element contains the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        public static void ContainsImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message)
        {
            ContainsImage(itemInfo, image, findOptions, message, true);
        }

        /// <summary>
        /// Validates whether the current screenshot of the item's element contains the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the screenshot of the item's element does not contain
        /// the specified bitmap, otherwise <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the screenshot contains the image, otherwise <c>false</c>.</returns>
        public static bool ContainsImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message, bool exceptionOnFail)
        {
            return ContainsImage(itemInfo, image, findOptions, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Validates whether the current screenshot of the item's element contains the specified bitmap.
        /// </summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the item's element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the screenshot contains the image, otherwise <c>false</c>.</returns>
        public static bool ContainsImage(Core.Repository.RepoItemInfo itemInfo, Bitmap image, Imaging.FindOptions findOptions, string message, Options options)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (message == null) message = "Screenshot of item '{0}' does @ValidateNOT@contain the specified image@ValidateREASON@.";

            Adapter adapter;
            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out adapter, out innerException);

            if (!string.IsNullOrEmpty(errorReason))
                message = message.Replace("@ValidateREASON@", errorReason);

            message = string.Format(message, itemInfo != null ? itemInfo.ToString() : NullString);

            if (string.IsNullOrEmpty(errorReason))
                return ContainsImage(adapter.Element, image, findOptions, message, options);

            return IsTrueInternal(
                 false,
                 message,
                 options,
                 itemInfo,
                 innerException);
        }

        #endregion

        #region Element

        /// <summary>
        /// Validates whether the current screenshot of the element contains the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        public static void ContainsImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions)
        {
            ContainsImage(element, image, findOptions, null, true);
        }

        /// <summary>
        /// Validates whether the current screenshot of the element contains the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        public static void ContainsImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message)
        {
            ContainsImage(element, image, findOptions, message, true);
        }

        /// <summary>
        /// Validates whether the current screenshot of the element contains the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the screenshot of the element does not contain
        /// the specified bitmap, otherwise <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the screenshot contains the image, otherwise <c>false</c>.</returns>
        public static bool ContainsImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message, bool exceptionOnFail)
        {
            return ContainsImage(element, image, findOptions, message, new Options(exceptionOnFail));
        }

        /// <summary>
        /// Validates whether the current screenshot of the element contains the specified bitmap.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="image">The bitmap to be searched in the screenshot of the element.</param>
        /// <param name="findOptions">Options that specify how the image should be searched.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the screenshot contains the image, otherwise <c>false</c>.</returns>
        public static bool ContainsImage(Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message, Options options)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (message == null) message = "Screenshot of element '{0}' does @ValidateNOT@contain the specified image@ValidateREASON@.";

            return ValidateImage(Imaging.Contains, element, image, findOptions, message, options, null);
        }

        #endregion

        #region Helper

        private static bool ValidateImage(ValidateImageMethod validationMethod, Core.Element element, Bitmap image, Imaging.FindOptions findOptions, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            // NOTE: Do NOT dispose source. Only dispose the copied image

            string errorReason = String.Empty;

            double? effectiveSimilarity = null;
            bool success = false;
            Bitmap screenshot = null;
            Imaging.Match closestMatch = null;

            void TryOptimizeOptions()
            {
                // we need to run validation one more time to generate (expensive) screenshot,
                // so here we optimze for less verbosity
                if (options.ReportDifferenceImages == ResultOption.OnFail)
                    if (options.ReportSimilarity == ResultOption.Never || options.ReportSimilarity == ResultOption.OnFail)
                        options.ReportDifferenceImages = ResultOption.Never;									// 1) Only create differences images in failure case
                if (options.ReportSimilarity == ResultOption.OnFail)
                    if (options.ReportDifferenceImages == ResultOption.Never || options.ReportDifferenceImages == ResultOption.OnFail)
                        options.ReportSimilarity = ResultOption.Never;										// 2) Only include similarity infos in failure case
            }

            void TryRunValidationAgain(Imaging.BitmapSource imageSource)
            {
                if (!success) // NOTE: We only run the validation again, if it failed. This means that differences and similarity are generated and reported
                if (options.ReportDifferenceImages == ResultOption.OnFail || options.ReportSimilarity == ResultOption.OnFail)
                    validationMethod(imageSource, image, findOptions, options, out effectiveSimilarity, out closestMatch);
            }

            if (element == null)
            {
                errorReason = ElementNullString;
            }
            else
            {
                Imaging.BitmapSource imageSource = null;

                // create Bitmap from element
                try
                {
                    Ranorex.Controls.ProgressForm.Hide();
                    imageSource = Imaging.BitmapSource.Create(element);
                    Ranorex.Controls.ProgressForm.Show();
                }
                catch
                { /* NOP */ } // we throw the appropriate ValidationException outside of the try/catch-block  

                // process image data
                if (imageSource == null)
                {
                    errorReason = " (failed to capture an image of the element)";
                }
                else
                {
                    // NOTE: We need to store the setting of the reporting levels because run the validation again in case it fails (because we want to report that)
                    var reportDifferenceImages = options.ReportDifferenceImages;
                    var reportSimilarity = options.ReportSimilarity;
                    TryOptimizeOptions();

                    try
                    {
                        success = validationMethod(imageSource, image, findOptions, options, out effectiveSimilarity, out closestMatch);		// Execute validation method (with modified options)

                        // Reset the old reporting options so the user can view the differences images and similarity
                        options.ReportDifferenceImages = reportDifferenceImages;
                        options.ReportSimilarity = reportSimilarity;

                        TryRunValidationAgain(imageSource);
                    }
                    catch (Exception ex)
                    {
                        errorReason = " (" + EscapeForFormat(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex)) + ")";
                    }

                    screenshot = imageSource.Image;
                }
            }
            using (screenshot) // dispose of the taken screenshot
            {
                // Create options if these are not present
                if (options == null)
                    options = new Options();

                // Insert reason (if failed to capture image)
                message = message.Replace("@ValidateREASON@", errorReason);

                message = string.Format(message,
                element != null ? element.ToString() : NullString);

                message = CreateReportSimilarityMessage(success, message, options, findOptions.Similarity, effectiveSimilarity);
                message = CreateMessage(success, message);
                ReportAndScreenshot(success, message, options, itemInfo, null);

                LogExpectedAndActualImage(image, screenshot, closestMatch, findOptions, options, success);
                LogDifferencesImages(image, screenshot, closestMatch, findOptions, options, success, validationMethod);

                // Throw an exception after generating report (if enabled)
                if (!success && options.ExceptionOnFail)
                {
                    var ex = new ImageValidationException(message, screenshot, image);
                    ThrowValidationException(itemInfo, ex);
                }
            }

            return success;
        }

        private static bool ValidateImage(ValidateImageMethod validationMethod, Bitmap expectedImage, Bitmap currentImage, Imaging.FindOptions findOptions, string message, Options options, Core.Repository.RepoItemInfo itemInfo)
        {
            // NOTE: Do NOT dispose source. Only dispose the copied image

            string errorReason = String.Empty;

            double? effectiveSimilarity = null;
            bool success = false;
            Bitmap screenshot = null;
            Imaging.Match closestMatch = null;

            void TryOptimizeOptions()
            {
                // we need to run validation one more time to generate (expensive) screenshot,
                // so here we optimze for less verbosity
                if (options.ReportDifferenceImages == ResultOption.OnFail)
                    if (options.ReportSimilarity == ResultOption.Never || options.ReportSimilarity == ResultOption.OnFail)
                        options.ReportDifferenceImages = ResultOption.Never;									// 1) Only create differences images in failure case
                if (options.ReportSimilarity == ResultOption.OnFail)
                    if (options.ReportDifferenceImages == ResultOption.Never || options.ReportDifferenceImages == ResultOption.OnFail)
                        options.ReportSimilarity = ResultOption.Never;										// 2) Only include similarity infos in failure case
            }

            void TryRunValidationAgain(Imaging.BitmapSource imageSource)
            {
                if (!success) // NOTE: We only run the validation again, if it failed. This means that differences and similarity are generated and reported
                if (options.ReportDifferenceImages == ResultOption.OnFail || options.ReportSimilarity == ResultOption.OnFail)
                    validationMethod(imageSource, currentImage, findOptions, options, out effectiveSimilarity, out closestMatch);
            }

            if (expectedImage == null)
            {
                errorReason = " (expectedImage is null)";
            }
            else
            {
                Imaging.BitmapSource bitmapSource = null;

                // create image source from bitmap
                try
                {
                    Ranorex.Controls.ProgressForm.Hide();
                    bitmapSource = Imaging.BitmapSource.Create(expectedImage);
                    Ranorex.Controls.ProgressForm.Show();
                }
                catch
                { /* NOP */ } // we throw the appropriate ValidationException outside of the try/catch-block  

                // process image data
                if (bitmapSource == null)
                {
                    errorReason = " (failed to create an image from bitmap)";
                }
                else
                {
                    // NOTE: We need to store the setting of the reporting levels because run the validation again in case it fails (because we want to report that)
                    var reportDifferenceImages = options.ReportDifferenceImages;
                    var reportSimilarity = options.ReportSimilarity;
                    TryOptimizeOptions();

                    try
                    {
                        success = validationMethod(bitmapSource, currentImage, findOptions, options, out effectiveSimilarity, out closestMatch);		// Execute validation method (with modified options)

                        // Reset the old reporting options so the user can view the differences images and similarity
                        options.ReportDifferenceImages = reportDifferenceImages;
                        options.ReportSimilarity = reportSimilarity;

                        TryRunValidationAgain(bitmapSource);
                    }
                    catch (Exception ex)
                    {
                        errorReason = " (" + EscapeForFormat(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex)) + ")";
                    }

                    screenshot = bitmapSource.Image;
                }
            }
            using (screenshot) // dispose of the taken screenshot
            {
                // Create options if these are not present
                if (options == null)
                    options = new Options();

                // Insert reason (if failed to capture image)
                message = message.Replace("@ValidateREASON@", errorReason);

                message = string.Format(message,
                expectedImage != null ? expectedImage.ToString() : NullString);

                message = CreateReportSimilarityMessage(success, message, options, findOptions.Similarity, effectiveSimilarity);
                message = CreateMessage(success, message);
                ReportAndScreenshot(success, message, options, itemInfo, null);

                LogExpectedAndActualImage(currentImage, screenshot, closestMatch, findOptions, options, success);
                LogDifferencesImages(currentImage, screenshot, closestMatch, findOptions, options, success, validationMethod);

                // Throw an exception after generating report (if enabled)
                if (!success && options.ExceptionOnFail)
                {
                    var ex = new ImageValidationException(message, screenshot, currentImage);
                    ThrowValidationException(itemInfo, ex);
                }
            }

            return success;
        }

        private static void LogExpectedAndActualImage(Bitmap image, Bitmap elementImage, Imaging.Match closestMatch, Imaging.FindOptions findOptions, Options options, bool success)
        {
            if (Options.ResultOptionApplies(options.ReportExpectedAndActualImages, success) && EnableReport)
            {
                var reportLevel = GetReportLevelForResult(success, options);
                var expectedImageMetadata = new SimpleReportMetadata("fullSizeImage", "true");
                var actualImageMetadata = new SimpleReportMetadata("fullSizeImage", "true").Add("replaceImage", "true");

                // paint the unused and ignored regions
                using (var ignoreBrush = new System.Drawing.SolidBrush(IgnoreColor))
                using (var expectedImageModified = PaintIgnoreRectangles(image, ignoreBrush, findOptions, closestMatch))
                {
                    Report.LogData(
                       reportLevel,
                       "Expected image",
                       null,
                       expectedImageModified ?? image,
                       expectedImageMetadata
                       );

                    // log the active screenshot
                    Report.LogData(
                        reportLevel,
                        "Actual image",
                        null,
                        elementImage,
                        actualImageMetadata
                        );
                }
            }
        }

        private static void LogDifferencesImages(Bitmap image, Bitmap elementImage, Imaging.Match match, Imaging.FindOptions findOptions, Options options, bool success, ValidateImageMethod method)
        {
            if (!Options.ResultOptionApplies(options.ReportDifferenceImages, success))
                return;

            var reportLevel = GetReportLevelForResult(success, options);
            var reportMetaData = new SimpleReportMetadata("fullSizeImage", "true");

            System.Drawing.Bitmap maskImage = null;
            System.Drawing.Bitmap differentialImage = null;

            // initialize
            Bitmap intermImage = null, intermElementImage = null;

            try
            {
                if (method == Imaging.Compare)
                {
                    intermImage = PaintIgnoreRectangles(image, System.Drawing.Brushes.Black, findOptions, match);
                    var rectsToUse = findOptions.IgnoreRectangles.Select(r => System.Drawing.Rectangle.Intersect(new System.Drawing.Rectangle(System.Drawing.Point.Empty, elementImage.Size), r)).ToList();
                    if (rectsToUse.Count > 0)
                    {
                        intermElementImage = Imaging.FillRectangles(elementImage, System.Drawing.Brushes.Black, rectsToUse);
                    }
                }

                // Generate images & Log
                maskImage = Imaging.Processing.GetDifferencesImage((intermImage ?? image), (intermElementImage ?? elementImage), match, findOptions.Clipping, Imaging.Processing.DifferencesImageType.EqualityMask);
                differentialImage = Imaging.Processing.GetDifferencesImage((intermImage ?? image), (intermElementImage ?? elementImage), match, findOptions.Clipping, Imaging.Processing.DifferencesImageType.Differential);

                Report.LogData(reportLevel,
                               "Difference images",
                               null,
                               new[] { maskImage, differentialImage },
                               reportMetaData);
            }
            catch (Exception exMask)
            {
                Report.Log(ReportLevel.Warn,
                           "Differences image",
                           "Unable to create differences images. " + Libs.ExceptionHelper.GetExceptionFullMessage(exMask));
            }
            finally
            {
                maskImage?.Dispose();
                differentialImage?.Dispose();

                intermImage?.Dispose();
                intermElementImage?.Dispose();
            }
        }

        private static Bitmap PaintIgnoreRectangles(Bitmap image, System.Drawing.Brush brush, Imaging.FindOptions findOptions, Imaging.Match match)
        {
            var rect = findOptions.Clipping;
            if (match != null)
                rect = new System.Drawing.Rectangle(match.Location, image.Size);

            rect.Offset(findOptions.Clipping.Location);
            var ignoreRects = findOptions.IgnoreRectangles.Select(r => System.Drawing.Rectangle.Intersect(rect, r)).ToList();
            var finalIgnoreRects = new System.Collections.Generic.List<System.Drawing.Rectangle>();
            foreach (var r in ignoreRects)
            {
                var offsetRect = r;
                offsetRect.Offset(-rect.X, -rect.Y);
                finalIgnoreRects.Add(offsetRect);
            }
            ignoreRects = finalIgnoreRects;

            // overload painting ignore area
            if (ignoreRects.Count > 0)
            {
                return Imaging.FillRectangles(image,
                                                   brush,
                                                   ignoreRects);
            }

            return null;
        }

        private static string EscapeForFormat(string message)
        {
            return message.Replace("{", "{{").Replace("}", "}}");
        }

        #endregion 

        private delegate bool ValidateImageMethod(Imaging.BitmapSource imageSource, Bitmap feature, Imaging.FindOptions options, Options validateOptions, out double? effectiveSimilarity, out Imaging.Match closestMatch);

        /// <summary>
        /// The ResultOption determines in which occasions certain additional information for validation are reported.
        /// </summary>
        public enum ResultOption
        {
            Never,
            OnFail,
            OnSuccess,
            Always,
        }


        #region common helpers

        private static object ReturnReplacedObjectToString(object actual)
        {
            if (Core.Configuration.Current.Report.ShowInvisibleCharacters && actual is string)
                return Core.StringTools.MapInvisibleCharacters((string)actual);

            return actual;
        }

        #endregion

#endregion

#region Validate.Exists

        /// <summary>Validates whether the element can be found at the specified path using a default search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <seealso cref="Exists(System.String, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(string path)
        {
            Exists(path, Adapter.DefaultSearchTimeout);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <seealso cref="Exists(System.String, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(string path, Duration searchTimeout)
        {
            Exists(path, searchTimeout, null, true);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="Exists(System.String, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(string path, Duration searchTimeout, string message)
        {
            Exists(path, searchTimeout, message, true);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could not be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(string path, Duration searchTimeout, string message, bool exceptionOnFail)
        {
            return Exists(path, searchTimeout, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(string path, Duration searchTimeout, string message, Options options)
        {
            if (message == null) message = "Element for path '{0}' does @ValidateNOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException;
            string errorReason = ExistsInternal(path, searchTimeout, out innerException);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, (null != path ? path : NullString));

            return IsTrueInternal(string.IsNullOrEmpty(errorReason), message, options, null, innerException);
        }

        /// <summary>Validates whether the element can be found at the specified path using a default search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <seealso cref="Exists(RxPath, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(RxPath path)
        {
            Exists(path, Adapter.DefaultSearchTimeout);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <seealso cref="Exists(RxPath, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(RxPath path, Duration searchTimeout)
        {
            Exists(path, searchTimeout, null, true);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="Exists(RxPath, Duration, string, bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(RxPath path, Duration searchTimeout, string message)
        {
            Exists(path, searchTimeout, message, true);
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could not be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(RxPath path, Duration searchTimeout, string message, bool exceptionOnFail)
        {
            return Exists(path, searchTimeout, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(RxPath path, Duration searchTimeout, string message, Options options)
        {
            if (message == null) message = "Element for path '{0}' does @ValidateNOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException;
            string errorReason = ExistsInternal(path, searchTimeout, out innerException);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, (null != path ? path.ToString() : NullString));

            return IsTrueInternal(string.IsNullOrEmpty(errorReason), message, options, null, innerException);
        }

#region RepoItemInfo

        /// <summary>Validates whether the element can be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <seealso cref="Exists(Core.Repository.RepoItemInfo,string,bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(Core.Repository.RepoItemInfo itemInfo)
        {
            Exists(itemInfo, null, true);
        }

        /// <summary>Validates whether the element can be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="Exists(Core.Repository.RepoItemInfo,string,bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(Core.Repository.RepoItemInfo itemInfo, string message)
        {
            Exists(itemInfo, message, true);
        }

        /// <summary>Validates whether the element can be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could not be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can be found at the element path of the repository item;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(Core.Repository.RepoItemInfo itemInfo, string message, bool exceptionOnFail)
        {
            return Exists(itemInfo, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can be found at the element path of the repository item;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(Core.Repository.RepoItemInfo itemInfo, string message, Options options)
        {
            if (message == null) message = "Element for item '{0}' does @ValidateNOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException;
            string errorReason = ExistsInternal(itemInfo, out innerException);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, null != itemInfo ? itemInfo.Name : NullString);

            return IsTrueInternal(string.IsNullOrEmpty(errorReason), message, options, itemInfo, innerException);
        }

#endregion

#region Element

        /// <summary>Validates whether the specified element exists.</summary>
        /// <param name="element">Element.</param>
        /// <seealso cref="Exists(Ranorex.Core.Element,string,bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(Core.Element element)
        {
            Exists(element, null, true);
        }

        /// <summary>Validates whether the specified element exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="Exists(Ranorex.Core.Element,string,bool)">Validate.Exists with additional parameters</seealso>
        public static void Exists(Core.Element element, string message)
        {
            Exists(element, message, true);
        }

        /// <summary>Validates whether the specified element exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could not be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the specified element exists; otherwise, <c>false</c>.</returns>
        public static bool Exists(Core.Element element, string message, bool exceptionOnFail)
        {
            return Exists(element, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the specified element exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the specified element exists; otherwise, <c>false</c>.</returns>
        public static bool Exists(Core.Element element, string message, Options options)
        {
            if (message == null) message = "Element '{0}' does @ValidateNOT@exist@Validate.ExistsREASON@.";

            string errorReason = ExistsInternal(element);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, element != null ? element.ToString() : NullString);

            return IsTrueInternal(string.IsNullOrEmpty(errorReason), message, options, null, null);
        }

#endregion

#region internal

        internal static string ExistsInternal(string path, Duration searchTimeout, out RanorexException innerException)
        {
            innerException = null;

            var errorReason = "";
            try
            {
                errorReason = ExistsInternal(new RxPath(path), searchTimeout, out innerException);
            }
            catch (ArgumentNullException)
            {
                errorReason = " (path is null)";
            }
            catch (RanorexException ex)
            {
                innerException = ex;
                errorReason = " (" + EscapeForFormat(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex)) + ")";
            }
            return errorReason;
        }

        internal static string ExistsInternal(RxPath path, Duration searchTimeout, out RanorexException innerException)
        {
            innerException = null;

            var errorReason = "";
            try
            {
                errorReason = ExistsInternal(ElementEngine.Instance.RootElement.FindSingle(path, searchTimeout));
            }
            catch (ArgumentNullException)
            {
                errorReason = " (path is null)";
            }
            catch (RanorexException ex)
            {
                innerException = ex;
                errorReason = " (" + EscapeForFormat(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex)) + ")";
            }
            return errorReason;
        }

        internal static string ExistsInternal(Core.Repository.RepoItemInfo itemInfo, out RanorexException innerException)
        {
            Adapter adapter;
            return ExistsInternal(itemInfo, out adapter, out innerException);
        }

        internal static string ExistsInternal(Core.Repository.RepoItemInfo itemInfo, out Adapter adapter, out RanorexException innerException)
        {
            adapter = null;
            innerException = null;

            string errorReason = string.Empty;

            if (itemInfo == null)
            {
                errorReason = ItemInfoNullString;
            }
            else
            {
                try
                {
                    adapter = itemInfo.CreateAdapter<Adapter>(true);
                    errorReason = Validate.ExistsInternal(adapter.Element);
                }
                catch (RanorexException ex)
                {
                    innerException = ex;
                    errorReason = " (" + EscapeForFormat(Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex)) + ")";
                }
            }

            return errorReason;
        }

        internal static string ExistsInternal(Core.IElement element)
        {
            string errorReason = string.Empty;

            if (element == null)
            {
                errorReason = ElementNullString;
            }
            else
            {
                if (!element.Valid)
                {
                    errorReason = ElementNotValidString;
                }
            }

            return errorReason;
        }

        internal static object ConvertToSameObject(object value, ref object attrValue)
        {
            if (value is string && !(attrValue is string))
            {
                try
                {
                    value = Ranorex.Core.ValueConverter.FromString((string)value, attrValue.GetType());
                }
                catch (System.Exception)
                {
                    attrValue = ValueConverter.ToString(attrValue);
                }
            }
            else if (value == null && attrValue is string)
            {
                value = "";
            }

            return value;
        }

#endregion

#endregion

#region Validate.Fail

        /// <summary>Always fails with the default validation message.</summary>
        /// <seealso cref="Fail(string,Options)">Validate.Fail with additional parameters</seealso>
        public static void Fail()
        {
            Fail(null);
        }

        /// <summary>Always fails with the specified validation message.</summary>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="Fail(string,Options)">Validate.Fail with additional parameters</seealso>
        public static void Fail(string message)
        {
            Fail(message, new Options());
        }

        /// <summary>Always fails with the specified validation message.</summary>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>always <c>false</c>.</returns>
        public static bool Fail(string message, Options options)
        {
            if (message == null) message = "Validation failed.";

            return IsTrueInternal(false, message, options, null, null);
        }

#endregion

#region Validate.IsFalse

        /// <summary>Validates whether the condition is false.</summary>
        /// <param name="condition">The condition that should be false.</param>
        /// <seealso cref="IsFalse(System.Boolean,string,bool)">Validate.IsFalse with additional parameters</seealso>
        public static void IsFalse(bool condition)
        {
            IsFalse(condition, null);
        }

        /// <summary>Validates whether the condition is false.</summary>
        /// <param name="condition">The condition that should be false.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="IsFalse(System.Boolean,string,bool)">Validate.IsFalse with additional parameters</seealso>
        public static void IsFalse(bool condition, string message)
        {
            IsFalse(condition, message, true);
        }

        /// <summary>Validates whether the condition is false.</summary>
        /// <param name="condition">The condition that should be false.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the condition is not false;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the condition is false; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFalse(bool condition, string message, bool exceptionOnFail)
        {
            return IsFalse(condition, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the condition is false.</summary>
        /// <param name="condition">The condition that should be false.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the condition is false; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFalse(bool condition, string message, Options options)
        {
            if (message == null) message = "Condition is @ValidateNOT@false.";

            return IsTrueInternal(!condition, message, options, null, null);
        }

#endregion

#region Validate.IsTrue

        /// <summary>Validates whether the condition is true.</summary>
        /// <param name="condition">The condition that should be true.</param>
        /// <seealso cref="IsTrue(System.Boolean,string,bool)">Validate.IsTrue with additional parameters</seealso>
        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        /// <summary>Validates whether the condition is true.</summary>
        /// <param name="condition">The condition that should be true.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="IsTrue(System.Boolean,string,bool)">Validate.IsTrue with additional parameters</seealso>
        public static void IsTrue(bool condition, string message)
        {
            IsTrue(condition, message, true);
        }

        /// <summary>Validates whether the condition is true.</summary>
        /// <param name="condition">The condition that should be true.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the condition is not true;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the condition is true; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTrue(bool condition, string message, bool exceptionOnFail)
        {
            return IsTrue(condition, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the condition is true.</summary>
        /// <param name="condition">The condition that should be true.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the condition is true; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTrue(bool condition, string message, Options options)
        {
            return IsTrueInternal(condition, message, options, null, null);
        }

#region helper

        private static bool IsTrueInternal(bool condition, string message, Options options, Core.Repository.RepoItemInfo itemInfo, RanorexException innerException)
        {
            if (options == null)
                options = new Options();

            message = CreateMessage(condition, message);
            ReportAndScreenshot(condition, message, options, itemInfo, innerException);

            if (options.ExceptionOnFail || BaseServices.MaintenanceMode.IsEnabled)
            {
                if (!condition)
                {
                    var ex = new ValidationException(message, innerException);
                    ThrowValidationException(itemInfo, ex);
                }
            }

            return condition;
        }

        private static bool ReportOrThrowIfFailed(string errorReason, string message, string matchName, object actualValue, object matchValue, Core.IElement element, Core.Repository.RepoItemInfo itemInfo, Options options, RanorexException innerException)
        {
            bool success = string.IsNullOrEmpty(errorReason);
	        if (options == null) options = new Options();

            matchValue = ReturnReplacedObjectToString(matchValue);
            actualValue = ReturnReplacedObjectToString(actualValue);
            message = message.Replace("@Validate.AttributeREASON@", success ? AttributeEqualReasonWithObjectString : errorReason);
            message = string.Format(
                message,
                itemInfo != null ? itemInfo : (element != null ? element : NullString),
                matchName ?? NullString,
                actualValue ?? NullString,
                matchValue ?? NullString);

            message = CreateMessage(success, message);
            if (options.ExceptionOnFail || BaseServices.MaintenanceMode.IsEnabled)
            {
                if (!success)
                {
                    var ex = new ValidationException(message, innerException);
                    ThrowValidationException(itemInfo, ex);
                }
            }

            ReportAndScreenshot(success, message, options, itemInfo, innerException);
            return success;
        }

        private static void ThrowValidationException(Core.Repository.RepoItemInfo itemInfo, ValidationException ex)
        {
            var reportMetaInfo = (IReportMetadata)itemInfo;
            if (reportMetaInfo == null)
            {
                reportMetaInfo = new SimpleReportMetadata();
                Core.Reporting.ActivityStack.AddCodeMetaInfo(reportMetaInfo.GetMetaInfos());
            }

            ex.SetMetaInfos(reportMetaInfo);

            throw ex;
        }

        private static string CreateMessage(bool condition, string message)
        {
            if (message == null) message = "Condition is @ValidateNOT@true.";

            message = message.Replace("@ValidateNOT@", (condition ? string.Empty : "not "));
            message = message.Replace("@ValidateTRUENOT@", (!condition ? string.Empty : "not "));
            message = message.Replace("@ValidateRESULT@", (condition ? "succeeded" : "failed"));
            return message;
        }

        private static void ReportAndScreenshot(bool condition, string message, Options options, Core.Repository.RepoItemInfo itemInfo, RanorexException ex)
        {
            if (!EnableReport) return;

            if (options == null)	// Create options if these are not present
                options = new Options();

            var resultOption = options.ReportScreenshot;
            if (resultOption == ResultOption.Always ||
                (condition && resultOption == ResultOption.OnSuccess) ||
                (!condition && resultOption == ResultOption.OnFail))
            {
                LogValidationScreenshot(itemInfo);
            }

            ReportLevel reportLevel = GetReportLevelForResult(condition, options);
            var reportExtensions = ex?.MetaInfos;
            Report.Log(reportLevel, ReportCategory, message, itemInfo, new SimpleReportMetadata(reportExtensions));
        }

        private static ReportLevel GetReportLevelForResult(bool success, Options options)
        {
            return success ? options.ReportLevelOnSuccess : options.ReportLevelOnFailure;
        }

        private static void LogValidationScreenshot(Core.Repository.RepoItemInfo itemInfo)
        {
            if (Core.Remoting.MobileScreenshotHelper.IsMobilePath(itemInfo))
            {
                Bitmap pathScreenshot;
                bool isRootElement;
                pathScreenshot = Core.Remoting.MobileScreenshotHelper.GetMobileScreenshot(itemInfo, out isRootElement);
                try
                {
                    if (isRootElement && Core.Remote.Service.RemotePluginService.Instance.IsCurrentRootARemote)
                    {
                        using (var remoteScreenshot = (Host.Current.Element.FlavorElement as Core.Remoting.IRemoteElement).CaptureRootScreenshot())
                        {
                            if (remoteScreenshot != null)            // we prefer the remote one over the path one
                            {
                                Report.SimpleScreenshot(remoteScreenshot);
                            }
                            else if (pathScreenshot != null)
                            {
                                Report.SimpleScreenshot(pathScreenshot);
                            }
                        }
                    }
                    else if (pathScreenshot != null)
                    {
                        Report.SimpleScreenshot(pathScreenshot);
                    }
                }
                finally
                {
                    if (pathScreenshot != null) pathScreenshot.Dispose();
                }
            }
            else if (Core.Remote.Service.RemotePluginService.Instance.IsCurrentRootARemote)
            {
                using (var remoteScreenshot = (Host.Current.Element.FlavorElement as Core.Remoting.IRemoteElement).CaptureRootScreenshot())
                {
                    if (remoteScreenshot != null)
                        Report.SimpleScreenshot(remoteScreenshot);
                }
            }
            else
            {
                Report.Screenshot();
            }
        }

        private static string CreateReportSimilarityMessage(bool success, string message, Options options, double expectedSimilarity, double? observedSimilarity)
        {
            if (!observedSimilarity.HasValue) return message;

            if (Options.ResultOptionApplies(options.ReportSimilarity, success))
            {
                // Note: The check for -1 for observedSimilarity is to check for images that do NOT match in size
                if (observedSimilarity == -1)
                {
                    message = message.TrimEnd('.');
                    message += " (similarity has not been calculated as the images are of different sizes).";
                }
                else
                {
                    message = message.TrimEnd('.');
                    message += " (similarity actual='" + observedSimilarity.ToString() + "', expected='" + expectedSimilarity.ToString() + "').";
                }
            }

            return message;
        }

#endregion

#endregion

#region Validate.NotExists

        /// <summary>Validates whether the element can not be found at the specified path using a default search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <seealso cref="NotExists(string,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(string path)
        {
            NotExists(path, Adapter.DefaultSearchTimeout);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <seealso cref="NotExists(string,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(string path, Duration searchTimeout)
        {
            NotExists(path, searchTimeout, null, true);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="NotExists(string,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(string path, Duration searchTimeout, string message)
        {
            NotExists(path, searchTimeout, message, true);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(string path, Duration searchTimeout, string message, bool exceptionOnFail)
        {
            return NotExists(path, searchTimeout, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(string path, Duration searchTimeout, string message, Options options)
        {
            if (message == null) message = "Element for path '{0}' does @ValidateTRUENOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException;
            string errorReason = ExistsInternal(path, searchTimeout, out innerException);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, (null != path ? path : NullString));

            return IsTrueInternal(!string.IsNullOrEmpty(errorReason), message, options, null, innerException);
        }

        /// <summary>Validates whether the element can not be found at the specified path using a default search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <seealso cref="NotExists(RxPath,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(RxPath path)
        {
            NotExists(path, Adapter.DefaultSearchTimeout);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <seealso cref="NotExists(RxPath,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(RxPath path, Duration searchTimeout)
        {
            NotExists(path, searchTimeout, null, true);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="NotExists(RxPath,Duration,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(RxPath path, Duration searchTimeout, string message)
        {
            NotExists(path, searchTimeout, message, true);
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(RxPath path, Duration searchTimeout, string message, bool exceptionOnFail)
        {
            return NotExists(path, searchTimeout, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can not be found at the specified path using the specified search timeout.</summary>
        /// <param name="path">Path to the element.</param>
        /// <param name="searchTimeout">First timeout to search for the element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the specified path;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(RxPath path, Duration searchTimeout, string message, Options options)
        {
            if (message == null) message = "Element for path '{0}' does @ValidateTRUENOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException;
            string errorReason = ExistsInternal(path, searchTimeout, out innerException);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, (null != path ? path.ToString() : NullString));

            return IsTrueInternal(!string.IsNullOrEmpty(errorReason), message, options, null, innerException);
        }

#region RepoItemInfo

        /// <summary>Validates whether the element can not be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <seealso cref="NotExists(Core.Repository.RepoItemInfo,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(Core.Repository.RepoItemInfo itemInfo)
        {
            NotExists(itemInfo, null, true);
        }

        /// <summary>Validates whether the element can not be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="NotExists(Core.Repository.RepoItemInfo,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(Core.Repository.RepoItemInfo itemInfo, string message)
        {
            NotExists(itemInfo, message, true);
        }

        /// <summary>Validates whether the element can not be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could not be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the element path of the repository item;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(Core.Repository.RepoItemInfo itemInfo, string message, bool exceptionOnFail)
        {
            return NotExists(itemInfo, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the element can not be found at the element path of the repository item.</summary>
        /// <param name="itemInfo">Repository item.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns>
        /// <c>true</c> if the element can not be found at the element path of the repository item;<br/>
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool NotExists(Core.Repository.RepoItemInfo itemInfo, string message, Options options)
        {
            if (message == null) message = "Element for item '{0}' does @ValidateTRUENOT@exist@Validate.ExistsREASON@.";

            RanorexException innerException = null;
            string errorReason = BaseServices.MaintenanceMode.IgnoreHandlingForException(() => ExistsInternal(itemInfo, out innerException), typeof(ElementNotFoundException));

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, null != itemInfo ? itemInfo.ToString() : NullString);

            return IsTrueInternal(!string.IsNullOrEmpty(errorReason), message, options, itemInfo, innerException);
        }

#endregion

#region Element

        /// <summary>Validates whether the specified element does not exists.</summary>
        /// <param name="element">Element.</param>
        /// <seealso cref="NotExists(Ranorex.Core.Element,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(Core.Element element)
        {
            NotExists(element, null, true);
        }

        /// <summary>Validates whether the specified element does not exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <seealso cref="NotExists(Ranorex.Core.Element,string,bool)">Validate.NotExists with additional parameters</seealso>
        public static void NotExists(Core.Element element, string message)
        {
            NotExists(element, message, true);
        }

        /// <summary>Validates whether the specified element does not exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="exceptionOnFail">
        /// <c>true</c> to throw an exception if the element could be found at the specified path;<br/>
        /// otherwise, <c>false</c>
        /// </param>
        /// <returns><c>true</c> if the specified element does not exists; otherwise, <c>false</c>.</returns>
        public static bool NotExists(Core.Element element, string message, bool exceptionOnFail)
        {
            return NotExists(element, message, new Options(exceptionOnFail));
        }

        /// <summary>Validates whether the specified element does not exists.</summary>
        /// <param name="element">Element.</param>
        /// <param name="message">The custom validation message.</param>
        /// <param name="options">Additional options for report and execution.</param>
        /// <returns><c>true</c> if the specified element does not exists; otherwise, <c>false</c>.</returns>
        public static bool NotExists(Core.Element element, string message, Options options)
        {
            if (message == null) message = "Element '{0}' does @ValidateTRUENOT@exist@Validate.ExistsREASON@.";

            string errorReason = ExistsInternal(element);

            message = message.Replace("@Validate.ExistsREASON@", errorReason);
            message = string.Format(message, element != null ? element.ToString() : NullString);

            return IsTrueInternal(!string.IsNullOrEmpty(errorReason), message, options, null, null);
        }

#endregion

#endregion

        /// <summary>Contains options for validation.</summary>
        public sealed class Options : IEquatable<Options>
        {
            internal static readonly Options defaultInit = new Options(true, ReportLevel.Failure, ReportLevel.Success, Validate.ResultOption.Never, Validate.ResultOption.Never, Validate.ResultOption.Never, Validate.ResultOption.OnFail, Duration.FromMilliseconds(3000));
            private static readonly int typeHashCode = typeof(Options).GetHashCode();

            /// <summary>Creates new options from the current default options.</summary>
            public Options() : this(Default)
            {
            }

            /// <summary>
            /// <para>Creates new options with the specified parameter from the current default options.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            public Options(bool exceptionOnFail) : this(Default)
            {
                this.ExceptionOnFail = exceptionOnFail;
            }

            /// <summary>
            /// <para>Creates new options with the specified parameter from the current default options.</para>
            /// </summary>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            public Options(ReportLevel reportLevelOnFailure) : this(Default)
            {
                this.ReportLevelOnFailure = reportLevelOnFailure;
            }

            /// <summary>
            /// <para>Creates new options with the specified parameter from the current default options.</para>
            /// </summary>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            public Options(ResultOption reportScreenshot) : this(Default)
            {
                this.ReportScreenshot = reportScreenshot;
            }

            /// <summary>
            /// <para>Creates new options with the specified parameters from the current default options.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            public Options(
                bool exceptionOnFail,
                ReportLevel reportLevelOnFailure) : this(Default)
            {
                this.ExceptionOnFail = exceptionOnFail;
                this.ReportLevelOnFailure = reportLevelOnFailure;
            }

            /// <summary>
            /// <para>Creates new options with the specified parameters from the current default options.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            public Options(
                bool exceptionOnFail,
                ResultOption reportScreenshot) : this(Default)
            {
                this.ExceptionOnFail = exceptionOnFail;
                this.ReportScreenshot = reportScreenshot;
            }

            /// <summary>
            /// <para>Creates new options with the specified parameters from the current default options.</para>
            /// </summary>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            public Options(
                ReportLevel reportLevelOnFailure,
                ResultOption reportScreenshot) : this(Default)
            {
                this.ReportLevelOnFailure = reportLevelOnFailure;
                this.ReportScreenshot = reportScreenshot;
            }

            /// <summary>
            /// <para>Creates new options with the specified or default values.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            public Options(
                bool exceptionOnFail,
                ReportLevel reportLevelOnFailure,
                ResultOption reportScreenshot) : this(Default)
            {
                this.ExceptionOnFail = exceptionOnFail;
                this.ReportLevelOnFailure = reportLevelOnFailure;
                this.ReportScreenshot = reportScreenshot;
            }

            /// <summary>
            /// <para>Creates new options with the specified or default values.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            /// <param name="reportLevelOnSuccess">Report level in case of success.</param>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            public Options(
                bool exceptionOnFail,
                ReportLevel reportLevelOnFailure,
                ReportLevel reportLevelOnSuccess,
                ResultOption reportScreenshot) : this(Default)
            {
                this.ExceptionOnFail = exceptionOnFail;
                this.ReportLevelOnFailure = reportLevelOnFailure;
                this.ReportLevelOnSuccess = reportLevelOnSuccess;
                this.ReportScreenshot = reportScreenshot;
            }

            /// <summary>
            /// <para>Creates new options with the specified or default values.</para>
            /// </summary>
            /// <param name="exceptionOnFail">Indicates whether an exception should be thrown on failure.</param>
            /// <param name="reportLevelOnFailure">Report level in case of failure.</param>
            /// <param name="reportLevelOnSuccess">Report level in case of success.</param>
            /// <param name="reportScreenshot">Determines if and when to report screenshots.</param>
            /// <param name="reportSimilarity">Determines the report level of the similarity evaluation.</param>
            /// <param name="reportDifferenceImages">Determines the report level of the differences images evaluation.</param>
            /// <param name="reportExpectedAndActualImages">Determines the report level of the expected and actual images evaluation.</param>
            /// <param name="gracePeriod">Maximum duration of the retry loop.</param>
            public Options(
                bool exceptionOnFail,
                ReportLevel reportLevelOnFailure,
                ReportLevel reportLevelOnSuccess,
                ResultOption reportScreenshot,
                ResultOption reportSimilarity,
                ResultOption reportDifferenceImages,
                ResultOption reportExpectedAndActualImages,
                Duration gracePeriod)
            {
                this.ExceptionOnFail = exceptionOnFail;
                this.ReportLevelOnFailure = reportLevelOnFailure;
                this.ReportLevelOnSuccess = reportLevelOnSuccess;
                this.ReportScreenshot = reportScreenshot;
                this.ReportSimilarity = reportSimilarity;
                this.ReportDifferenceImages = reportDifferenceImages;
                this.ReportExpectedAndActualImages = reportExpectedAndActualImages;
                this.GracePeriod = gracePeriod ?? Duration.Zero;
            }

            private Options(Options original) :
                this(original.ExceptionOnFail, original.ReportLevelOnFailure, original.ReportLevelOnSuccess, original.ReportScreenshot, original.ReportSimilarity, original.ReportDifferenceImages, original.ReportExpectedAndActualImages, original.GracePeriod)
            {
            }

            /// <summary>
            /// <para>Gets and sets the default options.</para>
            /// <para>The default values are:</para>
            /// <para><see cref="Options.ExceptionOnFail"/> = <c>true</c>.</para>
            /// <para><see cref="Options.ReportLevelOnFailure"/> = <c>ReportLevel.Failure</c>.</para>
            /// </summary>
            public static Options Default
            {
                get { return Core.Configuration.Current.Validation.DefaultOptions; }
                set { Core.Configuration.Current.Validation.DefaultOptions = value; }
            }

            #region Default Options

            /// <summary>
            /// <para>
            /// Indicates whether the validation should throw an exception if it fails.
            /// </para>
            /// </summary>
            public bool ExceptionOnFail { get; set; }

            /// <summary>
            /// <para>
            /// The report level used if the validation fails.
            /// </para>
            /// </summary>
            public ReportLevel ReportLevelOnFailure { get; set; }

            /// <summary>
            /// <para>
            /// The report level used if the validation succeeds.
            /// </para>
            /// </summary>
            public ReportLevel ReportLevelOnSuccess { get; set; }

            /// <summary>
            /// <para>
            /// The screenshot flags indicate which screenshots should be taken.
            /// </para>
            /// </summary>
            public ResultOption ReportScreenshot { get; set; }

            /// <summary>
            /// <para>
            /// The report levels indicate to when a similarity value between two images is logged as well as upon which image validation fails or succeed.
            /// </para>
            /// </summary>
            public ResultOption ReportSimilarity { get; set; }

            /// <summary>
            /// <para>
            /// The report levels indicate when differences images are logged and upon which images validation fails or succeed.
            /// </para>
            /// </summary>
            public ResultOption ReportDifferenceImages { get; set; }

            /// <summary>
            /// <para>
            /// The report levels indicate when expected and actual images are logged and upon which images validation fails or succeed.
            /// </para>
            /// </summary>
            public ResultOption ReportExpectedAndActualImages { get; set; }

            /// <summary>
            /// <para>
            /// Maximum duration the validation attempt will stay in retry loop
            /// until the attribute name/value/in Repo info match a respective
            /// actual attribute name/value/in Repo info from element.
            /// </para>
            /// </summary>
            public Duration GracePeriod { get; set; }

            #endregion

            /// <summary>
            /// Converts the string representation of validate options to the equivalent validate options. 
            /// A character separates the string parameters and reports an exception if the respective  
            /// options are either unknown the invalid.
            /// </summary>
            /// <returns>Validate options corresponding to <paramref name="optionsString"/>.</returns>
            /// <exception cref="ArgumentNullException"><paramref name="optionsString"/> is null.</exception>
            /// <exception cref="FormatException">bad format of <paramref name="optionsString"/></exception>
            public static Options Parse(string optionsString)
            {
                System.Exception exception = TryParseInternal(optionsString, out Options options);

                if (exception != null)
                    throw exception;

                return options;
            }

            /// <summary>
            /// Converts the string representation of validate options to the equivalent validate options.  
            /// A character separates the string parameters and reports an exception if the respective  
            /// options are either unknown the invalid.
            /// </summary>
            /// <param name="optionsString">A string representing validate options.</param>
            /// <param name="options">The converted object.</param>
            public static bool TryParse(string optionsString, out Options options)
            {
                return TryParseInternal(optionsString, out options) == null;
            }

            /// <summary>
            /// Returns a string representation of the current object separated by
            /// a character.
            /// </summary>
            /// <returns>A string representation of the current object.</returns>
            public override string ToString()
            {
                return ValueConverter.ToString(ExceptionOnFail)
                    + ";" + ValueConverter.ToString(ReportLevelOnFailure, "g")
                    + ";" + ValueConverter.ToString(ReportLevelOnSuccess, "g")
                    + ";" + ValueConverter.ToString(ReportScreenshot)
                    + ";" + ValueConverter.ToString(ReportSimilarity)
                    + ";" + ValueConverter.ToString(ReportDifferenceImages)
                    + ";" + ValueConverter.ToString(ReportExpectedAndActualImages)
                    + ";" + ValueConverter.ToString(GracePeriod);
            }

            /// <same>Options.Equals(Options,Options)</same>
            public static bool operator ==(Options a, Options b)
            {
                return Equals(a, b);
            }

            /// <same>Options.NotEquals(Options,Options)</same>
            public static bool operator !=(Options a, Options b)
            {
                return !Equals(a, b);
            }

            /// <summary>Determines whether the specified options are equal.</summary>
            /// <param name="a">The first options object.</param>
            /// <param name="b">The second options object.</param>
            /// <returns>
            /// <c>true</c> if the specified options are equal;
            /// otherwise, <c>false</c>.
            /// </returns>
            public static bool Equals(Options a, Options b)
            {
                // If both are null, or both are same instance, return true.
                if (Object.ReferenceEquals(a, b))
                    return true;

                // If one is null, but not both, return false.
                if (((object)a == null) || ((object)b == null))
                    return false;

                // Return true if the fields match:
                return
                    a.ExceptionOnFail == b.ExceptionOnFail &&
                    a.ReportLevelOnFailure == b.ReportLevelOnFailure &&
                    a.ReportLevelOnSuccess == b.ReportLevelOnSuccess &&
                    a.ReportScreenshot == b.ReportScreenshot &&
                    a.ReportSimilarity == b.ReportSimilarity &&
                    a.ReportDifferenceImages == b.ReportDifferenceImages &&
                    a.ReportExpectedAndActualImages == b.ReportExpectedAndActualImages &&
                    a.GracePeriod == b.GracePeriod;
            }

            /// <summary>Determines whether the specified options are equal.</summary>
            /// <param name="obj">The object.</param>
            /// <returns>
            /// <c>true</c> if the specified options are equal;
            /// otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                return Equals(this, obj as Options);
            }

            /// <summary>Determines whether the specified object is equal to the current object.</summary>
            /// <param name="other">The options to compare with the current options.</param>
            /// <returns>
            /// <c>true</c> if the specified object is equal to the current object;
            /// otherwise, <c>false</c>.
            /// </returns>
            public bool Equals(Options other)
            {
                return Options.Equals(this, other);
            }

            /// <summary>
            /// Serves as a hash function.
            /// </summary>
            /// <returns>
            /// A stable hash value that you can use in collections like a hash table,
            /// while it's not safe to use the object's built-in <see cref="object.GetHashCode"/>,
            /// which can vary across instances with the same value.
            /// </returns>
            public override int GetHashCode()
            {
                return typeHashCode;
            }

            internal static bool ResultOptionApplies(Validate.ResultOption resultOption, bool success)
            {
                return
                    (resultOption == Validate.ResultOption.Always) ||
                    (success && resultOption == Validate.ResultOption.OnSuccess) ||
                    (!success && resultOption == Validate.ResultOption.OnFail);
            }

            private static System.Exception TryParseInternal(string optionsString, out Options options)
            {
                options = null;
                System.Exception exception = null;

                if (optionsString == null)
                    return new ArgumentNullException(nameof(optionsString));

                Options opt = new Options(Options.defaultInit);
                try
                {
                    var entries = Libs.StringTools2.SplitAndRemoveNominations(optionsString, new[] { ';' });

                    opt.ExceptionOnFail = ValueConverter.FromString<bool>(entries[0]);
                    opt.ReportLevelOnFailure = ValueConverter.FromString<ReportLevel>(entries[1]);
                    opt.ReportLevelOnSuccess = ValueConverter.FromString<ReportLevel>(entries[2]);
                    opt.ReportScreenshot = ValueConverter.FromString<ResultOption>(entries[3]);
                    opt.ReportSimilarity = ValueConverter.FromString<ResultOption>(entries[4]);
                    opt.ReportDifferenceImages = ValueConverter.FromString<ResultOption>(entries[5]);
                    opt.ReportExpectedAndActualImages = ValueConverter.FromString<ResultOption>(entries[6]);
                    opt.GracePeriod = (entries.Length >= 8) ? Duration.Parse(entries[7]) : opt.GracePeriod;

                    options = opt;
                }
                catch (System.Exception ex)
                {
                    exception = new FormatException("Invalid string format for validate options: '" + optionsString + "'.", ex);
                }

                return exception;
            }

            internal Options Clone()
            {
                return new Options(this);
            }
        }
    }
}
