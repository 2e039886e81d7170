/*
 * Implements WPF's IDataErrorInfo by asking a subclass to validate one property at a time and
 * caching every non-null ValidationError in a dictionary keyed by property name. The indexer is
 * the only place that adds to or prunes that cache, so HasValidationErrors, GetValidationErrors
 * and Error reflect only properties whose indexer has already been read.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using ToolControlSystem;
using Common;

namespace ToolControlGUI.Shared
{
    public abstract class AbstractDataErrorInfoProvider : NotifyPropertyChangedBase, IDataErrorInfo
    {
        private Dictionary<string, ValidationError> mValidationErrors = new Dictionary<string, ValidationError>();

        /// <summary>
        /// Subclasses override this to return an error for the named property, or null when it is
        /// valid; this base version reports every property as valid.
        /// </summary>
        protected virtual ValidationError ValidateProperty(string propertyName)
        {
            return null;
        }

        public bool HasValidationErrors()
        {
            return mValidationErrors.Any();
        }

        public List<ValidationError> GetValidationErrors()
        {
            return mValidationErrors.Values.ToList();
        }

        protected void ClearValidationErrors()
        {
            mValidationErrors.Clear();
        }

        /// <summary>
        /// Joins the cached errors with newlines, using each ValidationError's own string form
        /// rather than ToDisplayString.
        /// </summary>
        public string Error => string.Join("\n", 
            mValidationErrors.Values);

        public string this[string columnName]
        {
            get
            {
                var error = ValidateProperty(columnName);

                if (error != null)
                {
                    if (!mValidationErrors.ContainsKey(columnName))
                    {
                        mValidationErrors.Add(columnName, error);
                    }
                    else
                    {
                        mValidationErrors[columnName] = error;
                    }
                }
                else if (mValidationErrors.ContainsKey(columnName))
                {
                    mValidationErrors.Remove(columnName);
                }

                // Returning null tells the binding engine the property is valid; a non-null error
                // replaces any earlier error cached for the same name.
                return error?.ToDisplayString();
            }
        }
    }
} // namespace ToolControlGUI.Shared
