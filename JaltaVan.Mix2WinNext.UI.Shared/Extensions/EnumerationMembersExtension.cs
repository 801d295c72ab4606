/*
 * Gives a XAML binding the members of an enum type as value and translated description pairs. The
 * constructor validates the type through the EnumType setter, which accepts an enum or a nullable
 * enum. ProvideValue unwraps a nullable to its enum and builds the list lazily, translating each
 * member's TranslationKeyAttribute key through the localization service from IoC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Attributes;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.UI.Shared.Extensions
{
    public class EnumerationMembersExtension : MarkupExtension
    {
        #region Private fields

        private Type _enumType;

        #endregion Private fields

        #region Constructors and destructors

        public EnumerationMembersExtension(Type enumType)
        {
            enumType.ThrowArgumentNullIfNull("enumType");

            EnumType = enumType;
        }

        #endregion Constructors and destructors

        #region Public properties

        public Type EnumType
        {
            get { return _enumType; }

            private set
            {
                // Setting the same type again returns early and skips validation.
                if (_enumType == value)
                {
                    return;
                }

                // For int? this gives int, which fails IsEnum; for a nullable enum it gives the
                // enum, which passes, but the nullable type itself is what gets stored.
                Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                {
                    throw new ArgumentException("Type must be an Enum.");
                }
                _enumType = value;
            }
        }

        #endregion Public properties

        #region Public methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ToMemberList(Nullable.GetUnderlyingType(EnumType) ?? EnumType);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// An iterator: the service lookup and translations run only when the result is enumerated,
        /// not when ProvideValue returns.
        /// </summary>
        private static IEnumerable<EnumerationMember> ToMemberList(Type enumerationType)
        {
            Array enumValues = Enum.GetValues(enumerationType);

            var localizationService = IoC.Get<ILocalizationService>();
            
            foreach (var value in enumValues)
            {
                // Looks up the field named after the value to read the translation key declared on
                // that member.
                var attribute = enumerationType.GetField(value.ToString()).GetCustomAttributes(
                        typeof(TranslationKeyAttribute),
                        false).Cast<TranslationKeyAttribute>().FirstOrDefault();

                var key = attribute.Key;

                yield return new EnumerationMember
                {
                    Value = value,
                    Description = localizationService.Translate(key)
                };
            }
        }

        #endregion Private methods

        #region Nested Types

        //// This class provides the value and the translated description of an enumeration member.
        private class EnumerationMember
        {
            #region Public properties

            /// <summary>
            /// Holds the boxed enum value; Description holds its translated text.
            /// </summary>
            public object Value { get; set; }

            public string Description { get; set; }

            #endregion Public properties
        }

        #endregion Nested Types
    }
}
