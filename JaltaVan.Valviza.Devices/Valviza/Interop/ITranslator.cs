/*
 * Looks up labels by numeric id, optionally per culture, with an optional fallback label.
 */
using System;
using System.Globalization;

namespace Valviza.Interop
{
    public interface ITranslator
    {
        String GetLabel(int id, String defaultLabel = null);
        String GetLabel(int id, CultureInfo cultureInfo, String defaultLabel = null);
    }
}
