/*
 * Lists how a setting is entered and what kind of value it holds; the zero values are Browse and
 * Boolean.
 */
using System;

namespace Valviza.Interop.DTO
{
    public enum InputType
    {
        Browse,

        BrowsePrinter,

        Check,

        Combo,

        Text,

        Number
    }

    public enum DataType
    {
        Boolean,

        Integer,

        Decimal,

        Double,

        Text
    }
}
