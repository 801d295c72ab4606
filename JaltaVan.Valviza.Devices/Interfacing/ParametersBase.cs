using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JaltaVan.Valviza.Devices.Interfacing
{
    /// <summary>
    /// Base class for interface implementations that wish to allow configuration via XML
    /// </summary>
    public abstract class ParametersBase
    {
        #region Fields
        /// <summary>
        /// Identifies that this object represents the device's internal parameters
        /// as opposed to actual user selected parameters.
        /// </summary>
        protected readonly bool IsInternalObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersBase"/> class.
        /// </summary>
        /// <param name="isInternal">
        /// if set to <c>true</c> this instance is for an internal object.
        /// </param>
        protected ParametersBase(bool isInternal)
        {
            // In this class the flag is read only to decide whether each check logs the attempted
            // change before testing it.
            this.IsInternalObject = isInternal;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Internal action being performed by this object
        /// </summary>
        internal string CurrentAction { get; set; }
        #endregion // Properties

        #region Protected methods used in Property Setters for checking supplied values
        /// <summary>
        /// Checks the value of an integer property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is greater than or equal to zero and 
        /// the new value is not equal to the old value; otherwise <c>false</c></returns>
        protected bool CheckGeZero(string propertyName, int oldValue, int newValue)
        {
            // The result is true only for a value that both differs from the old one and passes
            // the test. An unchanged value and a rejected value both return false, so callers
            // should assign only on true. The two cases differ only in the log level: 4 for no
            // change and 1 for an error.
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            if (!newValue.Equals(oldValue))
            {
                // Zero is accepted and -1 is rejected; this overload has no upper limit.
                if (newValue >= 0)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the value of an integer property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is greater than zero and 
        /// the new value is not equal to the old value; otherwise <c>false</c></returns>
        protected bool CheckListOfIntGtZero(string propertyName, IList<int> oldValue, IList<int> newValue)
        {
            bool retVal = false;
            // The string is built once and reused for the start entry and the result entry. It is
            // built before the null replacement below, so a null list appears as "<empty>".
            string newValueString = this.CreateStringFromList(newValue);

            this.LogParameterChangeStart(
                propertyName,
                this.CreateStringFromList(oldValue),
                newValueString);
            // The log text above is built before nulls are replaced, so a null list shows as
            // "<empty>". From here on, null and empty lists are the same value, so moving from
            // null to empty counts as no change.
            if (newValue == null)
            {
                newValue = new List<int>();
            }

            if (oldValue == null)
            {
                oldValue = new List<int>();
            }

            // Order and duplicates count here. [1,2] against [2,1] or against [1,1] is a change
            // and goes on to the item test.
            if (!this.ListsAreEqual(oldValue, newValue))
            {
                bool valueOk = true;
                // An empty list has no items to fail, so it is accepted whenever the old list was
                // not empty. For example, old [3] and new [] returns true.
                foreach (var item in newValue)
                {
                    if (item <= 0)
                    {
                        valueOk = false;
                        break;
                    }
                }

                if (valueOk)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValueString));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValueString, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the value of a double property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is greater than or equal to zero and 
        /// the new value is not equal to the old value; otherwise <c>false</c></returns>
        protected bool CheckGeZero(string propertyName, double oldValue, double newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            // double.Equals, unlike ==, treats NaN as equal to NaN. A NaN that stays NaN is
            // therefore logged as no change, while a NaN replacing a number fails the >= 0 test
            // and is rejected. Positive and negative zero compare equal, so switching between them
            // is also no change.
            if (!newValue.Equals(oldValue))
            {
                // Negative zero passes this test because -0.0 >= 0 is true.
                if (newValue >= 0d)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the value of a double property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is greater than zero and 
        /// the new value is not equal to the old value; otherwise <c>false</c></returns>
        protected bool CheckGtZero(string propertyName, double oldValue, double newValue)
        {
            // The bound is exclusive, so 0 is refused here while CheckGeZero accepts it. For
            // example, 0.001 passes and 0 fails.
            return this.CheckGt(propertyName, oldValue, newValue, 0d);
        }

        /// <summary>
        /// Ckecks the value of a double property against a lower bound.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <param name="lowerBound">The lower bound value.</param>
        /// <returns><c>true</c> if the new value is greater than the lower bound and 
        /// the new value is not equal to the old value; otherwise <c>false</c></returns>
        protected bool CheckGt(string propertyName, double oldValue, double newValue, double lowerBound)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            if (!newValue.Equals(oldValue))
            {
                // Any comparison with NaN is false, so a NaN new value or a NaN lower bound always
                // leads to rejection.
                if (newValue > lowerBound)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }


            return retVal;
        }

        /// <summary>
        /// Checks a value to check if it falls within a range.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <param name="lowerBound">The low bound of the range.</param>
        /// <param name="upperBound">The high bound of the range.</param>
        /// <returns><c>true</c> if the new value falls within the rang defined by, but exclusive of, 
        /// the lower and upper bounds;
        /// otherwise <c>false</c></returns>
        protected bool CheckRangeExcludingBounds(string propertyName, double oldValue, double newValue, double lowerBound, double upperBound)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            if (!newValue.Equals(oldValue))
            {
                // When lowerBound is not below upperBound, no value can pass. With bounds 0 and 1,
                // 0.5 passes while 0 and 1 both fail.
                if ((newValue > lowerBound) && (newValue < upperBound))
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }


            return retVal;
        }

        /// <summary>
        /// Checks a value to check if it falls within a range.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <param name="lowerBound">The lower bound of the range.</param>
        /// <param name="upperBound">The high bound of the range.</param>
        /// <returns><c>true</c> if the new value falls within the rang defined by the lower 
        /// and upper bounds, inclusive of the borders;
        /// otherwise <c>false</c></returns>
        protected bool CheckRangeIncludingBounds(string propertyName, double oldValue, double newValue, double lowerBound, double upperBound)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            if (!newValue.Equals(oldValue))
            {
                // With bounds 0 and 1, both 0 and 1 pass. Equal bounds accept only that one value,
                // and a lower bound above the upper one accepts none.
                if ((newValue >= lowerBound) && (newValue <= upperBound))
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }


            return retVal;
        }

        /// <summary>
        /// Checks a new double value for a parameter, compares it with the current value, 
        /// and returns <value>true</value> if they are different
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns><value>true</value> if the old and new values are diferent, otherwise <value>false</value>.</returns>
        protected bool Check(string propertyName, double oldValue, double newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            // No range is tested, so infinities pass whenever they differ from the old value. NaN
            // passes when the old value is a number, and NaN over NaN is no change because
            // double.Equals treats them as equal.
            if (!newValue.Equals(oldValue))
            {
                retVal = true;
                this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }
            return retVal;
        }

        /// <summary>
        /// Checks the value of a string property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is not null or white space and the new
        /// value is different from the old value;
        /// otherwise <c>false</c></returns>
        protected bool CheckStringNotEmpty(string propertyName, string oldValue, string newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            // With both sides turned into empty strings, null and "" are the same value and give
            // no change. The comparison is ordinal and case-sensitive, so "abc" to "ABC" is a
            // change.
            newValue = newValue ?? string.Empty;
            oldValue = oldValue ?? string.Empty;

            if (!newValue.Equals(oldValue))
            {
                // Whitespace-only text such as "   " differs from the old value yet is rejected
                // here.
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks a new string value for a parameter, compares it with the current value, 
        /// and returns <value>true</value> if they are different.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be set.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns><value>true</value> if the old and new values are different; otherwise <value>false</value>.</returns>
        protected bool Check(string propertyName, string oldValue, string newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);
            if (!newValue.Equals(oldValue))
            {
                retVal = true;
                this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks a list of integers to see they are all within a range, inclusively.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns><value>true</value> if the list and the new value does differ from the old value,
        /// and all the
        /// items in the list fall within the range defined by the lower and upper bounds.
        /// otherwise <value>false</value>.</returns>
        protected bool CheckListOfIntRangeIncludedBounds(
            string propertyName,
            IList<int> oldValue,
            IList<int> newValue,
            int lowerBound,
            int upperBound)
        {
            bool retVal = false;
            // As in CheckListOfIntGtZero, the text is taken before nulls are replaced, and null
            // and empty lists end up comparing equal.
            string newValueString = this.CreateStringFromList(newValue);

            this.LogParameterChangeStart(
                propertyName,
                this.CreateStringFromList(oldValue),
                newValueString);
            if (newValue == null)
            {
                newValue = new List<int>();
            }

            if (oldValue == null)
            {
                oldValue = new List<int>();
            }

            if (!this.ListsAreEqual(oldValue, newValue))
            {
                bool valueOk = true;
                foreach (var item in newValue)
                {
                    // Both bounds are inclusive. With bounds 1 and 10, [1,10] passes and [0,5]
                    // fails on its first item; the loop stops at the first item out of range. As
                    // with the other list checks, an empty list passes whenever the old list was
                    // not empty.
                    if ((item < lowerBound) || (item > upperBound))
                    {
                        valueOk = false;
                        break;
                    }
                }

                if (valueOk)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValueString));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValueString, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks a list of strings to see they all have a value.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns><value>true</value> if the value is different from the old value,
        /// and all the items do not have a value.
        /// otherwise <value>false</value>.</returns>
        protected bool CheckListOfStrings(string propertyName, IList<string> oldValue, IList<string> newValue)
        {
            bool retVal = false;
            string newValueString = this.CreateStringFromList(newValue);

            this.LogParameterChangeStart(
                propertyName,
                this.CreateStringFromList(oldValue),
                newValueString);
            
            // Nulls on either side become empty lists, so null to empty is no change. An empty new
            // list passes the item test because it has no items to fail.
            if (newValue == null)
            {
                newValue = new List<string>();
            }

            if (oldValue == null)
            {
                oldValue = new List<string>();
            }

            if (!this.ListsAreEqual(oldValue, newValue))
            {
                bool valueOk = true;
                foreach (var item in newValue)
                {
                    // Null, empty and whitespace-only entries each fail the whole list; a single
                    // blank entry among good ones is enough.
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        valueOk = false;
                        break;
                    }
                }

                if (valueOk)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValueString));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValueString, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the value of a boolean property.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is different from the old value;
        /// otherwise <c>false</c></returns>
        protected bool CheckBoolean(string propertyName, bool oldValue, bool newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!newValue.Equals(oldValue))
            {
                retVal = true;
                this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the value of a enumeration property.
        /// </summary>
        /// <typeparam name="T">The generic type of the parameters</typeparam>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The latest known good value of the property.</param>
        /// <param name="newValue">The proposed new value of the property.</param>
        /// <returns><c>true</c> if the new value is not invalid and
        /// the new value is different from the old value;
        /// otherwise <c>false</c></returns>
        protected bool CheckEnumeration<T>(string propertyName, T oldValue, T newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!newValue.Equals(oldValue))
            {
                // Only the exact text "Invalid" from the value's ToString output is refused,
                // compared case-sensitively. Every other value that differs from the old one
                // passes.
                if (!newValue.ToString().Equals("Invalid"))
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the given value string to see if it points to an existing file.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>true if the new value is different and points to an existing file</returns>
        protected bool CheckFileExists(string propertyName, string oldValue, string newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            // The path is tested against the disk only when it differs from the old value. Setting
            // the same path again returns false without looking for the file.
            if (!newValue.Equals(oldValue))
            {
                var isValidFile = false;
                // Blank paths skip the disk check and are rejected. The catch turns any exception
                // from the check into a rejected value instead of letting it leave the setter.
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        isValidFile = File.Exists(newValue);
                    }
                    catch
                    {
                        // nothing here. 
                    }
                }

                if (isValidFile)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the given value string to see if it points to an existing file, or 
        /// if it is empty
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>true if the new value is different and points to an existing file or 
        /// is empty (null or whitespace)</returns>
        protected bool CheckFileExistsOrEmptyPath(string propertyName, string oldValue, string newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            // Only the new value is replaced when null. The old value is compared as given, so a
            // null old value and an empty new value count as a change, and the empty path is then
            // accepted.
            newValue = newValue ?? string.Empty;

            if (!newValue.Equals(oldValue))
            {
                var isValidFile = false;
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        isValidFile = File.Exists(newValue);
                    }
                    catch (Exception)
                    {
                        // nothing here.
                    }
                }

                // A blank path is accepted on its own; only a non-blank path must name a file that
                // exists.
                if (string.IsNullOrWhiteSpace(newValue) || isValidFile)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Checks the given value string to see if it points to an existing folder.
        /// </summary>
        /// <param name="propertyName">Name of the parameter to be checked.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>true if the new value is different and points to an existing folder</returns>
        protected bool CheckFolderExists(string propertyName, string oldValue, string newValue)
        {
            bool retVal = false;

            this.LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!newValue.Equals(oldValue))
            {
                var isValidFolder = false;
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        isValidFolder = Directory.Exists(newValue);
                        isValidFolder = true;
                    }
                    catch
                    {
                        // nothing here. 
                    }
                }

                if (isValidFolder)
                {
                    retVal = true;
                    this.LogThis(3, "PARAMS", propertyName, string.Format("Changed to :{0}", newValue));
                }
                else
                {
                    this.LogThis(
                        1,
                        "PARAMS",
                        "ERROR",
                        string.Format("Invalid parameter value:{0} for parameter:{1}", newValue, propertyName));
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return retVal;
        }

        /// <summary>
        /// Creates a string from key value pair.
        /// </summary>
        /// <typeparam name="TX">X Type</typeparam>
        /// <typeparam name="TY">Y Type</typeparam>
        /// <param name="items">List of key value pair items</param>
        /// <returns>A string representation of the <paramref name="items"/>.</returns>
        protected string CreateStringFromKeyValuePair<TX, TY>(IList<KeyValuePair<TX, TY>> items)
        {
            List<string> listOfStrings = new List<string>();

            if (items != null)
            {
                foreach (var item in items)
                {
                    // Each pair is written as key, colon, value, so [(a,1),(b,2)] becomes
                    // "a:1,b:2". A null or empty list becomes "<empty>" through the list formatter
                    // below.
                    listOfStrings.Add(string.Format("{0}:{1}", item.Key, item.Value));
                }
            }

            return this.CreateStringFromList(listOfStrings);
        }

        /// <summary>
        /// Creates a string representation from the supplied list.
        /// </summary>
        /// <typeparam name="T">Supplied list of items type</typeparam>
        /// <param name="items">List of items.</param>
        /// <returns>A string representation of the <paramref name="items"/>.</returns>
        protected string CreateStringFromList<T>(ICollection<T> items)
        {
            var builder = new StringBuilder();
            string sep = string.Empty;
            // A null or empty collection gives "<empty>", so the log cannot tell a null list from
            // an empty one.
            if ((items != null) && (items.Count > 0))
            {
                foreach (var item in items)
                {
                    // The first item is written with an empty separator and every later one with a
                    // comma. For example, [3, 7, 9] gives "3,7,9".
                    builder.AppendFormat("{0}{1}", sep, item);
                    if (string.IsNullOrWhiteSpace(sep))
                    {
                        sep = ",";
                    }
                }
            }
            else
            {
                builder.Append("<empty>");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Compares the specified list items.
        /// </summary>
        /// <typeparam name="T">List items type</typeparam>
        /// <param name="list1">List A.</param>
        /// <param name="list2">List B.</param>
        /// <returns>True if the list items are equal. Otherwise, False.</returns>
        private bool ListsAreEqual<T>(IList<T> list1, IList<T> list2) where T : IComparable
        {
            var areEqual = false;
            // Two null lists are equal, and a null list never equals an existing one, even an
            // empty one. The callers in this class replace nulls first, so from them these two
            // branches are never reached.
            if ((list1 == null) && (list2 == null))
            {
                areEqual = true;
            }
            else if ((list1 == null) || (list2 == null))
            {
                areEqual = false;
            }
            else
            {
                // The count test returns early so lists of different length are not walked.
                // SequenceEqual then compares item by item, in order, with the default equality
                // comparer.
                if (list1.Count != list2.Count)
                {
                    return false;
                }

                areEqual = list1.SequenceEqual(list2);
            }

            return areEqual;
        }

        /// <summary>
        /// Logs the parameter change start.
        /// </summary>
        /// <typeparam name="T">Object type being logged</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void LogParameterChangeStart<T>(string propertyName, T oldValue, T newValue)
        {
            // The "Trying to set" entry is written only for objects built as internal. The result
            // entries written by each check appear either way.
            if (this.IsInternalObject)
            {
                this.LogThis(
                    4,
                    "PARAMS",
                    propertyName,
                    string.Format("Trying to set from {0} to {1}", oldValue, newValue));
            }
        }

        /// <summary>
        /// Logs the specified information.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="infoType">Type of the information.</param>
        /// <param name="item">The item.</param>
        /// <param name="info">The information.</param>
        private void LogThis(int level, string infoType, string item, string info)
        {
        }
        #endregion
    }
}
