using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JaltaVan.VALTETIA.Acropolis.Engine;
using JaltaVan.VALTETIA.Acropolis.Logging;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    /// Encapsulates the parameters used during Optimization.
    /// </summary>
    public abstract class AcropolisParametersBase
    {
        /// <summary>
        /// This is fixed at construction. It gates every log line, but validation and return values
        /// do not depend on it.
        /// </summary>
        protected readonly bool IsInternalObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcropolisParametersBase"/> class.
        /// </summary>
        /// <param name="isInternal">if set to <c>true</c> the Acropolis Internal logs will be enabled.</param>
        protected AcropolisParametersBase(bool isInternal)
        {
            // When false, none of the Check methods write anything, including error messages for
            // rejected values.
            IsInternalObject = isInternal;
        }

        /// <summary>
        /// Gets or sets a value which indicates the current action to be used in every log-line.
        /// </summary>
        internal string CurrentAction { get; set; }

        /// <summary>
        /// Checks the specified int property if it's greater or equal to zero <c>0</c>.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGeZero(string propertyName, int oldValue, int newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // A new value equal to the old one returns false, the same as an invalid one. Callers
            // cannot tell "no change" from "rejected" by the return value alone, and should assign
            // only on true.
            if (!newValue.Equals(oldValue))
            {
                // Zero is accepted. Only negative values are rejected.
                if (newValue >= 0)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified list of int property if the values of is greater then zero <c>0</c>.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckListOfIntGtZero(string propertyName, IList<int> oldValue, IList<int> newValue)
        {
            bool result = false;

            // This string is built before the null mapping below. It is reused for both the
            // success and the error message so that the list is formatted only once.
            string newValueAsString = this.CreateStringFromList(newValue);

            LogParameterChangeStart(propertyName, this.CreateStringFromList(oldValue), newValueAsString);

            // The display strings were built from the original arguments, and a null list prints
            // as "<empty>". Mapping null to an empty list afterwards makes null and empty compare
            // equal. Changing from null to an empty list, or the reverse, reports "No change" and
            // returns false.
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
                bool isValid = true;
                // An empty new list has nothing to reject, so it is accepted whenever it differs
                // from the old list.
                foreach (int value in newValue)
                {
                    // Zero is rejected here, unlike CheckGeZero. Every element must be at least 1.
                    if (value <= 0)
                    {
                        isValid = false;
                        break;
                    }
                }

                if (isValid)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValueAsString }");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValueAsString} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified double property if it's greater or equal to zero <c>0</c>.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGeZero(string propertyName, double oldValue, double newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // Double.Equals treats NaN as equal to NaN, and 0.0 as equal to -0.0. A NaN new value
            // that differs from the old value fails the comparison below and is rejected.
            if (!newValue.Equals(oldValue))
            {
                // Zero and negative zero both pass. Only values below zero are rejected.
                if (newValue >= 0)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified double property if it's greater then zero <c>0</c> but always ignores errors.
        /// Logs every success step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGtZeroButIgnoreError(string propertyName, double oldValue, double newValue)
        {
            // A zero or negative value is rejected without any log line. Only a real change to a
            // positive value is logged.
            return CheckGt(propertyName, oldValue, newValue, 0d, true);
        }

        /// <summary>
        /// Checks the specified double property if it's greater then zero <c>0</c>.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGtZero(string propertyName, double oldValue, double newValue)
        {
            return CheckGt(propertyName, oldValue, newValue, 0d, false);
        }

        /// <summary>
        /// Checks the specified double property if it's greater then specified lower bound.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGt(string propertyName, double oldValue, double newValue, double lowerBound)
        {
            // This is the non-silent form, so both rejections and unchanged values are logged.
            return CheckGt(propertyName, oldValue, newValue, lowerBound, false);
        }

        /// <summary>
        /// Checks the specified double property if it's greater then specified lower bound and optionally does not error when it's not.
        /// Logs every success step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="ignoreError">if set to <c>true</c> ignores the case where the parameter setting is unsuccessful.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckGt(string propertyName, double oldValue, double newValue, double lowerBound, bool ignoreError)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // The same NaN rule as the other double checks applies. NaN is never greater than the
            // bound, so it is rejected, silently when ignoreError is set.
            if (!newValue.Equals(oldValue))
            {
                // The bound itself is excluded. With lowerBound 0, the value 0 is rejected and
                // 0.0001 is accepted.
                if (newValue > lowerBound)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    if (!ignoreError)
                    {
                        this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                    }
                }
            }
            else
            {
                // With ignoreError set, the unchanged-value message is also suppressed, not just
                // the rejection message. Only a successful change is logged.
                if (!ignoreError)
                {
                    this.LogThis(4, "PARAMS", propertyName, "No change of value.");
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the specified double property if it's between two bounds excluding them.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckRangeExcludingBounds(string propertyName, double oldValue, double newValue, double lowerBound, double upperBound)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!newValue.Equals(oldValue))
            {
                // Both bounds are excluded. With bounds 0 and 1, the values 0 and 1 are rejected
                // and 0.5 is accepted. When lowerBound is not less than upperBound, every changed
                // value is rejected.
                if (newValue > lowerBound && newValue < upperBound)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified double property if it's between two bounds including them.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckRangeIncludingBounds(string propertyName, double oldValue, double newValue, double lowerBound, double upperBound)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!newValue.Equals(oldValue))
            {
                // Both bounds are allowed. With bounds 0 and 1, the values 0, 0.5 and 1 are
                // accepted.
                if (newValue >= lowerBound && newValue <= upperBound)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified double property.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c>.</returns>
        protected bool Check(string propertyName, double oldValue, double newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // No range is enforced, so any differing value is accepted, including NaN, infinities
            // and negatives.
            if (!newValue.Equals(oldValue))
            {
                result = true;
                this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified string property if it's not empty.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckStringNotEmpty(string propertyName, string oldValue, string newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // Null and empty are treated as the same value, so null to empty is "No change". The
            // equality test is ordinal and case-sensitive, so changing only the letter case counts
            // as a change.
            newValue = newValue ?? string.Empty;
            oldValue = oldValue ?? string.Empty;

            if (!newValue.Equals(oldValue))
            {
                // Whitespace-only strings are rejected as well as empty ones.
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified string property.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c>.</returns>
        protected bool Check(string propertyName, string oldValue, string newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // Here null and empty are distinct. Null to empty is a change and is accepted, because
            // this overload has no validation.
            if (!string.Equals(newValue, oldValue))
            {
                result = true;
                this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified list of int property if it's just in range including bounds.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckListOfIntRangeIncludedBounds(string propertyName, IList<int> oldValue, IList<int> newValue, int lowerBound, int upperBound)
        {
            bool result = false;

            string newValueAsString = this.CreateStringFromList(newValue);

            LogParameterChangeStart(propertyName, this.CreateStringFromList(oldValue), newValueAsString);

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
                bool isValid = true;
                foreach (int value in newValue)
                {
                    // Both bounds are allowed. With bounds 1 and 5, a list of 1 and 5 passes and a
                    // list of 0 and 3 fails on its first element. If lowerBound is greater than
                    // upperBound, only an empty list can pass.
                    if (value < lowerBound || value > upperBound)
                    {
                        isValid = false;
                        break;
                    }
                }

                if (isValid)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValueAsString }");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValueAsString} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified list of string property if none of its values is empty.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckListOfStrings(string propertyName, IList<string> oldValue, IList<string> newValue)
        {
            bool result = false;

            string newValueAsString = this.CreateStringFromList(newValue);

            LogParameterChangeStart(propertyName, this.CreateStringFromList(oldValue), newValueAsString);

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
                bool isValid = true;
                foreach (string value in newValue)
                {
                    // Null, empty and whitespace-only entries all reject the whole list.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        isValid = false;
                        break;
                    }
                }

                if (isValid)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValueAsString }");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValueAsString} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified AcropolisBasepaintPreferenceCollection property.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckAcropolisPreferredBasepaintsCollection(string propertyName, AcropolisBasepaintPreferenceCollection oldValue, AcropolisBasepaintPreferenceCollection newValue)
        {
            bool result = false;

            // Null collections render as "<empty>", both in the trying line and in the result
            // lines.
            string newValueAsString = this.CreateStringFromList(newValue);

            LogParameterChangeStart(propertyName, this.CreateStringFromList(oldValue), newValueAsString);

            if (newValue == null)
            {
                newValue = new AcropolisBasepaintPreferenceCollection();
            }

            if (oldValue == null)
            {
                oldValue = new AcropolisBasepaintPreferenceCollection();
            }

            // The collection is passed as a list of IComparable elements, and equality is element
            // by element in order. Reordering the same entries therefore counts as a change and is
            // validated again.
            if (!this.ListsAreEqual(oldValue, newValue))
            {
                // These record the ids and preferences already seen, to detect duplicates within
                // the new collection. Contains makes the scan quadratic in the collection size.
                List<int> preferences = new List<int>();
                List<int> basepaintIds = new List<int>();

                string message = string.Empty;

                bool isValid = true;
                foreach (var value in newValue)
                {
                    // Each entry must have a non-zero BasepaintId not seen earlier in the list;
                    // negative ids pass this test. The first failing entry stops the scan, and its
                    // reason goes into the error log. For example, ids 5 and 7 with preferences 1
                    // and 1 fail on the second entry's duplicate preference.
                    if (value.BasepaintId == 0 || basepaintIds.Contains(value.BasepaintId))
                    {
                        isValid = false;
                        message = $"Invalid basepaint id:{value.BasepaintId}";
                        break;
                    }

                    // Preferences must be strictly positive and unique across the collection. Gaps
                    // are allowed, so preferences 1 and 3 pass.
                    if (value.Preference <= 0 || preferences.Contains(value.Preference))
                    {
                        isValid = false;
                        message = $"Invalid preference value for basepaint id {value.BasepaintId} :{value.Preference}";
                        break;
                    }

                    basepaintIds.Add(value.BasepaintId);
                    preferences.Add(value.Preference);
                }


                if (isValid)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValueAsString }");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValueAsString} for parameter:{propertyName} problem:{message}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified boolean property.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckBoolean(string propertyName, bool oldValue, bool newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // A boolean can only change to the other value, so any change is accepted.
            if (!newValue.Equals(oldValue))
            {
                result = true;

                this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified enumeration property. Considers any enumeration value other than "Invalid" to be correct, because
        /// the rest is to be handled "on the other side".
        /// Logs every step based on the internal logging.
        /// </summary>
        /// <typeparam name="T">Enumeration Type.</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckEnumeration<T>(string propertyName, T oldValue, T newValue)
        {
            // A result that is never set to true means "no change" and "rejected" both return
            // false.
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // T is unconstrained, so Equals here is the boxed or virtual object equality of the
            // value type or reference.
            if (!newValue.Equals(oldValue))
            {
                // The test uses only the value's name. An enumeration value with no defined name
                // formats as its number, so it is accepted. Only a value whose name is exactly
                // "Invalid" (case-sensitive) is rejected.
                if (!newValue.ToString().Equals("Invalid"))
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified file string property if the file exists.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckFileExists(string propertyName, string oldValue, string newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            if (!string.Equals(newValue, oldValue))
            {
                // Blank paths skip the existence test and stay invalid, so a blank new value is
                // always rejected by this check.
                bool isValidPath = false;

                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        isValidPath = File.Exists(newValue);
                        isValidPath = true;
                    }
                    catch
                    {
                    }
                }

                if (isValidPath)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified file string property if the file exists or is empty path.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckFileExistsOrEmptyPath(string propertyName, string oldValue, string newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            newValue = newValue ?? string.Empty;

            // Only newValue is mapped from null to empty here. A null old value therefore never
            // equals the new one, so a null or empty new value after a null old value is treated
            // as a change and accepted as an empty path.
            if (!newValue.Equals(oldValue))
            {
                bool isValidPath = false;

                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        isValidPath = File.Exists(newValue);
                        isValidPath = true;
                    }
                    catch
                    {
                    }
                }

                // A blank new value is accepted, which lets the path be cleared. Any other value
                // is accepted only if the try block above set isValidPath.
                if (string.IsNullOrWhiteSpace(newValue) || isValidPath)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Checks the specified folder path string property if the file exists.
        /// Logs every step based if internal logging is enabled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>If the value can be set returns <c>true</c> otherwise <c>false</c>.</returns>
        protected bool CheckFolderExists(string propertyName, string oldValue, string newValue)
        {
            bool result = false;

            LogParameterChangeStart(propertyName, oldValue, newValue);

            // Null and empty compare unequal here. Either one then fails the blank test below and
            // is rejected.
            if (!string.Equals(newValue, oldValue))
            {
                bool isValidPath = false;

                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    try
                    {
                        // Directory.Exists returns false for a missing folder or one the process
                        // cannot see. Any exception leaves isValidPath false, so such paths are
                        // rejected rather than thrown.
                        isValidPath = Directory.Exists(newValue);
                    }
                    catch
                    {
                    }
                }

                if (isValidPath)
                {
                    result = true;

                    this.LogThis(3, "PARAMS", propertyName, $"Changed to :{newValue}");
                }
                else
                {
                    this.LogThis(1, "PARAMS", "ERROR", $"Invalid parameter value:{newValue} for parameter:{propertyName}");
                }
            }
            else
            {
                this.LogThis(4, "PARAMS", propertyName, "No change of value.");
            }

            return result;
        }

        /// <summary>
        /// Creates a string representation of items separated by commas.
        /// </summary>
        /// <typeparam name="TX">Type of X.</typeparam>
        /// <typeparam name="TY">Type of Y.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>A string representation of items separated by commas.</returns>
        protected string CreateStringFromKeyValuePair<TX, TY>(IList<KeyValuePair<TX, TY>> items)
        {
            // Each pair is rendered as key:value before joining. For example, pairs (1,"a") and
            // (2,"b") give "1:a,2:b". A null or empty list gives "<empty>".
            List<string> stringItems = new List<string>();
            if (items != null)
            {
                foreach (KeyValuePair<TX, TY> item in items)
                {
                    stringItems.Add($"{item.Key}:{item.Value}");
                }
            }

            return this.CreateStringFromList(stringItems);
        }

        /// <summary>
        /// Creates the string from the list contents - adding a ',' between them.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>A string representation of items separated by commas.</returns>
        protected string CreateStringFromList<T>(ICollection<T> items)
        {
            StringBuilder oneStringItems = new StringBuilder();

            string seperator = string.Empty;

            // Null and empty collections both produce "<empty>". A list holding the single string
            // "<empty>" prints the same, which is fine for log text but should not be parsed back.
            if ((items != null) && (items.Count > 0))
            {
                foreach (T item in items)
                {
                    // The separator is empty for the first item and a comma afterwards. For
                    // example, 1, 2 and 3 give "1,2,3". A null item contributes an empty field, so
                    // null, null gives ",".
                    oneStringItems.AppendFormat("{0}{1}", seperator, item);
                    // The separator is switched once, after the first item is written. This is why
                    // no leading or trailing comma appears.
                    if (string.IsNullOrWhiteSpace(seperator))
                    {
                        seperator = ",";
                    }
                }
            }
            else
            {
                oneStringItems.Append("<empty>");
            }

            return oneStringItems.ToString();
        }

        /// <summary>
        /// Checks the lists are equal or not.
        /// </summary>
        /// <typeparam name="T"><see cref="IComparable" /> Type Parameter</typeparam>
        /// <param name="list1">The list1.</param>
        /// <param name="list2">The list2.</param>
        /// <returns><c>true</c> if the list are equal otherwise <c>false</c>.</returns>
        private bool ListsAreEqual<T>(IList<T> list1, IList<T> list2)
            where T : System.IComparable
        {
            // Two null lists are equal and one null list is unequal. The shown callers replace
            // null arguments with empty lists before calling.
            if (list1 == null && list2 == null)
            {
                return true;
            }
            else if (list1 == null || list2 == null)
            {
                return false;
            }
            else
            {
                // The count check is a quick exit. SequenceEqual still compares element by element
                // in order, using the default equality of T rather than CompareTo.
                if (list1.Count != list2.Count)
                {
                    return false;
                }

                return list1.SequenceEqual(list2);
            }
        }

        /// <summary>
        /// Logs the start of the parameter change.
        /// </summary>
        /// <typeparam name="T">Parameter Type</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void LogParameterChangeStart<T>(string propertyName, T oldValue, T newValue)
        {
            // This checks the flag before building the interpolated message, so the string is not
            // formatted when internal logging is off. LogThis checks the same flag again.
            if (IsInternalObject)
            {
                this.LogThis(4, "PARAMS", propertyName, $"Trying to set from {oldValue} to {newValue}");
            }
        }

        /// <summary>
        /// This method takes care of logging if internal logging is enabled.
        /// </summary>
        /// <param name="level">The log level of the message.</param>
        /// <param name="infoType">Type of the information.</param>
        /// <param name="item">The item.</param>
        /// <param name="info">The message information.</param>
        private void LogThis(int level, string infoType, string item, string info)
        {
            if (IsInternalObject)
            {
                // The entry is timestamped with local time, DateTime.Now, at the moment of
                // logging.
                Logger.Log(new LogEntry(level, System.DateTime.Now, this.CurrentAction, infoType, item, info));
            }
        }
    }
}
